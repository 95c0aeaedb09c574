// Stand-in for NGUI's UIScrollBar: the scroll position as value (0..1).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
    public float value;
}
