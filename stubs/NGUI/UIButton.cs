// Stand-in for NGUI's UIButton: whether the button takes presses (isEnabled) and the sprite it shows at rest.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public string normalSprite;
}
