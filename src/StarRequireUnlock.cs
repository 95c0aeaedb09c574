/*
 * SimpleSQL row linking a LevelID to a Star count, keyed by ID.
 */
using UnityEngine;
using SimpleSQL;

public class StarRequireUnlock {

	[NotNull]
	[PrimaryKey]
	public int ID {get; set;}
	public int LevelID {get; set;}
	public int Star { get; set; }
	
	public StarRequireUnlock() {}
}
