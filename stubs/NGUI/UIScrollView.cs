// Stand-in for NGUI's UIScrollView: a scrolled view that moves its own transform.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    // Moves the view by the world-space offset v (so a view that starts at the origin ends up at v).
    public void MoveAbsolute(Vector3 v)
    {
        transform.position = transform.position + v;
    }
}
