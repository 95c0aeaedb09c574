/*
 * SimpleSQL row keyed by a required ID, with level, star and point values.
 */
using SimpleSQL;

public class StarPerLevel
{
    [PrimaryKey]
    [NotNull]
    public int ID { get; set; }
    public int LevelID { get; set; }
    public int Star { get; set; }
    public int Point { get; set; }
}
