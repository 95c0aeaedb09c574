/*
 * Shared compile-time values: the lighting block count, a prefab path, row limits per mode and
 * combo thresholds.
 */
using UnityEngine;

public class Constants {

	//Const variables active lighting items
	public const int kNumBlockForLighting = 15;
	public const string kStringLinkToPrefabSetChum = "Prefabs/FX/SetChum";
	public const int kMaxRowIndexWaterMode = 4;
	public const int kMaxRowIndexOtherMode = 8;
	/// <summary>
	/// Combo thresholds ascend: 5, 8, 12.
	/// </summary>
	public const int kBlockToReachComboCool = 5;
	public const int kBlockToReachComboGreat = 8;
	public const int kBlockToReachComboEx = 12;

}
