// Stand-in for NGUI's UIWidget: a UI element whose size in local units the host sets (localSize).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Vector2 localSize;
}
