// index structure
public class BlockIndex
{
    /// <summary>
    /// Fields default to zero, so a new index names cell 0,0.
    /// </summary>
    public int row;
    public int col;
}
