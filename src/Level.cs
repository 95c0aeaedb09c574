/*
 * SimpleSQL row of per-level settings, keyed by the non-null primary key ID.
 */
using SimpleSQL;

public class Level
{
	[NotNull]
	[PrimaryKey]
	public int ID { get; set; }
	public int LevelID { get; set; }
	public string Material{ get; set; }
	public int MovePerLevel { get; set; }
	public int Time { get; set; }
	public Level()
	{

	}
}
