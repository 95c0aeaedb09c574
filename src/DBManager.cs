/*
 * Loads four game tables from the SimpleSQLManager component on this object into public lists,
 * each ordered by ID, and exposes the scene's DBManager through a static reference that is found
 * on first use and then cached.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleSQL;

/// <summary>
/// Reads the game's tables once per scene, from the SimpleSQLManager on the same "DBManager"
/// object.
/// </summary>
public class DBManager : MonoBehaviour {
	private static DBManager _instance;
	public List<Level> lsLevel;
	public List<IAPCost> lsIAP;
	public List<StarRequireUnlock> lsRequire;
	public List<StarPerLevel> lsStarPerLevel;

	public static DBManager shareManager
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<DBManager>();
			}
			return _instance;
		}
	}

	void Awake () {
		// Needs a SimpleSQLManager on the same object, whose first Query builds the database from
		// its script.
		SimpleSQLManager db = GetComponent<SimpleSQLManager>();
		lsLevel = db.Query<Level>("SELECT * FROM Level ORDER BY ID");
		lsIAP = db.Query<IAPCost>("SELECT * FROM IAPCost ORDER BY ID");
		lsRequire = db.Query<StarRequireUnlock>("SELECT * FROM StarRequireUnlock ORDER BY ID");
		lsStarPerLevel = db.Query<StarPerLevel>("SELECT * FROM StarPerLevel ORDER BY ID");
	}
}
