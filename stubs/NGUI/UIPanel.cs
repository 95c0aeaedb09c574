// Stand-in for NGUI's UIPanel: a group of widgets, shown or hidden through its game object.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
