// The game's own enums, named as the scripts use them.

/// <summary>
/// Block kinds; the numbers are the database layout codes. Colours are 1..7, a locked colour is
/// the colour + 10 and an ice colour the colour + 110, which MapCreator relies on.
/// </summary>
public enum BlockTypes
{
	kBlockTypeGift = 0,
	kBlockTypeColorCam = 1,
	kBlockTypeColorXanhLa = 2,
	kBlockTypeColorHong = 3,
	kBlockTypeColorDo = 4,
	kBlockTypeColorVang = 5,
	kBlockTypeColorTim = 6,
	kBlockTypeColorXDuong = 7,
	kBlockTypeKhoaCam = 11,
	kBlockTypeKhoaXanhLa = 12,
	kBlockTypeKhoaHong = 13,
	kBlockTypeKhoaDo = 14,
	kBlockTypeKhoaVang = 15,
	kBlockTypeKhoaTim = 16,
	kBlockTypeKhoaXDuong = 17,
	kBlockTypeBangCam = 111,
	kBlockTypeBangXanhLa = 112,
	kBlockTypeBangHong = 113,
	kBlockTypeBangDo = 114,
	kBlockTypeBangVang = 115,
	kBlockTypeBangTim = 116,
	kBlockTypeBangXDuong = 117,
	kBlockTypeDaXam = -1,
	kBlockTypeDaDen = -2,
	kBlockTypeSauHai = -3,
	kBlockTypeFrozen = -4,
	kBlockTypeNone = 1000
}

public enum BlockState
{
	kStateNormal = 0,
	kStateLoading,
	kStateDestroyNormal,
	kStateFrozenColorDestroy,
	kStatePhatSang,
	kStateLighting,
	kStateEffectByItem3,
	kStateDestroyByItem1,
	kStateDestroyByItem2,
	kStateDestroyByItem4,
	kStateDestroyByItem5,
	kStateGiftNormal,
	kStateGiftTucGian,
	kStateGiftDestroy
}

public enum GameState
{
	kStatePlaying,
	kStateLoading,
	kStateUsingItem,
	kStateSkillLighting,
	kStatePopupLighting,
	kStateEndGame,
	kStateAutoGame,
	kStateWinning,
	kStateLosing,
	kStateTUT
}

public enum TouchState
{
	kStateTouchNormal,
	kStateTouchUseItem1,
	kStateTouchUseItem2,
	kStateTouchUseItem3,
	kStateTouchUseItem4,
	kStateTouchUseItem5
}

public enum PlayMode
{
	kPlayClassicMode,
	kPlayVegetableMode,
	kPlayWaterMode,
	kPlaySauHaiMode,
	kPlayTimeWaterMode
}

public enum TutItemType
{
	kTypeNone,
	kTutTypeBua,
	kTutTypeXeng,
	kTutTypeDoiMau,
	kTutTypeBom,
	kTutTypeDuc
}

/// <summary>
/// Stars won: EndgameController counts up from kStateNone, one per threshold met.
/// </summary>
public enum WinningState
{
	kStateNone = 0
}
