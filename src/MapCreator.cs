/*
 * Builds the block grid for the current level when the scene starts. Awake works out the screen
 * scale from the frame widget and shuffles the colour codes 1–7 into rdMap. Start reads the
 * LEVELPLAY pref, picks a play mode from the level number and calls one of the CreateLevel
 * overloads. CreateLevel pulls the level's comma-separated material string and star data from
 * DBManager, remaps colour codes through rdMap, and creates blocks one by one, placing each from
 * blocks already in lsBlock. CreateBlock instantiates the prefab, sets row and column from the
 * list size, and hides or marks as loading the blocks past the visible area.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapCreator : MonoBehaviour {

	private GameObject pBlock;
	private string lvlMaterial;
	/// <summary>
	/// Index 0 is always 0 and indexes 1–7 hold 1–7 in random order, so a colour code n is remapped
	/// as rdMap[n] without any offset.
	/// </summary>
	public List<int> rdMap;
	/// <summary>
	/// Pool of codes not yet drawn; RandomArray empties it while filling rdMap.
	/// </summary>
	public List<int> rdIndex;
	public List<int> lsPointStar;
	public int starRequire;
	public int timeWater;
	public DBManager dbManager;
	
	/// <summary>
	/// Receives every SauHai block CreateBlock makes, in creation order.
	/// </summary>
	public List<BlockController> lsSauHai;
	
	/// <summary>
	/// Blocks in creation order; while a level is built, entry i has row i/9, and the placement
	/// code reads earlier entries as neighbours. Start later drops the None entries, after which
	/// list indexes may no longer match row and column, though those fields keep their values.
	/// </summary>
	public List<BlockController> lsBlock = new List<BlockController>();
	/// <summary>
	/// Anchor whose local position is given to the first block created.
	/// </summary>
	public GameObject firstBlock;
	public GameObject lastBlock;
	
	/// <summary>
	/// Raw material codes as strings; entries are appended and the list is never cleared here.
	/// </summary>
	public List<string> lsBlockType;
	
	public GameObject khungChoi;
	/// <summary>
	/// Ratio of the frame's width to 768 (scaleX) and height to 1054 (scaleY); applied to every
	/// created block and read by ScaleScript.
	/// </summary>
	public float scaleX;
	public float scaleY;
	
	public PlayMode playMode;
	/// <summary>
	/// How many blocks may be active at creation: 90 in the nine-row modes, 45 otherwise; set by
	/// CreateLevel.
	/// </summary>
	private int totalVisible;
	public int totalRow;
	/// <summary>
	/// Blocks whose row is this value or higher enter loading state at creation.
	/// </summary>
	public int visibleRow;

	private GameManager gm;

	public int levelTest = 1;

	private float minRange = 3;
	//kiem tra du xung
	
	void Awake()
	{
		// Done in Awake so the scale exists before CreateBlock runs from Start; khungChoi must
		// carry a UIWidget. A frame 384 wide gives scaleX 0.5.
		scaleX = khungChoi.GetComponent<UIWidget>().localSize.x / 768.0f;
		scaleY = khungChoi.GetComponent<UIWidget>().localSize.y / 1054.0f;
		SetupRandomMapArray();
	}
	
	void SetupRandomMapArray()
	{
		// rdMap must be empty here; otherwise the fixed 0 and the shuffled codes land after older
		// entries and the lookups by colour number read the wrong slots.
		rdMap.Add(0);
		for(int i = 1; i <= 7; i++)
		{
			rdIndex.Add(i);
		}
		RandomArray();
	}
	
	/// <summary>
	/// Draws without replacement: each pass takes a random remaining code, appends it and removes
	/// it, so after seven passes rdMap holds 1–7 once each. Integer Random.Range excludes its upper
	/// bound, so the index stays inside rdIndex.
	/// </summary>
	void RandomArray()
	{
		for(int i = 1; i <= 7; i++)
		{
			int t = rdIndex[Random.Range(0,rdIndex.Count)];
			rdMap.Add(t);
			rdIndex.Remove(t);
		}
	}

	// Use this for initialization
	void Start () {
		// pBlock has to be found before CreateLevel runs, since CreateBlock parents every block
		// under it.
		pBlock = GameObject.Find ("pBlock");

		dbManager = DBManager.shareManager;
		// GetInt returns 0 when the key is missing, which falls into the first range and classic
		// mode.
		var numberLv = PlayerPrefs.GetInt ("LEVELPLAY");

		// Level ranges: up to 11 classic except 7 (SauHai), 12–19 classic, 20–25 SauHai, 26–36
		// time water through the two-argument overload, above 36 classic.
		if (numberLv <= 11) {
			if(numberLv == 7)
				playMode = PlayMode.kPlaySauHaiMode;
			else 
				playMode = PlayMode.kPlayClassicMode;
			CreateLevel(numberLv);
		} 
		else if (numberLv <= 19) {
			playMode = PlayMode.kPlayClassicMode;
			CreateLevel(numberLv);
		} 
		else if (numberLv <= 25) {
			playMode = PlayMode.kPlaySauHaiMode;
			CreateLevel(numberLv);
		}
		else if (numberLv <= 35) { //level time water
			playMode = PlayMode.kPlayTimeWaterMode;
			CreateLevel(numberLv, playMode);
		}
		else if (numberLv == 36) { // level time water cuoi cung
			playMode = PlayMode.kPlayTimeWaterMode;
			CreateLevel(numberLv, playMode);
		}
		else {
			playMode = PlayMode.kPlayClassicMode;
			CreateLevel(numberLv);
		}
		
		gm = GameManager.shareManager;
		gm.gameState = GameState.kStatePlaying;
		
		// Entries of type None were scaled to zero and are dropped here; i steps back after each
		// RemoveAt, so a None block right after another is dropped too.
		for(int i=0;i<lsBlock.Count;i++)
		{
			if (lsBlock[i].type == BlockTypes.kBlockTypeNone)
			{
				//tam thoi
				lsBlock.RemoveAt(i);
				i--;
			} 
			else if (playMode != PlayMode.kPlayWaterMode) 
			{
				// None of the modes chosen above is water mode, so on this path each remaining
				// block has its collider turned off.
				lsBlock[i].GetComponent<BoxCollider2D>().enabled = false;
			} 
		}

	}
	
	void CreateBlock(BlockTypes type, Vector3 position) 
	{
		// blockName stays null for a type that no branch matches; that case is only logged.
		string blockName = null; 
		string coveredBlockName = null;
		int coveredColor = 0;
		
		if (type == BlockTypes.kBlockTypeColorCam)
			blockName = "BlockCam";
		else if (type == BlockTypes.kBlockTypeColorXanhLa)
			blockName = "BlockXanhLa";
		else if (type == BlockTypes.kBlockTypeColorHong) 
			blockName = "BlockHong";
		else if (type == BlockTypes.kBlockTypeColorDo)
			blockName = "BlockDo";
		else if (type == BlockTypes.kBlockTypeColorVang)
			blockName = "BlockVang";
		else if (type == BlockTypes.kBlockTypeColorTim)
			blockName = "BlockTim";
		else if (type == BlockTypes.kBlockTypeColorXDuong)
			blockName = "BlockXDuong";
		else if ((BlockTypes.kBlockTypeKhoaCam <= type)&&(type <= BlockTypes.kBlockTypeKhoaXDuong)) {
			blockName = "BlockKhoa";
			// The lock value minus 10 is compared against the plain colour values, so a lock whose
			// value is ColorDo plus 10 covers a Do block.
			coveredColor = (int)type-10;
			if(coveredColor == (int)BlockTypes.kBlockTypeColorCam)
				coveredBlockName = "BlockCam";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorXanhLa)
				coveredBlockName = "BlockXanhLa";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorHong)
				coveredBlockName = "BlockHong";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorDo)
				coveredBlockName = "BlockDo";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorVang)
				coveredBlockName = "BlockVang";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorTim)
				coveredBlockName = "BlockTim";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorXDuong)
				coveredBlockName = "BlockXDuong";
		}
		else if ((BlockTypes.kBlockTypeBangCam <= type)&&(type <= BlockTypes.kBlockTypeBangXDuong)) {
			blockName = "Bang";
			// Same lookup with an offset of 110 for the ice (Bang) types.
			coveredColor = (int)type-110;
			if(coveredColor == (int)BlockTypes.kBlockTypeColorCam)
				coveredBlockName = "BlockCam";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorXanhLa)
				coveredBlockName = "BlockXanhLa";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorHong)
				coveredBlockName = "BlockHong";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorDo)
				coveredBlockName = "BlockDo";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorVang)
				coveredBlockName = "BlockVang";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorTim)
				coveredBlockName = "BlockTim";
			else if(coveredColor == (int)BlockTypes.kBlockTypeColorXDuong)
				coveredBlockName = "BlockXDuong";
		}
		else if (type == BlockTypes.kBlockTypeFrozen) { //time water
			blockName = "BangDac";
		}
		else if (type == BlockTypes.kBlockTypeGift) {
			// Integer Random.Range excludes 5, so the prefab is Gift1 to Gift4.
			var ran = Random.Range(1, 5);
			blockName = "Gift" + ran;
			GameManager.shareManager.numGift++;
		}
		else if (type == BlockTypes.kBlockTypeDaXam) { 
			blockName = "BlockDaXam";
		}
		else if (type == BlockTypes.kBlockTypeDaDen) { 
			blockName = "Stone";
		}
		else if (type == BlockTypes.kBlockTypeSauHai) {
			blockName = "BlockSau";
			// SauHai blocks count toward the same numGift counter as gifts.
			GameManager.shareManager.numGift++;
		}
		else if (type == BlockTypes.kBlockTypeNone) {
			blockName = "Stone";
		}
		else 
		{
			Debug.Log(type);
		}
		
		string folder = "Prefabs/Block/";
		string blockFolderName = folder+blockName;
		
		// Instantiated with position as world coordinates, then reparented and given position
		// again as local position, so the block ends up placed relative to pBlock.
		GameObject block = (GameObject)Instantiate(Resources.Load(blockFolderName), position, Quaternion.identity);
		block.transform.parent = pBlock.transform;
		block.transform.localPosition = position;
		// None cells still get a Stone instance, scaled to zero, so they fill a grid slot and can
		// serve as the neighbour that later blocks are placed from.
		if(type != BlockTypes.kBlockTypeNone)
			block.transform.localScale = new Vector3(scaleX,scaleY,1);
		else 
			block.transform.localScale = new Vector3(0,0,1);

		BlockController bController = (BlockController)block.transform.GetComponent(typeof(BlockController));
		bController.type = type;

		// lsBlock.Count is this block's index because it is added only further down; the 20th
		// block (Count 19) gets row 2 and column 1, or column 7 in time water mode.
		bController.row = lsBlock.Count/9;
		if (playMode != PlayMode.kPlayTimeWaterMode)
			bController.column = lsBlock.Count%9;
		else bController.column = 8 - lsBlock.Count%9;


		// The prefab needs a child named Renderer; its Animator and transform are cached on the
		// controller.
		bController.animator = (Animator)block.transform.FindChild("Renderer").GetComponent(typeof(Animator));
		bController.rTransform = block.transform.FindChild("Renderer");
		
		if (type == BlockTypes.kBlockTypeSauHai)
		{
			lsSauHai.Add(bController);
		}

		if ((BlockTypes.kBlockTypeBangCam <= type)&&(type <= BlockTypes.kBlockTypeBangXDuong)){
			// Ice and frozen blocks start their animator at State 0.
			bController.animator.SetInteger("State",0);
		}
		
		if (type == BlockTypes.kBlockTypeFrozen){
			bController.animator.SetInteger("State",0);
		}

		
		// Lock and ice blocks get a second, hidden block of the covered colour in the same cell
		// with the same row and column; it is reachable only through tempBlock and is not added to
		// lsBlock.
		if (((BlockTypes.kBlockTypeKhoaCam <= type)&&(type <= BlockTypes.kBlockTypeKhoaXDuong)) ||
		    ((BlockTypes.kBlockTypeBangCam <= type)&&(type <= BlockTypes.kBlockTypeBangXDuong)))
		{
			string addFolderName = folder+coveredBlockName;
			GameObject blocktemp = (GameObject)Instantiate(Resources.Load(addFolderName), position, Quaternion.identity);
			blocktemp.transform.parent = pBlock.transform;
			blocktemp.transform.localPosition = position;
			blocktemp.transform.localScale = new Vector3(scaleX,scaleY,1);
			
			BlockController addController = (BlockController)blocktemp.transform.GetComponent(typeof(BlockController));
			addController.type = (BlockTypes)coveredColor;
			
			addController.row = lsBlock.Count/9;
			if (playMode != PlayMode.kPlayTimeWaterMode)
				addController.column = lsBlock.Count%9;
			else addController.column = 8 - lsBlock.Count%9;

			
			addController.animator = (Animator)blocktemp.transform.FindChild("Renderer").GetComponent(typeof(Animator));
			addController.rTransform = blocktemp.transform.FindChild("Renderer");
			
			
			
			bController.tempBlock = addController;

			blocktemp.SetActive(false);
			
		}
		
		
		lsBlock.Add(bController);


		// A gift gets a fixed renderer scale of 80, which replaces the screen scaling on the
		// renderer.
		if (type == BlockTypes.kBlockTypeGift)
		{
			bController.rTransform.localScale = new Vector3(80,80,bController.rTransform.localScale.z);
		}
		
		// Count now includes this block. Outside time water mode, blocks past totalVisible are set
		// loading and deactivated; otherwise, blocks at or past visibleRow only enter loading.
		// With 81 cells in classic mode the rows run 0–8, so neither applies. In time water mode
		// the first 45 have rows 0–4 and later ones skip the hide.
		if (lsBlock.Count > this.totalVisible) {
			if (playMode != PlayMode.kPlayTimeWaterMode) {
				bController.ChangeState(BlockState.kStateLoading);
				block.SetActive(false);
			}
		}
		else {
			if (bController.row >= this.visibleRow) {
				bController.ChangeState(BlockState.kStateLoading);
			}
		}
	}
	
	//luc ta bat dau tao nguoc mang ngu lai tu 0//15//30// 45//60//75 = tuong uong voi dong thu 0->4 vs mat khac mang lu duoi//tren// dau/cuoi day
	void CreateLevel(int level, PlayMode mode) {
		
		// Uses the playMode field, not the mode argument; Start sets the field before calling.
		if (playMode == PlayMode.kPlayClassicMode || playMode == PlayMode.kPlayVegetableMode || playMode == PlayMode.kPlayWaterMode || playMode == PlayMode.kPlaySauHaiMode) 
		{
			totalVisible = 90;
			visibleRow = 9;
		} else {
			totalVisible = 45;
			visibleRow = 5;
		}

		// Beyond the visibility limits, nothing is built unless mode is time water.
		if (mode == PlayMode.kPlayTimeWaterMode) {
			LoadDatabaseLevel(level);
			// The star requirement is looked up for the NEWLEVEL pref plus one, not for the level
			// being played.
			int chuaViet = PlayerPrefs.GetInt("NEWLEVEL") + 1;
			LoadStarRequire(chuaViet);
			LoadStarPerLevel(level);// so o
			// If no level row matched, lvlMaterial is still null and Split throws; a trailing
			// comma leaves an empty entry that int.Parse rejects with a FormatException.
			foreach (string t in lvlMaterial.Split(',')) {
				lsBlockType.Add(t);
			}
			
			// Pads to at least 81 codes (nine rows of nine) with 1000, the None code; longer
			// material is kept whole.
			while(lsBlockType.Count < 81) {
				lsBlockType.Add("1000");
				Debug.Log(lsBlockType.Count);
			}
			// Integer division, so a partial last row is not counted in totalRow.
			totalRow = lsBlockType.Count / 9;
			for(int i=0;i<lsBlockType.Count; i++) {
				// Plain, lock and ice codes of one colour go through the same rdMap entry and stay
				// matched: with rdMap[2] = 5, code 2 becomes 5, 12 becomes 15 and 112 becomes 115.
				int typenumber = int.Parse(lsBlockType[i]);// kieu so
				//typename là tụi nó nhận ở dòng chữ và do exel qui định[-1;+1]
				
				//typenumber í la tụi nó bị đổi vị trí map rồi 
				//rdMap bắt đầu từ 0 cho dễ tính//luôn luôn có map[0]=0;//cho typename =1 thiì cứ trỏ vào typenumber khác nếu 2 thì +1//7->=-2[vì rdMap chỉ có [0->7]]
				if(1 <= typenumber && typenumber <= 7)
					typenumber = rdMap[typenumber];
				else if (11 <= typenumber && typenumber <= 17)
					typenumber = rdMap[typenumber - 10] + 10;
				else if (111 <= typenumber && typenumber <= 117)
					typenumber = rdMap[typenumber - 110] + 110;
				

				
				// Unknown codes fall back to the Cam colour after logging.
				BlockTypes type = BlockTypes.kBlockTypeColorCam;
				
				// Here codes 111–117 are cast straight to the enum, while the one-argument version
				// names each ice type.
				if (typenumber == -3)
					type = BlockTypes.kBlockTypeSauHai;
				else if (typenumber == -2)
					type = BlockTypes.kBlockTypeDaDen;
				else if (typenumber == -1)
					type = BlockTypes.kBlockTypeDaXam;
				else if (typenumber == 0)
					type = BlockTypes.kBlockTypeGift;
				else if (typenumber == 1)
					type = BlockTypes.kBlockTypeColorCam;
				else if (typenumber == 2)
					type = BlockTypes.kBlockTypeColorXanhLa;
				else if (typenumber == 3)
					type = BlockTypes.kBlockTypeColorHong;
				else if (typenumber == 4)
					type = BlockTypes.kBlockTypeColorDo;
				else if (typenumber == 5)
					type = BlockTypes.kBlockTypeColorVang;
				else if (typenumber == 6)
					type = BlockTypes.kBlockTypeColorTim;
				else if (typenumber == 7)
					type = BlockTypes.kBlockTypeColorXDuong;
				else if (typenumber == 11)
					type = BlockTypes.kBlockTypeKhoaCam;
				else if (typenumber == 12)
					type = BlockTypes.kBlockTypeKhoaXanhLa;
				else if (typenumber == 13)
					type = BlockTypes.kBlockTypeKhoaHong;
				else if (typenumber == 14)
					type = BlockTypes.kBlockTypeKhoaDo;
				else if (typenumber == 15)
					type = BlockTypes.kBlockTypeKhoaVang;
				else if (typenumber == 16)
					type = BlockTypes.kBlockTypeKhoaTim;
				else if (typenumber == 17)
					type = BlockTypes.kBlockTypeKhoaXDuong;
				else if (111 <= typenumber && typenumber <= 117)
					type = (BlockTypes)typenumber;
				else if (typenumber == -4)
					type = BlockTypes.kBlockTypeFrozen;
				else if (typenumber == 1000)
					type = BlockTypes.kBlockTypeNone;
				else
				{
					Debug.Log("Error type create!");
				}
				
				// Forward order: the first code goes at firstBlock, each next one half a width
				// past the previous block's right, and each new row starts half a height past the
				// top of the previous row's first block, so rows climb upward.
				if (i == 0) {
					CreateBlock(type,firstBlock.transform.localPosition);
				}
				else {
					int completedRows = lsBlock.Count/9;//khoi tao tung nha
					BlockController prevBlock = null;
					// Past the first block Count is at least 1, so a multiple of 9 here means at
					// least 9 and completedRows is at least 1.
					if (lsBlock.Count % 9 == 0) {
						// Index (completedRows-1)*9 is the first block of the row just finished;
						// with 18 blocks it is lsBlock[9].
						prevBlock = lsBlock[(completedRows-1)*9];//la con cuoi cung
						CreateBlock(type,new Vector3(prevBlock.transform.localPosition.x,prevBlock.top+prevBlock.height*0.5f,0));
					}
					else {
						prevBlock = lsBlock[lsBlock.Count-1];// phan tu cuoi cua mang chac chan dc khoi tao chst
						CreateBlock(type,new Vector3(prevBlock.right+prevBlock.width*0.5f,prevBlock.transform.localPosition.y,0));//phai// trong qua trinh tao thi no o vi tri trung nhau voi cai cu belvevio
					}
				}
			}
			
			
			
		}
	}
	
	/// <summary>
	/// Builds every grid that is not time water, reading codes from last to first and laying blocks
	/// leftward and downward from firstBlock.
	/// </summary>
	void CreateLevel(int level) {
		if (playMode == PlayMode.kPlayClassicMode || playMode == PlayMode.kPlayVegetableMode || playMode == PlayMode.kPlayWaterMode || playMode == PlayMode.kPlaySauHaiMode) 
		{
			totalVisible = 90;
			visibleRow = 9;
		} else {
			totalVisible = 45;
			visibleRow = 5;
		}
		
		LoadDatabaseLevel(level);
		int chuaViet = PlayerPrefs.GetInt("NEWLEVEL") + 1;
		LoadStarRequire(chuaViet);
		LoadStarPerLevel(level);// so o
		Debug.Log(lvlMaterial);
		
		//cái đoạn add chuỗi giữ cũ
		foreach (string t in lvlMaterial.Split(',')) {
			lsBlockType.Add(t);
		}
		
		while(lsBlockType.Count < 81) {
			lsBlockType.Add("1000");
		}
		totalRow = lsBlockType.Count / 9;
		// With 81 codes, entry 80 becomes block 0 at row 0 column 0 and entry 72 becomes block 8
		// at column 8. The material's last nine entries therefore form row 0, and padding added at
		// the end is created first.
		for(int i=lsBlockType.Count-1;i>=0; i--) {// loop tsk 89->0 nghĩa là lùi dần chỉ có vậy
			int typenumber = int.Parse(lsBlockType[i]);// kieu so
			//typename là tụi nó nhận ở dòng chữ và do exel qui định[-1;+1]
			//typenumber í la tụi nó bị đổi vị trí map rồi
			//rdMap bắt đầu từ 0 cho dễ tính//luôn luôn có map[0]=0;//cho typename =1 thiì cứ trỏ vào typenumber khác nếu 2 thì +1//7->=-2[vì rdMap chỉ có [0->7]]
			if(1 <= typenumber && typenumber <= 7)
				typenumber = rdMap[typenumber];
			else if (11 <= typenumber && typenumber <= 17)
				typenumber = rdMap[typenumber - 10] + 10;
			else if (111 <= typenumber && typenumber <= 117)
				typenumber = rdMap[typenumber - 110] + 110;
			
			
			
			
			BlockTypes type = BlockTypes.kBlockTypeColorCam;
			
			if (typenumber == -3)
				type = BlockTypes.kBlockTypeSauHai;
			else if (typenumber == -2)
				type = BlockTypes.kBlockTypeDaDen;
			else if (typenumber == -1)
				type = BlockTypes.kBlockTypeDaXam;
			else if (typenumber == 0)
				type = BlockTypes.kBlockTypeGift;
			else if (typenumber == 1)
				type = BlockTypes.kBlockTypeColorCam;
			else if (typenumber == 2)
				type = BlockTypes.kBlockTypeColorXanhLa;
			else if (typenumber == 3)
				type = BlockTypes.kBlockTypeColorHong;
			else if (typenumber == 4)
				type = BlockTypes.kBlockTypeColorDo;
			else if (typenumber == 5)
				type = BlockTypes.kBlockTypeColorVang;
			else if (typenumber == 6)
				type = BlockTypes.kBlockTypeColorTim;
			else if (typenumber == 7)
				type = BlockTypes.kBlockTypeColorXDuong;
			else if (typenumber == 11)
				type = BlockTypes.kBlockTypeKhoaCam;
			else if (typenumber == 12)
				type = BlockTypes.kBlockTypeKhoaXanhLa;
			else if (typenumber == 13)
				type = BlockTypes.kBlockTypeKhoaHong;
			else if (typenumber == 14)
				type = BlockTypes.kBlockTypeKhoaDo;
			else if (typenumber == 15)
				type = BlockTypes.kBlockTypeKhoaVang;
			else if (typenumber == 16)
				type = BlockTypes.kBlockTypeKhoaTim;
			else if (typenumber == 17)
				type = BlockTypes.kBlockTypeKhoaXDuong;
				
				// bang time water
			else if (typenumber == 111)
				type = BlockTypes.kBlockTypeBangCam;
			else if (typenumber == 112)
				type = BlockTypes.kBlockTypeBangXanhLa;
			else if (typenumber == 113)
				type = BlockTypes.kBlockTypeBangHong;
			else if (typenumber == 114)
				type = BlockTypes.kBlockTypeBangDo;
			else if (typenumber == 115)
				type = BlockTypes.kBlockTypeBangVang;
			else if (typenumber == 116)
				type = BlockTypes.kBlockTypeBangTim;
			else if (typenumber == 117)
				type = BlockTypes.kBlockTypeBangXDuong;
				
				else if(typenumber == -4)
				type = BlockTypes.kBlockTypeFrozen;
			else if (typenumber == 1000)
				type = BlockTypes.kBlockTypeNone;
			else
			{
				Debug.Log("Error type create!: " + typenumber);
			}
			
			// Here column numbers grow leftward from firstBlock; the time water layout mirrors its
			// columns as 8 minus the index, so there too column 0 ends up at the right edge.
			if (i == lsBlockType.Count-1) { //phan tu cuoi cung dc khoi tao dau tien
				CreateBlock(type,firstBlock.transform.localPosition);
			}
			else {
				int completedRows = lsBlock.Count/9;//khoi tao tung nha
				BlockController prevBlock = null;
				if (lsBlock.Count % 9 == 0) {
					prevBlock = lsBlock[(completedRows-1)*9];//la con cuoi cung
					// New rows go below: same x as the previous row's first block, half a height
					// under its bot; within a row each block goes half a width left of the
					// previous one's left.
					CreateBlock(type,new Vector3(prevBlock.transform.localPosition.x,prevBlock.bot-prevBlock.height*0.5f,0));//duoi
				}
				else {
					prevBlock = lsBlock[lsBlock.Count-1];// phan tu cuoi cua mang chac chan dc khoi tao chst
					CreateBlock(type,new Vector3(prevBlock.left-prevBlock.width*0.5f,prevBlock.transform.localPosition.y,0));
				}
			}
		}
		
		
		
	}
	
	void LoadDatabaseLevel(int level) {
		// Takes the first level whose LevelID equals level; with no match the fields keep their
		// previous values.
		List<Level> lsLevel = dbManager.lsLevel;
		foreach (Level t in lsLevel) {
			if (t.LevelID == level) {// level từ thư viện show lên = pref = level menu(0->...)
				lvlMaterial = t.Material; //lay gia tri material 
				timeWater = t.Time;// thời gian time water 
				// Also hands the level's move limit to GameManager.
				GameManager.shareManager.movePerLevel = t.MovePerLevel;
				break;
			}				
		}
	}
	
	/// <summary>
	/// The first matching LevelID wins; no match leaves starRequire unchanged.
	/// </summary>
	void LoadStarRequire(int level) { // level la menu
		List<StarRequireUnlock> lsStarRequire = dbManager.lsRequire;
		foreach (StarRequireUnlock t in lsStarRequire) {
			if (t.LevelID == level) {
				starRequire = t.Star;
				break;
			}
		}
	}
	
	/// <summary>
	/// Appends the Point of every matching row, not just the first, in table order, and never
	/// clears lsPointStar first.
	/// </summary>
	void LoadStarPerLevel (int level) {// level là pref , trả về star 
		List<StarPerLevel> lsStarPerLevel = dbManager.lsStarPerLevel;
		foreach (StarPerLevel t in lsStarPerLevel) {
			if (t.LevelID == level)
				lsPointStar.Add(t.Point);
		}
	}
}
