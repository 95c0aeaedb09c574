// Stand-in for NGUI's UILabel: a widget that holds the text it shows.
public class UILabel : UIWidget
{
    public string text;
}
