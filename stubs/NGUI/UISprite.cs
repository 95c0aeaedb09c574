// Stand-in for NGUI's UISprite: a widget that shows the atlas sprite named spriteName.
public class UISprite : UIWidget
{
    public string spriteName;
}
