/*
 * Runs one level of a block-clearing puzzle as a scene-wide singleton. Start reads the level
 * number, score and item counts from PlayerPrefs, takes the block list and mode settings from a
 * MapCreator, and unlocks items and tutorials by level. Update then dispatches on gameState and
 * touchState each frame. It handles pair taps, the five items and the lighting skill. It also
 * raises hidden rows, refills short columns and shifts columns, and ends the level when numGift
 * reaches zero or moves run out. Most methods share and prune the same lsBlock list. Several steps
 * are skipped while CheckMoving reports motion, including the isMovingColumn and isFillBlock
 * flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// Game manager class.
public class GameManager : MonoBehaviour {

    /// <summary>
    /// Backing field for shareManager; filled on first access by a scene search.
    /// </summary>
    private static GameManager _instance;
	/// <summary>
	/// isMovingColumn is raised during a column shift in CheckMovingColumn. While it is set, Update
	/// returns early and CheckMoving reports motion. isFillBlock is raised only while FillBlock
	/// animates a block and also makes CheckMoving return true.
	/// </summary>
	public bool isMovingColumn, isFillBlock;

	/// <summary>
	/// Block under the most recent item tap. It is set to null before each hit test, so it stays
	/// null when the tap lands on no block.
	/// </summary>
	public BlockController blockBeHitted;
	public Camera cam;
	/// <summary>
	/// Found in Start. It supplies lsBlock, lsSauHai, playMode, timeWater and lsPointStar. Its
	/// totalRow and visibleRow are read for the row counter and column checks, and
	/// CheckMovingAllBlock lowers totalRow as rows rise.
	/// </summary>
	private MapCreator creator;
	/// <summary>
	/// Grid origin for FindNearestWay: the cell at column c and row r sits at x minus c*80 and y
	/// minus r*80 in local space.
	/// </summary>
	public GameObject firstBlock;
	public TouchState touchState;
	public GameState gameState;
	private Transform root;
    // Total score was collected.
    private int totalScore;

    // Blocks destroyed after each touch.
    private int numberDestroy;

    // Score was gained of player.
    public int winScore;

    // Time to play.
    public float timePlay;
    /// <summary>
    /// Seconds allowed in timed water mode. Update compares timePlay against it to decide a loss,
    /// and the water rise per frame is divided by it.
    /// </summary>
    public int timeWater;

    // Water level in the timed water mode.
    private Transform waterManager;

    // Number of combo/moves.
    public int movePerLevel;
    /// <summary>
    /// Loaded from PlayerPrefs in Start. It gates the item buttons, the per-level tutorials and the
    /// lighting skill, which needs level 8 or higher.
    /// </summary>
    public int levelPlay;
		// Item 1
		public int numItem1;
		// Item 2
		public int numItem2;
		// Item 3
		public int numItem3;
		// Item 4
		public int numItem4;
		// Item 5
		public int numItem5;
	// Label to display movePerLevel.
	public UILabel lblMove;

	// Label to display levelCurrent.
	public UILabel lblLevel;

	// Label to display winScore.
	public UILabel lblScore;

	// Label to display numberCol/Item1
	public UILabel lblItem1;

	// Label to display numberMove/Item2
	public UILabel lblItem2;

	// Label to display point/Item3
	public UILabel lblItem3;

	// Label to display number row for player play/Item4
	public UILabel lblItem4;
		// Label to display number item/Item5
		public UILabel lblItem5;
		// Label to display row
		public UILabel lblRow;

	// Item 1 : Attack single block.
	public GameObject item1;
	
	// Item 2 : Attack all block in row.
	public GameObject item2;
	
	// Item 3 : Paint block in column.
	public GameObject item3;

	// Item 4 : Attack 9 block near and center. 
	public GameObject item4;

	// Item 5 : Attack all block in column.
	public GameObject item5;
	
	// Item 1 UI
	public GameObject imgItem1;

	// Item 2 UI
	public GameObject imgItem2;

	// Item 3 UI
	public GameObject imgItem3;

	// Item 4 UI
	public GameObject imgItem4;
		// Item 5 UI
		public GameObject imgItem5;
		// Item 6 UI
		public GameObject imgItem;

	public Vector3 orginPos;
	/// <summary>
	/// Start and finish markers for the item 2 sweep: the item is placed at item2Start's x and
	/// tweened to item2Finish's x. item5Start and item5Finish do the same on the y axis for item 5.
	/// </summary>
	public GameObject item2Start;

	public GameObject item5Start;

	public GameObject item2Finish;

	public GameObject item5Finish;

	// Block list that will be controlled.
    public List<BlockController> lsBlock;
	
	// Saubi block list that will be controlled. 
	public List<BlockController> lsSauHai;

	// List contain all column quantity.
	public List<int> lsColumnCount;

	// Max time idle
	public float maxTimeIdle = 5;

	// Time when idle.
	public float timeIdle = 0;

	// Num gift block
	public int numGift=0;
	// Play mode kPlayTimeWaterMode
	public PlayMode playMode;
	public GameObject endPopup;
	public AudioSource audioWin;
	public AudioSource audioLose;
	public AudioSource audioTouch;
	public AudioSource audioBlockDes;
	public AudioSource bgMusic;
	public Touch touch;

	// Particle index for delay Skill using
	public GameObject[] lsParticlePos;
	/// <summary>
	/// FireBlast cycles lsParticlePos with i%5 and lsParticleMove with i%3, so these arrays need at
	/// least five and three entries.
	/// </summary>
	public GameObject[] lsParticleMove;
	public GameObject particleIdle;

	public bool isSetting=false;
		// Tut
		public GameObject pTUT;
		public GameObject tut;
		
		public GameObject hand;
		public GameObject pTutItem;
		public GameObject tutItem;
		public UILabel textTut;
		public TutItemType tutType;
		/// <summary>
		/// Step counter for item tutorials. Step 0 shows the intro and PressedX advances it. At
		/// step 2 the target blocks glow and Update accepts the tutorial tap. Step 3 grants the
		/// reward and closes on the next X press.
		/// </summary>
		public int tutState=0;
	// Item positon for showing in tutorial
	public GameObject posItem1;
	public GameObject posItem2;
	public GameObject posItem3;
	public GameObject posItem4;
	public GameObject posItem5;


	// Block tut
	public BlockController blockTut;
	/// <summary>
	/// Both are set to 8 by SetupTutType. The tutorial taps for items 2 and 5 destroy only blocks
	/// in this row or column.
	/// </summary>
	public int rowTut=0;
	public int colTut=0;


	// Btn x
	public GameObject btnX;

		// Skill move
		// skillMove
		public GameObject skillMove;
		// Move point
		public GameObject movePoint;
		// pLighting
		public GameObject pLighting;

		public GameObject diagLighting;
		public GameObject itmLighting;
		public GameObject lighting;
		public Transform startLighting;
		public GameObject bgFX;
		// Combo
		public Transform[] lsCombo;

		public GameObject pExit;

		public GameObject shopLayer;
		public GameObject panelShop;
		public Animator moveTable;
		public Animator itemTable;
		// sound
		// Nice combo
		public AudioSource audioCool;
		// Great combo
		public AudioSource audioGreat;
		// Excellent combo
		public AudioSource audioEx;
		// audioLighting
		public AudioSource audioLighting;
		// pWater
		public GameObject pWater;
		// pHUD
		public GameObject pHUD;
		// pItems
		public GameObject pItems;
		public ShopController shopController;
		/// <summary>
		/// Three star thresholds in rising order, indexed 0 to 2 by the progress bar code in
		/// Update.
		/// </summary>
		public List<int> lsPointStar;
		// progressSprite
		public Transform progressSprite;
	/// <summary>
	/// Created at the end of Start and used by ShowPopUp to show a banner when the level ends.
	/// </summary>
	private AdMobBannerInterstitial interAd;
	// Finger that drags the lighting item.
	private int fingerID = -1;

	/// <summary>
	/// Lazily finds the scene's GameManager and caches it. It returns null if none exists in the
	/// scene.
	/// </summary>
	public static GameManager shareManager
	{
		get
		{
			if(_instance==null)
			{
				_instance = FindObjectOfType<GameManager>();
			}
			return _instance;
		}
	}

    // Use this for initialization
	void Start () {
		// Every level starts in normal touch mode and the playing state. A tutorial shown below
		// may replace the state with kStateTUT.
		shareManager.touchState = TouchState.kStateTouchNormal;
		shareManager.gameState = GameState.kStatePlaying;

		// Running total kept across levels under TOTALMONEY. AddBonus adds to it and saves it
		// after every scoring event, while winScore counts only this level.
		totalScore = PlayerPrefs.GetInt("TOTALMONEY");
        winScore = 0;
        timePlay = 0;
		levelPlay = PlayerPrefs.GetInt("LEVELPLAY");
		
		root = GameObject.Find("UI Root").transform;
        
        // Load map to play.
        creator = FindObjectOfType<MapCreator>();
        // List is a reference type, so this shares creator's list object. Removals done here are
        // visible through creator.lsBlock as well.
        lsBlock = creator.lsBlock;

        playMode = creator.playMode;
        timeWater = creator.timeWater;
		tutState=0;
		tutType = TutItemType.kTypeNone;
		lsPointStar=creator.lsPointStar;

		// load num item
		numItem1 = PlayerPrefs.GetInt("NUMITEM1");
		// Item counts are read from PlayerPrefs. A key that was never saved reads as 0, which the
		// HUD shows as "+".
		numItem2 = PlayerPrefs.GetInt("NUMITEM2");
		numItem3 = PlayerPrefs.GetInt("NUMITEM3");
		numItem4 = PlayerPrefs.GetInt("NUMITEM4");
		numItem5 = PlayerPrefs.GetInt("NUMITEM5");
		// load tut map _1
		if(levelPlay==1){
			// Each tutorial level checks its own TUT_ key so the tutorial shows only once. Levels
			// 1 and 26 use the plain panel, which saves the key at once. Levels 2, 3, 5, 6 and 7
			// add one of the matching item and run the item tutorial, which saves its key at step
			// 3 in PressedX.
			int tut_1 = PlayerPrefs.GetInt("TUT_" + levelPlay);
			if(tut_1==0){
				ShowTutorial();
			}

		}else if(levelPlay==2){
			int tut_2 =PlayerPrefs.GetInt("TUT_" + levelPlay);
			if(tut_2==0){
				// The extra item is added only in memory. The count is written to PlayerPrefs at
				// step 3 of SetupTutType, together with the reward.
				numItem2++;ShowTutorial(true);
				tutType=TutItemType.kTutTypeXeng;
				SetupTutType(tutType);
			}
		}else if(levelPlay==3){int tut_3 =PlayerPrefs.GetInt("TUT_" + levelPlay);
			if(tut_3==0){
				numItem4++;ShowTutorial(true);
				tutType=TutItemType.kTutTypeBom;
				SetupTutType(tutType);
			}
		}else if(levelPlay==5){
			int tut_5 =  PlayerPrefs.GetInt("TUT_" + levelPlay);
			if(tut_5==0){
		
				numItem1++;ShowTutorial(true);tutType = TutItemType.kTutTypeBua;SetupTutType(tutType);
			}
			
		}else if(levelPlay==6){
		
			int tut_6 =PlayerPrefs.GetInt("TUT_" + levelPlay);
			if(tut_6==0){
				numItem3++;ShowTutorial(true);
				tutType=TutItemType.kTutTypeDoiMau;SetupTutType(tutType);
			}
		}else if(levelPlay==7){
			
			int tut_7 = PlayerPrefs.GetInt("TUT_" + levelPlay);
			if(tut_7==0){
			
				numItem5++;ShowTutorial(true);
				tutType=TutItemType.kTutTypeDuc;SetupTutType(tutType);
			}
		}else if(levelPlay==26){
			int tut_26 = PlayerPrefs.GetInt("TUT_" + levelPlay);
			if(tut_26==0){
				ShowTutorial();
			}
		}

		// The water transform is looked up by tag only in timed water mode. The code that moves it
		// also runs only in that mode.
		if(playMode==PlayMode.kPlayTimeWaterMode){
			waterManager = GameObject.FindGameObjectWithTag("WaterManager").transform;
		}

		
		
		// Each item image sits under its button, so the button is read from the image's parent.
		UIButton btnItem1 = imgItem1.transform.parent.GetComponent<UIButton>();
		UIButton btnItem2 = imgItem2.transform.parent.GetComponent<UIButton>();
		UIButton btnItem3 = imgItem3.transform.parent.GetComponent<UIButton>();
		UIButton btnItem4 = imgItem4.transform.parent.GetComponent<UIButton>();
		UIButton btnItem5 = imgItem5.transform.parent.GetComponent<UIButton>();

		
		// Unlock schedule matches the tutorial levels: item 2 at level 2, item 4 at 3, item 1 at
		// 5, item 3 at 6 and item 5 at 7. Below that level the button is disabled and its count
		// label hidden.
		if(levelPlay<2)
		{
			btnItem2.isEnabled = false;
			lblItem2.gameObject.SetActive(false);	
		}
		
		if(levelPlay<3)
		{
			btnItem4.isEnabled = false;
			lblItem4.gameObject.SetActive(false);
		}

		if(levelPlay<5)
		{
			btnItem1.isEnabled = false;
			 lblItem1.gameObject.SetActive(false);
		}

		if(levelPlay<6)
		{
			btnItem3.isEnabled = false;
			lblItem3.gameObject.SetActive(false);
		}

		if(levelPlay<7)
		{
			btnItem5.isEnabled = false;
			lblItem5.gameObject.SetActive(false);
		}
		// Must be load after generate blocks on map.
		lsSauHai= creator.lsSauHai;
		
		// Display.
		UpdateHUD();
		
		// All the blocks in the scene and set up for them a new link to
		UpdateAllBlock();
		// Ad helper used later by ShowPopUp.
		interAd = new AdMobBannerInterstitial();
	}
	// Update hud item
	private void UpdateHUDItem()
	{
	
		// A count of zero shows "+" instead of 0; any other value, negative included, is shown as
		// the number.
		if(numItem1!=0)
		{
			 lblItem1.text= numItem1 + "";
		}else
		{
			lblItem1.text= "+";
		}
		if(numItem2!=0)
		{
			lblItem2.text= numItem2 + "";
		}else{
			lblItem2.text= "+";
		}

		if(numItem3!=0)
		{
			lblItem3.text= numItem3 + "";
		}else
		{
			lblItem3.text= "+";
		}
		
		if(numItem4!=0)
		{
			lblItem4.text= numItem4 + "";
		}else
		{
			lblItem4.text= "+";
		}

		if(numItem5!=0)
		{
			lblItem5.text= numItem5 + "";
		}else
		{
			lblItem5.text= "+";
		}
	}
	
	
	/// <summary>
	/// Plain tutorial: it saves the seen flag right away, so closing early still counts as seen.
	/// Setting isSetting makes Update skip all game input until something clears it.
	/// </summary>
	private void ShowTutorial()
	{
		pTUT.SetActive(true);
		gameState=GameState.kStateTUT;
		isSetting=true;
		PlayerPrefs.SetInt("TUT_" + levelPlay,1);
		Animator animator =(Animator) tut.GetComponent(typeof(Animator));
		animator.SetBool("isActive",true);
			// The exit button is moved to the Default layer. Its name is looked up through the
			// Foreground child, so that hierarchy must exist or FindChild returns null and this
			// line throws.
			GameObject btnExit = tut.transform.FindChild("Foreground").FindChild("btnExit").gameObject;
			btnExit.layer = LayerMask.NameToLayer("Default");
	}

	/// <summary>
	/// Item tutorial variant: like the plain one it blocks input through isSetting and kStateTUT,
	/// but it saves no seen flag here.
	/// </summary>
	public void ShowTutorial(bool isTutItem)
	{
		pTutItem.SetActive(true);
		gameState=GameState.kStateTUT;
		isSetting=true;
		Animator animator =(Animator) tutItem.GetComponent(typeof(Animator));
		animator.SetBool("isActive",true);
	}
	/// <summary>
	/// Waits one second before moving the hand pointer onto the X button, so the hand points at X
	/// after the reward text appears.
	/// </summary>
	IEnumerator AssistButtonX()
	{

		yield return new WaitForSeconds(1);
		hand.transform.position=btnX.transform.position;
	}
	/// <summary>
	/// Sets up one step of the item tutorial named by tutType. Step 0 sets the intro text. Step 2
	/// moves the target blocks' rTransform to the FX layer, puts them in kStatePhatSang and places
	/// the hand over them. Step 3 adds the reward to the item count, saves it and points at X.
	/// Other steps do nothing here.
	/// </summary>
	public void SetupTutType(TutItemType tutType)
	{
		
		if(tutType==TutItemType.kTutTypeBua)
		{
			if(tutState==0)
			{
				textTut.text="Búa – Phá hủy 1 ô bất kỳ , rất hữu dụng."; 
			}else if(tutState==2)
			{
				// The hammer target is the last block in the list. That is the only block Update's
				// tutorial branch hit-tests for item 1.
				blockTut=lsBlock[lsBlock.Count-1];
				blockTut.rTransform.gameObject.layer = LayerMask.NameToLayer("FX");
				blockTut.ChangeState(BlockState.kStatePhatSang);
				hand.transform.localPosition=new Vector3(blockTut.transform.localPosition.x,blockTut.transform.localPosition.y,1);
			}else if(tutState==3)
			{
				textTut.text="Tốt lắm, bạn được tặng 5 vật phẩm búa. Bấm dấu X để tiếp tục chơi!";
				numItem1+=5;
				PlayerPrefs.SetInt("NUMITEM1",numItem1);
				StartCoroutine(AssistButtonX());
			}
		}else if(tutType==TutItemType.kTutTypeXeng)
		{
			if(tutState==0)
			{
				textTut.text="Xẻng – Giúp bạn phá hủy 1 hàng ngang các ô đá.";
			}else if(tutState==2)
			{
				// Every block in row 8 glows. The hand sits over the last block in the list.
				rowTut=8; 

				for (int i = 0; i < lsBlock.Count; i++) {
					if (lsBlock [i].row == rowTut) {
						lsBlock [i].rTransform.gameObject.layer = LayerMask.NameToLayer ("FX");
						lsBlock [i].ChangeState (BlockState.kStatePhatSang);
					}
				}
				hand.transform.localPosition=new Vector3( lsBlock[lsBlock.Count-1].transform.localPosition.x,lsBlock[lsBlock.Count-1].transform.localPosition.y,1);
			}else if(tutState==3)
			{
				textTut.text="Tốt lắm, bạn được tặng 3 vật phẩm xẻng. Bấm dấu X để tiếp tục chơi!";
				numItem2+=3;
				PlayerPrefs.SetInt("NUMITEM2",numItem2);
				StartCoroutine(AssistButtonX());
			}
		}else if(tutType==TutItemType.kTutTypeDoiMau)
		{
			if(tutState==0)
			{
				textTut.text="Sơn đổi màu – Đổi màu 1 ô bất kỳ."; 
			}else if(tutState==2)
			{
				// Index 80 is used directly, so the list must hold at least 81 entries here or
				// ArgumentOutOfRangeException is thrown. The same holds for the item 5 steps.
				blockTut=lsBlock[80];
				
				blockTut.rTransform.gameObject.layer = LayerMask.NameToLayer("FX");
				blockTut.ChangeState(BlockState.kStatePhatSang);
				hand.transform.localPosition=new Vector3(blockTut.transform.localPosition.x,blockTut.transform.localPosition.y,1);
			}else if(tutState==3)
			{
				textTut.text="Tốt lắm, bạn được tặng 5 vật phẩm sơn đổi màu. Bấm dấu X để tiếp tục chơi!";
				numItem3+=5;
				PlayerPrefs.SetInt("NUMITEM3",numItem3);
				StartCoroutine(AssistButtonX());
			}
		}else if(tutType==TutItemType.kTutTypeDuc)
		{
			if(tutState==0)
			{
				textTut.text="Đục – Phá hủy 1 hàng dọc các ô đá."; 
			}else if(tutState==2)
			{
				// Only blocks in column 8 with row 8 or less glow; rows past 8 are left as they
				// are.
				colTut=8;
				
				for(int i=0;i<lsBlock.Count;i++)
				{
					if(lsBlock[i].column == colTut && lsBlock[i].row <=8)
					{
                        
						lsBlock[i].rTransform.gameObject.layer = LayerMask.NameToLayer("FX");
						lsBlock[i].ChangeState(BlockState.kStatePhatSang);
					}
				}
				hand.transform.localPosition=new Vector3(lsBlock[80].transform.localPosition.x,lsBlock[80].transform.localPosition.y,1);
			}else if(tutState==3)
			{
				// At step 3 every block in colTut goes back to layer 0. The other tutorial types
				// leave the highlighted layers as set.
				for(int i=0;i<lsBlock.Count;i++)
				{
					if(lsBlock[i]!=null)
					{
						if(lsBlock[i].column==colTut)
						{
							lsBlock[i].rTransform.gameObject.layer = 0;
						}
					}
				}
				textTut.text="Tốt lắm, bạn được tặng 5 vật phẩm đục. Bấm dấu X để tiếp tục chơi!";
				numItem5+=5;
				PlayerPrefs.SetInt("NUMITEM5",numItem5);
				StartCoroutine(AssistButtonX());
			}
		}else if(tutType==TutItemType.kTutTypeBom)
		{
			if(tutState==0)
			{
				textTut.text="Bom – Phá hủy một khu vực diện tích 3x3."; 
			}else if(tutState==2)
			{
				// Block 40 is the bomb centre. Every block within one row and one column of it
				// glows; for a centre at row 4, column 4 that is rows 3 to 5 and columns 3 to 5,
				// nine cells.
				blockTut=lsBlock[40];
				for(int i =0;i<lsBlock.Count;i++)
				{
					if(lsBlock[i].column >= blockTut.column-1 && lsBlock[i].column <= blockTut.column+1 
						&& lsBlock[i].row>=blockTut.row-1 && lsBlock[i].row <= blockTut.row+1)
					{
						lsBlock[i].rTransform.gameObject.layer = LayerMask.NameToLayer("FX");
						lsBlock[i].ChangeState(BlockState.kStatePhatSang);
					}
				}

				
				hand.transform.localPosition=new Vector3(blockTut.transform.localPosition.x,blockTut.transform.localPosition.y,1);
			}else if(tutState==3)
			{
				textTut.text="Tốt lắm, bạn được tặng 5 vật phẩm bom. Bấm dấu X để tiếp tục chơi!!";
				numItem4+=5;
				PlayerPrefs.SetInt("NUMITEM4",numItem4);
				StartCoroutine(AssistButtonX());
			}
		}
	}
	/// <summary>
	/// Handler for the tutorial X button. At step 0 it shows the usage text, puts the hand on the
	/// item's button and starts the hand and panel animators. At step 3 it closes the tutorial,
	/// restores kStatePlaying, clears isSetting and saves the seen flag. Any other step returns
	/// before the increment, so tutState advances here only from 0 and 3.
	/// </summary>
	public void PressedX()
	{
		
		Animator animatorTutItem =(Animator) tutItem.GetComponent(typeof(Animator));
		Animator animatorHand =(Animator)hand.GetComponent(typeof(Animator));
		// With tutType kTypeNone no branch runs and tutState still increments.
		if(tutType==TutItemType.kTutTypeBua)
		{
			if(tutState==0)
			{
				textTut.text="Bấm vào item cần dùng , sau đó bấm vào khu vực cần sử dụng item.";
				hand.SetActive(true);
				hand.transform.position = posItem1.transform.position;
				animatorHand.SetBool("isOff",false);
			
				animatorTutItem.SetBool("isActive",true);
			}else if(tutState==3){
				
				hand.SetActive(false);
				pTutItem.SetActive(false);
				gameState=GameState.kStatePlaying;
				isSetting=false;
				string tutKey = "TUT_" + levelPlay;
				PlayerPrefs.SetInt(tutKey,1);
			}else
			{return ;}
		}else if(tutType==TutItemType.kTutTypeXeng)
		{
			if(tutState==0)
			{
				textTut.text="Bấm vào item cần dùng , sau đó bấm vào khu vực cần sử dụng item.";
				hand.SetActive(true);
			hand.transform.position = posItem2.transform.position;
				animatorHand.SetBool("isOff",false);
			
				animatorTutItem.SetBool("isActive",true);
			}else if(tutState==3){
				hand.SetActive(false);
				pTutItem.SetActive(false);
				gameState=GameState.kStatePlaying;
				isSetting=false;
				string tutKey = "TUT_" + levelPlay;
				PlayerPrefs.SetInt(tutKey,1);
			}else
			{return ;}
		}else if(tutType==TutItemType.kTutTypeDoiMau)
		{
			if(tutState==0)
			{
				textTut.text="Bấm vào item cần dùng , sau đó bấm vào khu vực cần sử dụng item.";
				hand.SetActive(true);
			hand.transform.position = posItem3.transform.position;
				animatorHand.SetBool("isOff",false);
			
				animatorTutItem.SetBool("isActive",true);
			}else if(tutState==3){
				hand.SetActive(false);
				pTutItem.SetActive(false);
				gameState=GameState.kStatePlaying;
				isSetting=false;
				string tutKey = "TUT_" + levelPlay;
				PlayerPrefs.SetInt(tutKey,1);
			}else
			{return ;}
		}else if(tutType==TutItemType.kTutTypeDuc)
		{
			if(tutState==0)
			{
				textTut.text="Bấm vào item cần dùng , sau đó bấm vào khu vực cần sử dụng item.";
				hand.SetActive(true);
				hand.transform.position = posItem5.transform.position;
				animatorHand.SetBool("isOff",false);
			
				animatorTutItem.SetBool("isActive",true);
			}else if(tutState==3){
				hand.SetActive(false);
				pTutItem.SetActive(false);
				gameState=GameState.kStatePlaying;
				isSetting=false;
				string tutKey = "TUT_" + levelPlay;
				PlayerPrefs.SetInt(tutKey,1);
			}else
			{return ;}
		}else if(tutType==TutItemType.kTutTypeBom)
		{
			if(tutState==0)
			{
				textTut.text="Bấm vào item cần dùng , sau đó bấm vào khu vực cần sử dụng item.";
				hand.SetActive(true);
				hand.transform.position = posItem4.transform.position;
				animatorHand.SetBool("isOff",false);
			
				animatorTutItem.SetBool("isActive",true);
			}else if(tutState==3){
				hand.SetActive(false);
				pTutItem.SetActive(false);
				gameState=GameState.kStatePlaying;
				isSetting=false;
				string tutKey = "TUT_" + levelPlay;
				PlayerPrefs.SetInt(tutKey,1);
			}else
			{return ;}
		}
		// Runs after steps 0 and 3 only, so step 0 becomes 1 here.
		tutState++;
	}
	// Play win music.
	private void PlayWinMusic()
	{
		if(audioWin!=null)
			audioWin.Play();
	}
	// Play Lose Music
	public void PlayLoseMusic()
	{
		if(audioLose!=null)
			audioLose.Play();
	}
	/// <summary>
	/// numberDestroy counts blocks cleared by the current action. AddBonus reads it and then clears
	/// it, so it has to be raised before AddBonus is called.
	/// </summary>
	public void ResetNumberDestroy()
	{
		numberDestroy =0;
	}
	public void IncreaseNumberDestroy()
	{
		numberDestroy++;
	}
	public void DecreaseNumberMove()
	{
		// Moves never go below zero. Update's out-of-moves check and FireBlast both rely on this.
		movePerLevel--;
		if(movePerLevel<=0)
		{
			movePerLevel =0;
		}
	}
	// --- combi ---
	private void ShowCombo(int combo)
	{
		// The combo is chosen by exact match with the three thresholds. A value that matches none
		// keeps lsCombo[0] and plays no sound. Its animator then has "invisible" set to false.
		Transform combox=lsCombo[0];
		if(combo==Constants.kBlockToReachComboCool)
		{
			combox=lsCombo[0];
			audioCool.Play();
		}else if(combo==Constants.kBlockToReachComboGreat){
			combox=lsCombo[1];
			audioGreat.Play();
		}else if(combo==Constants.kBlockToReachComboEx){
			combox=lsCombo[2];
			audioEx.Play();
		}
		Animator animator = combox.GetComponent<Animator>();
		animator.SetBool("invisible",false);
		
	}
	/// <summary>
	/// Scores the action that just finished. Points are n*(n+1)*5 for n = numberDestroy: n=1 gives
	/// 10, n=3 gives 60 and n=0 gives nothing.
	/// </summary>
	public void AddBonus()
    {
	
		if(audioBlockDes!=null)
			audioBlockDes.Play();
        int incr = numberDestroy * (numberDestroy + 1)*5;
        
       totalScore+=incr;
       winScore+=incr;
       PlayerPrefs.SetInt("TOTALMONEY", totalScore);
		// The lighting check comes first. From level 8, once n reaches kNumBlockForLighting, the
		// skill is offered only while playing and no combo banner is shown. Otherwise the highest
		// combo tier that n reaches is shown.
		if(numberDestroy>=Constants.kNumBlockForLighting && levelPlay>=8)
		{
			if(gameState==GameState.kStatePlaying)
			{
				AddSkillLighting();
			}
		}else if(numberDestroy>=Constants.kBlockToReachComboEx)
		{
			ShowCombo(Constants.kBlockToReachComboEx);
		}
		else if(numberDestroy>=Constants.kBlockToReachComboGreat)
		{
			ShowCombo(Constants.kBlockToReachComboGreat);
		}else if(numberDestroy>=Constants.kBlockToReachComboCool)
		{
			ShowCombo(Constants.kBlockToReachComboCool);
		}
		
		

        // Update numberDestroy to 0 to shurestep calculate current destroy.
        ResetNumberDestroy();

    }
	private void AddSkillLighting()
	{


		// The isLighting flag picks the path. The first time ever, the explanation dialog opens
		// and the state becomes kStatePopupLighting. After that, the item animates straight in and
		// the state becomes kStateSkillLighting, which Update then handles.
		int isLighting=PlayerPrefs.GetInt("isLighting");
		if(isLighting==0)
		{
			gameState=GameState.kStatePopupLighting;
			pLighting.SetActive(true);
			Animator animatorDiag = diagLighting.GetComponent<Animator>();
			animatorDiag.SetBool("lightingoff",false);
			PlayerPrefs.SetInt("isLighting",1);
		}else
		{
			Animator itemAnimator = itmLighting.GetComponent<Animator>();
			itemAnimator.SetBool("itmLightingOff",false);
			gameState=GameState.kStateSkillLighting;
		}
	}
	private void RemoveSkillLighting()
	{

		// The state is set to kStateEndGame when no gifts remain and to kStatePlaying otherwise.
		// Then the lighting item animator is re-enabled and told itmLightingOff.
		if(numGift==0)
		{
			gameState=GameState.kStateEndGame;
		}else
		{
			gameState=GameState.kStatePlaying;
		}
		if(gameState==GameState.kStatePopupLighting)
		{
			pLighting.SetActive(true);
			Animator animatorDiag = diagLighting.GetComponent<Animator>();
			animatorDiag.SetBool("lightingoff",false);
		}else
		{
			
			Animator itemAnimator = itmLighting.GetComponent<Animator>();
			itemAnimator.enabled=true;
			itemAnimator.SetBool("itmLightingOff",true);
		}
		
		
	}
    // Update is called once per frame
    void Update()
    {

		// Setting
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape toggles pause only while playing. Pausing sets timeScale to 0, shows pExit
			// and raises isSetting; pressing it again undoes all three.
			if(gameState==GameState.kStatePlaying)
			{
				if(isSetting)
				{
					isSetting=false;
					Time.timeScale=1;
					pExit.SetActive(false);

				}else
				{
					isSetting=true;
					pExit.SetActive(true);
					Time.timeScale=0;
				}
			}
		}
		// During a column shift the rest of the frame is skipped, so timePlay, the HUD and input
		// all wait until the shift ends.
		if(isMovingColumn)
		{
			return;
		}
		  // Set up progress bar
		  float progressValue=0;
		  // Progress bar fill. With thresholds 1000, 2000, 3000: a score of 500 gives
		  // 0.33*500/1000 = 0.165, 1500 gives 0.66*1500/2000 = 0.495, 2500 gives 0.833, and 3000
		  // or more gives 1. A score exactly equal to a threshold falls into the lower band, so
		  // 1000 gives 0.33.
		  if(winScore>=lsPointStar[2])
		  {
				progressValue=1;
		  }else if(winScore>lsPointStar[1])
		  {
				progressValue =(winScore*1.0f)/lsPointStar[2];
		  }else if(winScore>lsPointStar[0])
		  {
								progressValue =(winScore*0.66f)/lsPointStar[1];
		  }else{
								progressValue =(winScore*0.33f)/lsPointStar[0];
		  }
		  
		  // The x scale is progressValue times 100, so a full bar is scale 100.
		  progressSprite.localScale = new Vector3(progressValue*100,100,1);
		if(isSetting)
		{
			// While isSetting is raised, the only input accepted is the tutorial tap at step 2.
			// Every other case returns here, which also stops timePlay and the water while a
			// dialog or pause is open.
			if((gameState== GameState.kStatePlaying || gameState== GameState.kStateTUT) &&  tutState==2)
			{
				if(Input.GetButtonDown("Fire1"))
				{
					ResetNumberDestroy();
				
					Vector3 position = cam.ScreenToWorldPoint(Input.mousePosition);
					if (touchState == TouchState.kStateTouchUseItem1) 
					{
						// Item1: single distruction


						bool isTouch=false;
						
						// Clear old focus block.
						blockBeHitted=null;
					
						// The item 1 tutorial hit-tests only blockTut, so a tap anywhere else
						// finds nothing and returns.
						Bounds b = blockTut.rTransform.GetComponent<Renderer>().bounds;

						// Check touch position in rigion block
						if (position.y >= b.min.y && position.y <= b.max.y) {
							if (position.x >= b.min.x && position.x <= b.max.x) {
								isTouch = true;
								blockBeHitted = blockTut;
							}
						}

						// Check condition touch to beat item 1
						if (isTouch && ((blockBeHitted.type >= BlockTypes.kBlockTypeColorCam && blockBeHitted.type <= BlockTypes.kBlockTypeColorXDuong)
								|| (blockBeHitted.type >= BlockTypes.kBlockTypeBangCam && blockBeHitted.type <= BlockTypes.kBlockTypeBangXDuong) || blockBeHitted.type == BlockTypes.kBlockTypeDaXam || blockBeHitted.type == BlockTypes.kBlockTypeFrozen)) {    
								
								
								// Colour, Bang-range, DaXam and Frozen blocks get the hammer drawn
								// 1.8 block widths to the right of the tap. Khoa-range blocks get
								// it one width to the right. Any other type returns with no state
								// change.
								item1.transform.position =  new Vector3 (position.x + blockBeHitted.rTransform.GetComponent<Renderer> ().bounds.size.x * 1.8f, position.y, 1);
								item1.GetComponent<ItemRenderer> ().VisibleItem ();
						} else if (isTouch && blockBeHitted.type >= BlockTypes.kBlockTypeKhoaCam && blockBeHitted.type <= BlockTypes.kBlockTypeKhoaXDuong) {
								item1.transform.position=new Vector3(position.x+blockBeHitted.rTransform.GetComponent<Renderer>().bounds.size.x,position.y,1);
							item1.GetComponent<ItemRenderer>().VisibleItem();
						}else
						{

							return;
						}
					} else if (touchState == TouchState.kStateTouchUseItem2) {

						// The tap must fall within the vertical span of block 75. Every block
						// whose bounds contain the tap's y is then checked, but only those in
						// rowTut are destroyed.
						Bounds blockBottom=lsBlock[75].rTransform.GetComponent<Renderer>().bounds;
						if(position.y<blockBottom.max.y && position.y>blockBottom.min.y)
						{
							item2.transform.position=new Vector3(item2Start.transform.position.x,position.y,0);
							UseItem2();
							item2.GetComponent<ItemRenderer>().VisibleItem();
							for (int i = 0; i < lsBlock.Count; i++)
							{
								
								// Item2: asstrict row

								BlockController temp = lsBlock [i];
								Bounds bTemp = temp.rTransform.GetComponent<Renderer> ().bounds;
								if (position.y> bTemp.min.y &&  position.y <bTemp.max.y)
								{
									
									if((temp.type>= BlockTypes.kBlockTypeColorCam && temp.type <=BlockTypes.kBlockTypeColorXDuong)||
									(temp.type>= BlockTypes.kBlockTypeKhoaCam && temp.type <=BlockTypes.kBlockTypeKhoaXDuong)||
									(temp.type>= BlockTypes.kBlockTypeBangCam && temp.type <=BlockTypes.kBlockTypeBangXDuong)
									|| temp.type == BlockTypes.kBlockTypeDaXam
									|| temp.type ==BlockTypes.kBlockTypeFrozen)
									{
										
										if(temp.state!= BlockState.kStateLoading && temp.row==rowTut)
										{
											// Destroy
											temp.ChangeState(BlockState.kStateDestroyByItem2);
										}
									}
								}
							}
							AddBonus();

						}else
						{
							return ;
						}
						
					
					} else if (touchState == TouchState.kStateTouchUseItem3) {
						bool _isTouch = false;

						// Clear old focus block.
						blockBeHitted = null;
						Bounds b = blockTut.rTransform.GetComponent<Renderer>().bounds;
						//Item3: paint color
						if (position.y >= b.min.y && position.y <= b.max.y) {
							if (position.x >= b.min.x && position.x <= b.max.x) {
								_isTouch = true;
								blockBeHitted = blockTut;
								
							}
						}
						// Only a colour block that is not loading can be painted. It enters
						// kStateEffectByItem3, and the tutorial text and panel animator are
						// restarted for the next prompt.
						if (_isTouch) {
							Debug.Log ("--- HIT CORRECT ITEM 3 ---");
							BlockTypes hitType =blockBeHitted.type;
							if(hitType>= BlockTypes.kBlockTypeColorCam && hitType<=BlockTypes.kBlockTypeColorXDuong 
								&& blockBeHitted.state!=BlockState.kStateLoading)
							
							{
								item3.transform.position=position;
								bgFX.SetActive(false);
								item3.GetComponent<ItemRenderer>().VisibleItem();
							
								blockBeHitted.ChangeState(BlockState.kStateEffectByItem3);
								bgFX.SetActive(false);
								textTut.text="Chạm vào màn hình sơn sẽ ngừng đổi màu ...";
								tutItem.GetComponent<Animator>().SetBool("isActive",true);
							}else
							{
								return ;
							}
						}else
						{
							return;
						}
					
					} else if(touchState== TouchState.kStateTouchUseItem4)
					{

						// Item4
						bool _isTouch=false;
						blockBeHitted=null;
						Bounds b = blockTut.rTransform.GetComponent<Renderer>().bounds;
						
						// The hit area is blockTut's bounds widened by one block width and height
						// on each side, so a tap on any cell of the highlighted 3x3 counts. The
						// blast is still centred on blockTut.
						if(position.y>= b.min.y- blockTut.height && position.y<=b.max.y+blockTut.height)
						{
							if(position.x>= b.min.x- blockTut.width && position.x<= b.max.x+blockTut.width)
							{
								_isTouch=true;
								blockBeHitted=blockTut;
							}
						}

						if (_isTouch)
						{
							item4.transform.position=position;
							item4.GetComponent<ItemRenderer>().VisibleItem();

							int row = blockBeHitted.row;
							int col = blockBeHitted.column;

							for (int i = 0; i < lsBlock.Count; i++)
							{
								BlockController temp = lsBlock [i];

								int tempRow = temp.row;

								int tempCol = temp.column;

							
								if (tempRow >= row - 1 && tempRow <= row + 1 && 
									tempCol >= col - 1 && tempCol <= col + 1)
								{
									if((temp.type>= BlockTypes.kBlockTypeColorCam && temp.type <=BlockTypes.kBlockTypeColorXDuong)||
									(temp.type>= BlockTypes.kBlockTypeKhoaCam && temp.type <=BlockTypes.kBlockTypeKhoaXDuong)||
									(temp.type>= BlockTypes.kBlockTypeBangCam && temp.type <=BlockTypes.kBlockTypeBangXDuong)
									|| temp.type == BlockTypes.kBlockTypeDaXam
									|| temp.type ==BlockTypes.kBlockTypeFrozen)
									{
										if(temp.state!= BlockState.kStateLoading)
										{
											temp.ChangeState(BlockState.kStateDestroyByItem4);
										}
									}
								}
							}
							AddBonus();
						}
						else
						{
							return ;
						}
					} else if (touchState == TouchState.kStateTouchUseItem5) {
							// The tap's x must fall within block 80's horizontal span. Blocks
							// under that x are destroyed only if they are in colTut.
							Bounds blockRight = lsBlock[80].rTransform.GetComponent<Renderer>().bounds;

							if (position.x<blockRight.max.x && position.x > blockRight.min.x) {
								item5.transform.position = new Vector3(position.x, item5Start.transform.position.y,0);
								UseItem5();
								item5.GetComponent<ItemRenderer>().VisibleItem();
								for (int i = 0; i < lsBlock.Count; i++) {
									BlockController temp=lsBlock[i];
									Bounds b = temp.rTransform.GetComponent<Renderer>().bounds;
									// Item5
									if (position.x >= b.min.x && position.x <= b.max.x) {
										if((temp.type>= BlockTypes.kBlockTypeColorCam && temp.type <=BlockTypes.kBlockTypeColorXDuong)||
									(temp.type>= BlockTypes.kBlockTypeKhoaCam && temp.type <=BlockTypes.kBlockTypeKhoaXDuong)||
									(temp.type>= BlockTypes.kBlockTypeBangCam && temp.type <=BlockTypes.kBlockTypeBangXDuong)
									|| temp.type == BlockTypes.kBlockTypeDaXam
									|| temp.type ==BlockTypes.kBlockTypeFrozen)
										{
											// Only destroyable types outside kStateLoading are
											// hit, matching the filter used for items 2 and 4.
											if(temp.state!= BlockState.kStateLoading  && temp.column==colTut)
											{
												// Destroy
												temp.ChangeState(BlockState.kStateDestroyByItem5);
											}
										}
								}
							}
							AddBonus();
						}else
						{
							return;
						}
						
					} else {
						Debug.Log ("Error touch when using item!");
					}
					// Every item except the paint moves the game to kStateUsingItem. The paint
					// leaves the state alone because its effect continues until the next touch.
					if(touchState !=TouchState.kStateTouchUseItem3)
						gameState=GameState.kStateUsingItem;

				}
				
			}else
			{
				return;
			}
		}
        // Increase timePlay.
        timePlay += Time.deltaTime;

        // If current game is loading, we will not do anything but update timePlay.
        if (gameState == GameState.kStateLoading)
        {
        }
		else if(gameState== GameState.kStateSkillLighting)
		{
			// The lighting drag reads only Input.touchCount and GetTouch, so mouse input does not
			// drive it.
			if(Input.touchCount>0)
			{
	            RaycastHit hit;
				Ray ray = cam.ScreenPointToRay(Input.GetTouch(0).position);

            	// A touch over any collider on the UI layer is ignored for the whole frame, so
            	// buttons under the finger do not also steer the item.
            	if (Physics.Raycast (ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer ("UI")))
				{
					Debug.Log("A1");
					return;
				}
				
				 // Proccess with one touch
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					// The finger that starts the drag is remembered. Moves and releases from any
					// other finger are ignored. The item's animator is turned off so the script
					// can place the item by hand.
					fingerID=Input.GetTouch(0).fingerId;
					Debug.Log(fingerID);
					Animator itemAnimator = itmLighting.GetComponent<Animator>();
					itemAnimator.enabled=false;
					itmLighting.transform.position=cam.ScreenToWorldPoint(Input.GetTouch(0).position);
					
				}

				if(Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					Touch touch= Input.GetTouch(0);

					// Move postion of Item
					if(touch.fingerId== fingerID && itmLighting!=null)
					{

						Vector2 deltaPos = Input.GetTouch(0).deltaPosition;
						// Converts the finger's pixel delta to local units: a 100-pixel drag moves
						// the item 0.3. The colour under the finger is then looked up and every
						// visible block of that colour glows as a preview.
						float factor =0.003f;
						itmLighting.transform.Translate(deltaPos.x*factor,deltaPos.y*factor,0);
						BlockTypes type =FindBlockTypeTouchHit(cam.ScreenToWorldPoint(touch.position));
						Debug.Log("type: "+type);
						ActiveNeighborBlockWithType(type);
					
					}
					
				}

				if(Input.GetTouch(0).phase ==TouchPhase.Ended)
				{
					Touch touch = Input.GetTouch(0);

					Debug.Log("End: "+fingerID);
					// Releasing the tracked finger fires the skill. The colour comes from the
					// release point, or the first colour block in the list if the release missed
					// every colour block.
					if(touch.fingerId == fingerID)
					{
						// Excecute
						fingerID=-1;
						gameState=GameState.kStatePlaying;	
						Animator itemAnimator = itmLighting.GetComponent<Animator>();
						itemAnimator.enabled=true;

						itemAnimator.SetBool("itmLightingOff",true);
						BlockTypes type=FindBlockTypeTouchHit(cam.ScreenToWorldPoint(touch.position));
						StartCoroutine(RunActionLighting(type));
						
					}
				}
				
			
			}
		}
        // This game was win if all gifts was destroyed.
        else if (gameState == GameState.kStateEndGame)
        {
			
            // End of level: the level waits until no block is moving, rotating or being collected
            // as a gift. Then the state becomes kStateAutoGame and AutoEndGame takes over.
            // KillBlockAndNeighBor later sets kStateEndGame again, so this loop spends moves one
            // block at a time.
            for (int i = 0; i < lsBlock.Count; i++)
            {
                if (lsBlock[i] != null)
                {
                    BlockController controller = lsBlock[i];
                    if (controller.isMoving || controller.isRotate)
                    {
                        return;
                    }
                    if(controller.state==BlockState.kStateGiftDestroy)
                    {
                        return;
                    }
                }
            }
			
			gameState =GameState.kStateAutoGame;
			
			AutoEndGame();
        }

        // This game was win if current moves were set less than move of qual gifts number.
        else if(gameState==GameState.kStatePlaying)
        {

			
			// With every gift collected, the level switches to the end-game sequence and stops
			// this frame's play handling.
			if(numGift==0)
			{
				if(gameState==GameState.kStatePopupLighting || gameState==GameState.kStateSkillLighting)
				{
					RemoveSkillLighting();
				}
				gameState=GameState.kStateEndGame;
				return;
			}
			// Idle hint: any Fire1 press resets the timer. After maxTimeIdle seconds (5 by
			// default) without one, FindNeighborToAssist lights a pair and the timer starts again.
			timeIdle+=Time.deltaTime;
			if(Input.GetButtonDown("Fire1"))
			{
				
				timeIdle=0;
	
			}
			if(timeIdle>=maxTimeIdle )
			{
				timeIdle=0;

				// Play Animation
				FindNeighborToAssist();
			}
			// Out of moves with gifts left: gifts still in motion and SauHai checks are given a
			// chance to finish first. Only when nothing moves does the shop open on the moves
			// table. ShowDiagShop raises isSetting, so this branch does not run again while the
			// dialog is open.
			if (movePerLevel<= 0 && numGift > 0)
			{
				lblMove.text = string.Empty + movePerLevel;
				// Check sau hai trivang
				
				if(lsSauHai.Count>0)
				{
					
					CheckSauHai();
				}

				// Check moving column for end sauhai and endgame.
				for(int i=0;i<lsBlock.Count;i++)
				{
					if(lsBlock[i]!=null)
					{
						if(lsBlock[i].isMoving|| lsBlock[i].state==BlockState.kStateGiftDestroy || lsBlock[i].isRotate)
						{
							return;
						}
					}
				}
				Debug.Log("NOT ENOUGH MOVE!");
				PlayerPrefs.SetInt("SHOPBUY",1000);
				ShowDiagShop(true);
				return;
            }

			if(playMode == PlayMode.kPlayTimeWaterMode)
			{
				float waterHeight = waterManager.position.y;
				
				// The water rises 2 units over timeWater seconds; with timeWater 60 that is about
				// 0.033 units per second. The new vector drops x and z to 0. Once timePlay reaches
				// timeWater the level is lost.
				waterManager.position = new Vector3(0,waterHeight+Time.deltaTime*(2.0f)/timeWater);

				if(timePlay>=timeWater)
				{
					gameState = GameState.kStateLosing;
					
					PlayLoseMusic();
					ShowPopUp();
					return;
				}
			}
			

            if (gameState == GameState.kStatePlaying  && touchState== TouchState.kStateTouchNormal)
            {
				if (Input.GetButtonDown("Fire1"))
                {
					

					// Check block not anim
					for(int i = 0 ; i< lsBlock.Count;i++) {
						// This first pass prunes null or None entries and clears glowing hints. It
						// also cancels the whole tap if any block that is not loading is still
						// moving or rotating.
						if(lsBlock[i]==null)
						{
				
							lsBlock.RemoveAt(i);
						}else
						{

							BlockController temp = lsBlock[i];
							if(temp.type==BlockTypes.kBlockTypeNone){
								lsBlock.RemoveAt(i);
							}else
							{
								if(temp.state==BlockState.kStatePhatSang)
								{
									temp.ChangeState(BlockState.kStateNormal);
								}
								if( temp.isMoving || temp.isRotate)
								{
									if(temp.state!=BlockState.kStateLoading)
									{
										return;
									}
								}
							}

						}
					}
				
					// Refreshes neighbour links before the hit test, so lsNearblock reflects the
					// current grid.
					UpdateAllBlock();
					
					audioTouch.Play();
					// Get touch position and find 4 blocks of normal (16 in 9x9 ).
					Vector3 position = cam.ScreenToWorldPoint(Input.mousePosition);

				

					// Check destroy block with condition is must square with 4 cell.
					for(int i=0;i<lsBlock.Count;i++)
					{
	
						BlockController temp = lsBlock[i];

						
						// For memory saving effect with light.
						if(temp!=null)
						{
								if(temp.state == BlockState.kStatePhatSang ||
									temp.state==BlockState.kStateNormal)
								{
		
									BlockController controller=lsBlock[i];
									if(controller.state== BlockState.kStatePhatSang)
									{
										controller.ChangeState(BlockState.kStateNormal);
									}
									
									Bounds b = controller.rTransform.GetComponent<Renderer>().bounds;
									

									// Check collide cast to distruct blocks.
									if (position.y > b.min.y &&
	                                    position.y < b.max.y &&
	                                    position.x > b.min.x &&
	                                    position.x < b.max.x )
	                                {
										// Only colour blocks can be tapped. The tap counts if at
										// least one neighbour in lsNearblock has the same type and
										// is Normal or PhatSang. Then one block is counted, one
										// move is spent, the tapped block enters
										// kStateDestroyNormal and AddBonus scores 10 points, since
										// n is 1.
										if(controller.type >= BlockTypes.kBlockTypeColorCam 
											&& controller.type <= BlockTypes.kBlockTypeColorXDuong)
										{
											ResetNumberDestroy();
											for (int j = 0; j < controller.lsNearblock.Count; j++)
											{
												// Get the other blocks near with target. 
												BlockController other = controller.lsNearblock[j];
												
												if (other != null)
												{
													// If other has cast with the same color (cell current).
													if (other.type == controller.type)
													{
														// Check destroy more better.
														if( (other.type<= BlockTypes.kBlockTypeColorXDuong && other.type >= BlockTypes.kBlockTypeColorCam)
															||  (other.type ==BlockTypes.kBlockTypeDaXam))
														{
															// Number block is one cell is three.
															if (other.state==BlockState.kStateNormal || other.state== BlockState.kStatePhatSang)
															{
																// Increase number destroy.

																IncreaseNumberDestroy();
																// MovePerLevel update.
																DecreaseNumberMove();
																// Process with bonus.
																controller.ChangeState(BlockState.kStateDestroyNormal);
																// Returning here ends the tap after the first
																// matching neighbour, so each tap scores at most
																// once in this loop.
																AddBonus();
																return;
															}
														}
													}
												}
												else
												{
													// Null neighbours are pruned from the tapped block's
													// list as the loop meets them.
													controller.lsNearblock.RemoveAt(j);
												}


											}
										}
									}

								}
						}
					

						

					}

                }
            }
			else if (gameState == GameState.kStatePlaying  && touchState!= TouchState.kStateTouchNormal)
            {
				
				if (Input.GetButtonDown("Fire1"))
                {
					UpdateAllBlock();
					ResetNumberDestroy();
					
					for(int i=0;i<lsBlock.Count;i++)
					{

						// Item taps first drop null or None blocks. The tap is then cancelled
						// while any block is moving, except DaDen or loading blocks, or when in
						// kPlayWaterMode.
						if(lsBlock[i]==null || lsBlock[i].type==BlockTypes.kBlockTypeNone)
						{
							lsBlock.RemoveAt(i);
						}else
						{

							BlockController temp = lsBlock[i];
							if(temp.isMoving && temp.type!= BlockTypes.kBlockTypeNone  && temp.type!=BlockTypes.kBlockTypeDaDen && temp.state!=BlockState.kStateLoading && playMode!=PlayMode.kPlayWaterMode)
							{
								return;
							}
						}

					}
					// Get touch position and find 4 blocks of normal (16 in 9x9 ).
					Vector3 position = cam.ScreenToWorldPoint(Input.mousePosition);

					// Clear old focus block.
					bool isTouch=false;
					
					blockBeHitted=null;
					// Finds the first non-loading block whose bounds strictly contain the tap; it
					// becomes the item's target.
					foreach(BlockController block in lsBlock)
					{
						if(block==null)
						{
							continue;
						}
						// Check collide cast to distruct blocks.

						if(block.state==BlockState.kStateLoading) continue;
						Bounds b = block.rTransform.GetComponent<Renderer>().bounds;
						
								
								if (position.y > b.min.y &&
								position.y < b.max.y &&
								position.x > b.min.x &&
								position.x < b.max.x )
								{
									isTouch=true;
									blockBeHitted=block;
									break;
								}
							}
					
					if(touchState == TouchState.kStateTouchUseItem1)
					{
						
						Debug.Log("USE ITEM 1");
						// Item1: single distruction

							// Check condition touch to beat item 1
							if(isTouch && ((blockBeHitted.type>=BlockTypes.kBlockTypeColorCam && blockBeHitted.type<=BlockTypes.kBlockTypeColorXDuong) 
									|| (blockBeHitted.type>=BlockTypes.kBlockTypeBangCam && blockBeHitted.type<=BlockTypes.kBlockTypeBangXDuong) || blockBeHitted.type == BlockTypes.kBlockTypeDaXam || blockBeHitted.type==BlockTypes.kBlockTypeFrozen))
							{
									// Same placement rule as the tutorial hammer: Khoa-range
									// blocks get a one-width offset, and any type outside these
									// ranges ends the tap.
									item1.transform.position=new Vector3(position.x+blockBeHitted.rTransform.GetComponent<Renderer>().bounds.size.x*1.8f,position.y,1);
									item1.GetComponent<ItemRenderer>().VisibleItem();
							}else if(isTouch && blockBeHitted.type>=BlockTypes.kBlockTypeKhoaCam && blockBeHitted.type<=BlockTypes.kBlockTypeKhoaXDuong)
							{
								item1.transform.position=new Vector3(position.x+blockBeHitted.rTransform.GetComponent<Renderer>().bounds.size.x,position.y,1);
								item1.GetComponent<ItemRenderer>().VisibleItem();
							}else
							{

								return;
							}
					
					}else if(touchState == TouchState.kStateTouchUseItem2)
					{
						if(isTouch)
						{
							// The shovel needs a hit block only to confirm the tap. It then clears
							// every destroyable block whose bounds contain the tap's y, whatever
							// its column.
							item2.transform.position=new Vector3(item2Start.transform.position.x,position.y,0);
							UseItem2();
							item2.GetComponent<ItemRenderer>().VisibleItem();
						
						
							for (int i = 0; i < lsBlock.Count; i++)
							{
								
								// Item2: asstrict row

								BlockController temp = lsBlock [i];
								if(temp==null) continue;
								
								Bounds bTemp = temp.rTransform.GetComponent<Renderer> ().bounds;
								if (position.y >= bTemp.min.y && position.y <= bTemp.max.y)
								{
									if((temp.type>= BlockTypes.kBlockTypeColorCam && temp.type <=BlockTypes.kBlockTypeColorXDuong)||
									(temp.type>= BlockTypes.kBlockTypeKhoaCam && temp.type <=BlockTypes.kBlockTypeKhoaXDuong)||
									(temp.type>= BlockTypes.kBlockTypeBangCam && temp.type <=BlockTypes.kBlockTypeBangXDuong)
									|| temp.type ==BlockTypes.kBlockTypeDaXam
									|| temp.type ==BlockTypes.kBlockTypeFrozen)
									{
										
										if(temp.state !=BlockState.kStateLoading)
										{
											// Destroy
											temp.ChangeState(BlockState.kStateDestroyByItem2);
										}
									}
								}
							}
							AddBonus();
						}else
						{
							return ;
						}
					}else if(touchState == TouchState.kStateTouchUseItem3)
					{
						

						// Item3: paint color
						if(isTouch)
						{
							
							Debug.Log ("--- HIT CORRECT ITEM 3 ---");
							BlockTypes hitType =blockBeHitted.type;
							if(hitType>= BlockTypes.kBlockTypeColorCam && hitType<=BlockTypes.kBlockTypeColorXDuong 
								&& blockBeHitted.state!=BlockState.kStateLoading)
							
							{
								
								item3.transform.position=position;
								item3.GetComponent<ItemRenderer>().VisibleItem();
						
								blockBeHitted.ChangeState(BlockState.kStateEffectByItem3);
							}else
							{
								return ;
							}
						}else
						{
							return ;
						}
					}else if(touchState== TouchState.kStateTouchUseItem4)
					{

						// Item4
						if(isTouch)
						{
							item4.transform.position=position;
							item4.GetComponent<ItemRenderer>().VisibleItem();

							// Destroys destroyable blocks within one row and one column of the hit
							// block. A hit at row 2, column 0 covers rows 1 to 3 and columns -1 to
							// 1, which is six grid cells.
							int row = blockBeHitted.row;
							int col = blockBeHitted.column;

							for (int i = 0; i < lsBlock.Count; i++) {
								BlockController temp = lsBlock [i];

								int tempRow = temp.row;

								int tempCol = temp.column;

							
								if (tempRow >= row - 1 && tempRow <= row + 1 && 
									tempCol >= col - 1 && tempCol <= col + 1)
								{
									if((temp.type>= BlockTypes.kBlockTypeColorCam && temp.type <=BlockTypes.kBlockTypeColorXDuong)||
									(temp.type>= BlockTypes.kBlockTypeKhoaCam && temp.type <=BlockTypes.kBlockTypeKhoaXDuong)||
									(temp.type>= BlockTypes.kBlockTypeBangCam && temp.type <=BlockTypes.kBlockTypeBangXDuong)
									|| temp.type ==BlockTypes.kBlockTypeDaXam
									|| temp.type ==BlockTypes.kBlockTypeFrozen)
									{
										if(temp.state!= BlockState.kStateLoading)
										{
											temp.ChangeState(BlockState.kStateDestroyByItem4);
										}
									}
								}
							}
							AddBonus();
						}else
						{
							return ;
						}
					}else if (touchState == TouchState.kStateTouchUseItem5) {
						if (isTouch) {
							item5.transform.position = new Vector3(position.x, item5Start.transform.position.y,0);
							item5.GetComponent<ItemRenderer>().VisibleItem();
							UseItem5();
							// Item5
							int maxRow=0;
							// The chisel reaches only visible rows: below row 5 in timed water
							// mode and below row 9 otherwise.
							if(playMode==PlayMode.kPlayTimeWaterMode)
							{
								maxRow = 5;
							}else
							{
								maxRow = 9;
							}
							
							for (int i = 0; i < lsBlock.Count; i++) {
								BlockController temp=lsBlock[i];
								if(temp==null)
								{
									continue;
								}
								Bounds b = temp.rTransform.GetComponent<Renderer>().bounds;
								if (position.x >= b.min.x && position.x <= b.max.x) {
									if(temp.row<maxRow)
									{
										if((temp.type>= BlockTypes.kBlockTypeColorCam && temp.type <=BlockTypes.kBlockTypeColorXDuong)||
										(temp.type>= BlockTypes.kBlockTypeKhoaCam && temp.type <=BlockTypes.kBlockTypeKhoaXDuong)||
										(temp.type>= BlockTypes.kBlockTypeBangCam && temp.type <=BlockTypes.kBlockTypeBangXDuong)
										|| temp.type ==BlockTypes.kBlockTypeDaXam
										|| temp.type ==BlockTypes.kBlockTypeFrozen)
										{
											if(temp.state!= BlockState.kStateLoading)
											{
												// Destroy
												temp.ChangeState(BlockState.kStateDestroyByItem5);
											}
										}
									}
								}
							}
							AddBonus();
						}else
						{
							return;
						}
						
					}else
					{
						Debug.Log("Error touch when using item!");
					}
					if(touchState !=TouchState.kStateTouchUseItem3)
						gameState=GameState.kStateUsingItem;
					
					// After the item, null entries and blocks whose gameObject is gone are pruned;
					// the rest recompute their state with UpdateBlock.
					for (int k = 0; k < lsBlock.Count; k++) {
						if (lsBlock [k] != null) {
							if (lsBlock [k].gameObject == null) {
								lsBlock.RemoveAt(k);
							} else {
								lsBlock [k].UpdateBlock ();
							}
						} else {
							lsBlock.RemoveAt(k);
						}
					}
                }

            }

			//Check column red
			CheckFillColumnDaDen();
			// Refilling from DaDen columns is tried every playing frame. Raising hidden rows is
			// done only outside timed water mode, where the grid is fed from below.
			if(playMode!= PlayMode.kPlayTimeWaterMode)
			{
	            // Check condition of moving all blocks.
	            CheckMovingAllBlock();
			}
			
        }
		// Check moving column
		if(playMode != PlayMode.kPlayTimeWaterMode)
		{
			// When all rows are shown, move the columns.
			if(creator.totalRow==creator.visibleRow)
			{
				// Outside timed water mode, columns shift only once every row is visible. Until
				// then the flag is cleared and only SauHai blocks are checked. Timed water mode
				// checks column shifts every frame.
				CheckMovingColumn();
		}else
		{
			isMovingColumn=false;
			CheckSauHai();
		}
			
		}else
		{
			CheckMovingColumn();
		}
		

		// The HUD refreshes on every frame that gets this far; early returns above skip it.
		UpdateHUD();
	}
	

	/// <summary>
	/// CheckSau hai
	/// </summary>
	private void CheckSauHai()
	{
		// Runs only when no block is moving and no column is shifting. Null entries are pruned and
		// each SauHai block in kStateNormal runs its own win check.
		if(lsSauHai.Count>0 && !CheckMoving() && !isMovingColumn)
		{
			for (int i = 0; i < lsSauHai.Count; i++)
			{
				if(lsSauHai[i]==null)
				{
					lsSauHai.RemoveAt(i);	
				}else if(lsSauHai[i] !=null && lsSauHai[i].state==BlockState.kStateNormal)
				{
					lsSauHai[i].CheckWinSauHai();
				}
			}

			
		}
	}

	// Display the number of moves
    // Display the number of block destroyed.
	private void UpdateHUD()
    {
        // Labels are rebuilt from the counters every call, so they always show current values.
        UpdateHUDItem();
		lblMove.text = string.Empty + movePerLevel;
		lblLevel.text = string.Empty + levelPlay;
		lblScore.text = string.Empty + winScore;

		if(playMode == PlayMode.kPlayTimeWaterMode){
			// In timed water mode the row label is the deepest row index minus 5: a deepest row of
			// 12 shows 7, and anything below 5 shows 0.
			int maxRowIndex = FindMaxRowIndex();
			if(maxRowIndex>=5)
			{
				lblRow.text=string.Empty+(maxRowIndex-5);	
			}else
			{
				lblRow.text="0";
			}
		}else{

			// Other modes show how many rows remain hidden: totalRow minus visibleRow.
			lblRow.text = (creator.totalRow - creator.visibleRow)+"";
		}
		
	}

	public int FindMaxRowIndex()
	{
		// Starts at 0, so an empty or all-null list returns 0.
		int row =0;
		for(int i=0;i<lsBlock.Count;i++){
			if(lsBlock[i]!=null)
			{
				BlockController blockController = lsBlock[i];
				if(blockController.row>row){
					row=blockController.row;
				}
			}
		}

		return row;
	}

	private void UseItem2()
	{
		StartCoroutine(BackAfterUseItem2());
	}

	IEnumerator BackAfterUseItem2()
	{
		// The shovel slides to item2Finish's x over 1.5 s. The 1.7 s wait hides it only after the
		// tween has ended.
		iTween.MoveTo(item2,iTween.Hash("x",item2Finish.transform.position.x,"easeType","linear","time",1.5f));
		yield return new WaitForSeconds(1.7f);
		item2.GetComponent<ItemRenderer>().InvisibleItem();
	}

	private void UseItem5()
	{
		StartCoroutine(BackAfterUseItem5());
	}
	
	IEnumerator BackAfterUseItem5()
	{
		
		// Same pattern for the chisel along y: a 1.5 s tween, then it is hidden after 1.7 s.
		iTween.MoveTo(item5,iTween.Hash("y",item5Finish.transform.position.y,"easeType","linear","time",1.5f));
		yield return new WaitForSeconds(1.7f);
		item5.GetComponent<ItemRenderer>().InvisibleItem();
	}
	// Check fill block dadden
	private bool isColumnDaDen(int index)
	{
		// True when the column holds at least one DaDen block within rows 0 to 8; rows past 8 are
		// ignored.
		bool result = false;
		for(int i=0;i<lsBlock.Count;i++)
		{
			if((lsBlock[i]!=null) && lsBlock[i].column == index 
				&& lsBlock[i].type == BlockTypes.kBlockTypeDaDen && 
				 lsBlock[i].row>=0 && lsBlock[i].row<=8)
			{
				result=true;
				break;
			}
		}

		return result;
	}
	public void CheckFillColumnDaDen()
	{
		// Moves the top block of the tallest DaDen column into the lowest ordinary column. Rows
		// count downward from 0, so a smaller top row means a taller column. It does nothing
		// unless the game is playing and nothing moves.
		if(gameState != GameState.kStatePlaying)
		{
			return;
		}
		// Check moving all block
		if(CheckMoving())
		{
			return ;
		}
		// Column heights are refreshed before the scan so lsColumnCount matches the grid.
		UpdateListColumnCount();
		int targetTopRow=0;
		// 1000 works as a sentinel that any real row beats, and -1 means no column has been chosen
		// yet.
		int tallestTopRow=1000;
		int sourceTopRow=1000;
		int sourceCol=-1;
		int tallestCol=-1;
		int targetCol=-1;
		// Find row has block max
		for(int i=0;i<9;i++)
		{
			// An empty column becomes the target, with row 9 standing for the empty spot just
			// below row 8.
			BlockController topBlock = FindTopBlockInCol(i,true);
			if(topBlock==null)
			{
				targetCol=i;
				targetTopRow=9;
				continue;
			}
			// One moving or rotating top block cancels the whole check for this frame.
			if(topBlock.isMoving || topBlock.isRotate)
			{
				
				return;
			}
			// Not exists column red
			if(!isColumnDaDen(i))
			{
				
				if(FindTopBlockInCol(i,true)!=null){
							
					// Among columns without DaDen and not topped by a gift, the shortest becomes
					// the target. Column 0 is taken outright and later columns replace it only
					// when their top row is larger. With top rows 3, 6, 4 in columns 0 to 2,
					// column 1 wins.
					if(FindTopBlockInCol(i,true).type!=BlockTypes.kBlockTypeGift){
						if(i==0)
						{
							targetCol=i;
							targetTopRow=FindTopBlockInCol(i,true).row;	
						}else
						{
							if(topBlock.row>targetTopRow)
							{
								targetCol=i;
								targetTopRow=FindTopBlockInCol(i,true).row;
							}	
						}
						
					}
				}else{
				targetCol=i;
				targetTopRow=9;
				}
				
			}
			
		}	
		// find row min excepted blue
		for(int i=0;i<9;i++)
		{
			// The tallest ordinary column is the one with the smallest top row. The <= means ties
			// go to the later column.
			if(!isColumnDaDen(i))
			{

				BlockController top =FindTopBlockInCol(i,true);
				if(top==null)
				{
					continue;
				}
				if(i==0)
				{
					tallestCol=i;
					tallestTopRow=top.row;
				}else
				{
					if(top.row<=tallestTopRow)
					{
						
						tallestCol=i;
						tallestTopRow=top.row;
					}
				}
			}

		}
	
		// find row min with red
		for(int i=0;i<9;i++) {
			// The source is the DaDen column with the smallest top row whose top is not itself
			// DaDen. Ties go to the column closer to targetCol.
			if(isColumnDaDen(i))
			{

				BlockController top =FindTopBlockInCol(i,true);
				if(top==null || top.type== BlockTypes.kBlockTypeDaDen)
				{
					continue;
				}
				if(i==0)
				{
					sourceCol=i;
					sourceTopRow=top.row;
				}else
				{
					if(top.row<sourceTopRow)
					{
						sourceCol=i;
						sourceTopRow=top.row;
					}else if(top.row==sourceTopRow && Mathf.Abs(i-targetCol)<Mathf.Abs(sourceCol-targetCol) )
					{
						sourceCol=i;
						sourceTopRow=top.row;
					}
				}
				}
			}

		// Starting from the candidate column, this walks toward the chosen target column past
		// empty or gift tops. targetTopRow tracks the top of the column it stops at, with 9 meaning
		// empty. The walk can move past columns 0..8 when the neighbours are empty.
		if(sourceCol!=-1 && FindTopBlockInCol(sourceCol,true).type!=BlockTypes.kBlockTypeGift)
		{
				// Check adjancent block move
				if(sourceCol<targetCol)
				{
						while(FindTopBlockInCol(targetCol,true)!=null && FindTopBlockInCol(targetCol,true).type==BlockTypes.kBlockTypeGift)
						{
							targetCol-=1;
							if(FindTopBlockInCol(targetCol,true)!=null){
								
								targetTopRow = FindTopBlockInCol(targetCol,true).row;
							}else{
								
								targetTopRow=9;
							}
							
						}
				}else
				{
						while(FindTopBlockInCol(targetCol,true)!=null && FindTopBlockInCol(targetCol,true).type==BlockTypes.kBlockTypeGift)
						{
							targetCol+=1;
							
							if(FindTopBlockInCol(targetCol,true)!=null){
								targetTopRow = FindTopBlockInCol(targetCol,true).row;
							}else{
								targetTopRow=9;
							}
							
						}
				}
				
				
		}

		// No move is made if source and target coincide or any of the three columns was not found.
		if(targetCol==sourceCol) return ;
		if(targetCol==-1 || tallestCol ==-1 || sourceCol==-1)
		{
			return;
		}
		// The source must stand at least two rows taller than the tallest ordinary column. A
		// tallest top row of 2 and a source top row of 0 qualify; a source top row of 1 does not.
		if(tallestTopRow-sourceTopRow>=2 )
		{
			// The loading state keeps Update's play handling and this check from starting a second
			// fill. The idle timer is reset so no hint appears during the move.
			gameState=GameState.kStateLoading;
			timeIdle=0;
			StartCoroutine(FillBlock(sourceCol,targetCol));
		}
	}
	// Check condition moving all block
	public void CheckMovingAllBlock()
	{
		// Hidden rows rise only when no ordinary block is in row 0 and none is moving or rotating.
		// Null, None and DaDen blocks do not count.
		bool canRise= true;
		for(int i=0;i<lsBlock.Count;i++)
		{
			BlockController blockController = lsBlock[i];
			if(blockController!=null && blockController.type!=BlockTypes.kBlockTypeDaDen && blockController.type!= BlockTypes.kBlockTypeNone)
			{
				if(blockController.row==0 || blockController.isMoving || blockController.isRotate )
				{
					canRise=false;
				}	
			}
			
		}
		// currentMove is the number of hidden rows. Each rise reveals one row and lowers
		// creator.totalRow by one.
		int currentMove=creator.totalRow-creator.visibleRow;
		if(canRise && currentMove>0)
		{
			gameState=GameState.kStateLoading;
			int rowShift=0;
			if(currentMove>=1)
			{
				creator.totalRow-=1;
				rowShift=1;
			}
			timeIdle=0;
			// Anim move all block.
			for(int i=0;i<lsBlock.Count;i++)
			{
				BlockController blockController = lsBlock[i];
				if(blockController!=null)
				{
					
						// Adding 80 to y lifts the block one cell, since row r sits 80*r below the
						// origin, and row is lowered to match.
						blockController.transform.localPosition=new Vector3(blockController.transform.localPosition.x,blockController.transform.localPosition.y+80*rowShift,1);
						// Move.
						blockController.row-=rowShift;

						// Update next row to get error; no block is on the ground row after a rise.
						blockController.nextRow=blockController.row;
						// The row was just changed, so nextRow is set to match and the block does
						// not read as still falling.
						blockController.isGround=false;
						
						// Check gift type to differ
						if(blockController.type==BlockTypes.kBlockTypeDaDen && blockController.row<=-1)
						{
							// A DaDen block pushed above row 0 is put back into the loading state.
							blockController.ChangeState(BlockState.kStateLoading);
						}
						// Update range block render.
						if(blockController.state==BlockState.kStateLoading)
						{

							
							// Visible block render.
							if(blockController.row<creator.visibleRow)
							{
								// A loading block that now sits above visibleRow is switched on
								// and made normal. The block exactly at visibleRow is switched on
								// and put through Normal into Loading again.
								blockController.gameObject.SetActive(true);
								blockController.ChangeState(BlockState.kStateNormal);
							}else if(blockController.row==creator.visibleRow)
							{
								blockController.gameObject.SetActive(true);
								blockController.state=BlockState.kStateNormal;
								blockController.ChangeState(BlockState.kStateLoading);
							}
						}
						
						blockController.UpdateBlock();
				}

			}
			gameState=GameState.kStatePlaying;
		}else if(!canRise && currentMove>0){
				// When rows cannot rise yet but some are hidden and CheckMove reports no pair
				// anywhere, the columns are evened out with CheckFillBlock.
				if(CheckMove())
				{
				// Check condition fill block
					CheckFillBlock();
				}
		}
	}
	/// <summary>
	/// Check condition moving column
	/// </summary>
	private void CheckMovingColumn()
	{
		// Moves whole columns one step toward higher column numbers when the next column has no
		// ordinary block in the visible rows. Nothing happens at win or loss, while any block
		// moves or updates, or during a fill.
		if(gameState==GameState.kStateWinning || gameState==GameState.kStateLosing || CheckMoving())
		{
			isMovingColumn=false;
			return ;
		}

		
		// Loang theo cot bat dau tu cot ngoai cung the hien ham tim cot ngoai cung
		int endCol=8;
		// endCol becomes the lowest column index holding an ordinary block, or stays 8 if there is
		// none.
		for(int k=0;k<lsBlock.Count;k++)
		{
			if(lsBlock[k]!=null && lsBlock[k].type!=BlockTypes.kBlockTypeDaDen)
			{
				
				if(lsBlock[k].isMoving || lsBlock[k].isRotate || lsBlock[k].isUpdate)
				{
					isMovingColumn=false;
					return ;
				}

				if(lsBlock[k].column<endCol)
				{
					endCol=lsBlock[k].column;
				}
				
			}

		}
		// Column i is the destination and column i-1 the source. At i = endCol the source column
		// holds no ordinary block, so only DaDen blocks could sit there.
		for(int i=endCol;i<=8;i++)
		{
			bool isMovedLeft=true;
			// DaDen blocks already in the destination column, which the shifted blocks must not
			// land beside at the same row.
			List<BlockController> lsBlockDaDen = new List<BlockController>();

			// Plus cond check for kPlayTimeWaterMode in case they are no 9 colums red
			if(playMode != PlayMode.kPlayTimeWaterMode)
			{
				// Outside timed water mode the destination qualifies when rows 0 to 8 hold only
				// DaDen blocks. In timed water mode it must hold no block at all, checked over
				// every row.
				for(int j=0;j<lsBlock.Count;j++)
				{
					//Search loaded block.
					if(lsBlock[j]!=null && lsBlock[j].row>=0 && lsBlock[j].row<=8)
					{
						if(lsBlock[j].isRotate || lsBlock[j].isMoving)
						{
							isMovedLeft=false;
							break;
						}
						if(lsBlock[j].column==i)
						{
							if(lsBlock[j].type==BlockTypes.kBlockTypeDaDen)
							{
								lsBlockDaDen.Add(lsBlock[j]);
							}
							else
							{
								isMovedLeft=false;
								break;
							}
						}

					}
				}
			}else
			{
						for(int j=0;j<lsBlock.Count;j++)
						{
							//Search loaded block.
							if(lsBlock[j]!=null)
							{
								if(lsBlock[j].column==i || lsBlock[j].isRotate || lsBlock[j].isMoving)
								{
									isMovedLeft=false;
									break;
								}
							}

						}
			}
		// Bang voi so have targer red 
			if(isMovedLeft)
			{
				// Check move while will occur none
				for(int j=0;j<lsBlockDaDen.Count;j++)
				{
					// Any ordinary source block level with a DaDen block in the destination
					// cancels this column's shift.
					for(int k=0;k<lsBlock.Count;k++)
					{
						if(lsBlock[k]!=null)
						{
							if(lsBlock[k].column==i-1)
							{
								BlockController temp = lsBlock[k];
								if(temp.row == lsBlockDaDen[j].row && temp.type!=BlockTypes.kBlockTypeDaDen)
								{
									isMovedLeft=false;
									break;
					
								}
								
							}
						}
					}

	
				}
				
				if(!isMovedLeft)
				{
					CheckSauHai();
					continue;
				}else
				{
					

					// isMovingColumn stays raised while the shift is being set up, so Update and
					// CheckMoving treat the grid as busy.
					isMovingColumn=true;
					List<BlockController> lsShiftedBlocks = new List<BlockController>();
					for(int j=0;j<lsBlock.Count;j++)
					{
						if(lsBlock[j] !=null && lsBlock[j].column==i-1 && lsBlock[j].row>=0)
						{
							
							BlockController controller = lsBlock[j];
							// A source block still moving cancels the whole check, except in
							// kPlayWaterMode.
							if(controller.isMoving && playMode!=PlayMode.kPlayWaterMode)
							{
								
								isMovingColumn=false;
								return;
							}
							// Outside timed water mode DaDen source blocks stay put. Moved blocks
							// go one width toward lower x, which matches column+1 in the grid
							// layout.
							if(playMode != PlayMode.kPlayTimeWaterMode)
							{
								if(controller.type!=BlockTypes.kBlockTypeDaDen)
								{
									controller.transform.localPosition=new Vector3(controller.transform.localPosition.x-controller.width,controller.transform.localPosition.y,controller.transform.localPosition.z);
									controller.column++;
									lsShiftedBlocks.Add(controller);
								}
							}else
							{
								
								controller.transform.localPosition=new Vector3(controller.transform.localPosition.x-controller.width,controller.transform.localPosition.y,controller.transform.localPosition.z);
								controller.column++;
								lsShiftedBlocks.Add(controller);
							}
						
							controller.isUpdate=true;
							controller.isMoving = true;
							
						}
					}
					
					// Find the lowest in column 9 to do all column is same value row with that.
					for(int i1=0;i1<lsShiftedBlocks.Count;i1++)
					{
						// Exchange sort of the moved blocks: by row, highest first, outside timed
						// water mode, and lowest first inside it. Rows 3, 7, 5 become 7, 5, 3 in
						// the first case.
						for(int j=i1+1;j<lsShiftedBlocks.Count;j++)
						{
							BlockController b1 = lsShiftedBlocks[i1];
							int max= b1.row;							
							BlockController b2 = lsShiftedBlocks[j];
							if(playMode!= PlayMode.kPlayTimeWaterMode)
							{
								if(b2.row>max)
								{

								BlockController temp = lsShiftedBlocks[j];
								lsShiftedBlocks[j]=lsShiftedBlocks[i1];
								lsShiftedBlocks[i1]=temp;
								}	
							}else
							{
								if(b2.row<max)
								{

								BlockController temp = lsShiftedBlocks[j];
								lsShiftedBlocks[j]=lsShiftedBlocks[i1];
								lsShiftedBlocks[i1]=temp;
								}
							}

						}
					}

					// Outside timed water mode the first block lands on row 8 and each next one
					// stacks on the previous one's nextRow minus 1 if that cell is clear. Rows 7,
					// 5, 3 therefore end at 8, 7, 6. A block whose target cell is taken keeps its
					// row.
					for(int j=0;j<lsShiftedBlocks.Count;j++)
					{

						if(playMode!= PlayMode.kPlayTimeWaterMode)
						{
							if(lsShiftedBlocks[j].type==BlockTypes.kBlockTypeDaDen)
							{
								continue;
							}
								if(j==0)
								{
									// Update from previous
									if (lsShiftedBlocks[j].row != 8)
									{
										lsShiftedBlocks[j].row = 8;
										lsShiftedBlocks[j].nextRow = 8;
										lsShiftedBlocks[j].isMoving = true;

										// Update attribute
										lsShiftedBlocks[j].isUpdate = true;
									}
								}
								else
								{
									if (CheckClearBlock(lsShiftedBlocks[j - 1].nextRow-1, lsShiftedBlocks[j - 1].column))
									{
										lsShiftedBlocks[j].row = lsShiftedBlocks[j - 1].nextRow - 1;
										lsShiftedBlocks[j].nextRow = lsShiftedBlocks[j - 1].nextRow - 1;
										lsShiftedBlocks[j].isMoving = true;

										lsShiftedBlocks[j].isUpdate = true;
									}

								}
						}else{

								// In timed water mode the stack hangs from row 0 instead: the
								// first block goes to row 0 and each next one to the previous
								// nextRow plus 1, with no clear-cell check.
								if(j==0)
								{
									// Update from previous
									if (lsShiftedBlocks[j].row != 0)
									{
										lsShiftedBlocks[j].row = 0;
										lsShiftedBlocks[j].nextRow = 0;
										lsShiftedBlocks[j].isMoving = true;

										// Update attribute
										lsShiftedBlocks[j].isUpdate = true;
									}
								}
								else
								{
									{
										lsShiftedBlocks[j].row = lsShiftedBlocks[j - 1].nextRow + 1;
										lsShiftedBlocks[j].nextRow = lsShiftedBlocks[j - 1].nextRow + 1;
										lsShiftedBlocks[j].isMoving = true;

										lsShiftedBlocks[j].isUpdate = true;
									}

								}

						}
					
					}
					
					// The flag is lowered in the same frame. The actual travel happens through the
					// isMoving and isUpdate flags set on each block above.
					isMovingColumn=false;
					// Update target column count
					UpdateListColumnCount();
				}
			}
			// SauHai blocks are also checked after column 7, and after the loop when gifts remain
			// and no ordinary block was found.
			if(i==7)
			{
				CheckSauHai();
			}
		}
		if(numGift>0 && endCol==8)
		{
			CheckSauHai();
		}
	}
	/// <summary>
	/// Find the neighbor to assist
	/// </summary>
	private void FindNeighborToAssist()
	{
		// CheckMove returns true when no pair exists, so no hint is searched for then.
		if(CheckMove())
		{
			return;
		}
		UpdateAllBlock();
		BlockController hintBlock=null;
		int hintPairCount=0;
		// Hints consider only visible rows, whose limit depends on the mode.
		int maxVisibleRow=0;
		if(playMode==PlayMode.kPlayTimeWaterMode)
		{
			maxVisibleRow=Constants.kMaxRowIndexWaterMode;
		}else
		{
			maxVisibleRow=Constants.kMaxRowIndexOtherMode;
		}
		// Random.Range with ints excludes the upper bound, so the start lies in 0 to Count-2. The
		// loop stops at the first block with a matching neighbour. With a single block the range
		// is empty and nothing is tried.
		for(int n=Random.Range(0,lsBlock.Count - 1), end=n+lsBlock.Count - 1;hintPairCount==0 && n<end;n++)
		{
			// From a random start each block is tried once; the highest index is excluded, so the
			// last block in the list is never picked as a hint. With no colour pair in the visible
			// rows none is found and no block glows.
			int idx= n%(lsBlock.Count - 1);
			
			hintBlock = lsBlock[idx];
			// A block qualifies when it is a colour block and a non-loading neighbour has the same
			// type; hintPairCount counts such neighbours.
			if(hintBlock!=null && lsBlock[idx].row<=maxVisibleRow)
			{
				for(int i=0;i<hintBlock.lsNearblock.Count;i++)
				{
					if(hintBlock.lsNearblock[i]!=null && hintBlock
						.lsNearblock[i]
						.state !=BlockState.kStateLoading
						&& hintBlock
						.lsNearblock[i]		
						.type==hintBlock.type
						&& hintBlock.type>=BlockTypes.kBlockTypeColorCam && hintBlock.type<=BlockTypes.kBlockTypeColorXDuong)
					{
						hintPairCount++;
					}
				}
			}
		}
		// Older hints are cleared first, so only one block glows at a time.
		if(hintPairCount>0)
		{
						// Find block state
			for(int i=0;i<lsBlock.Count;i++)
			{
				BlockController temp = lsBlock[i];
				if(temp!=null && temp.state!=BlockState.kStateLoading && temp.type!= BlockTypes.kBlockTypeNone && temp.type!= BlockTypes.kBlockTypeDaDen && temp.state ==BlockState.kStatePhatSang)
				{
					temp.ChangeState(BlockState.kStateNormal);
				}
			}
			
					hintBlock.ChangeState(BlockState.kStatePhatSang);
		}
		
	}
	/// <summary>
	/// Wins the gift.
	/// </summary>
	public void WinGift()
	{
		// Called once per collected gift. On the last one any active lighting skill is ended and
		// the end-game state begins.
		numGift--;
		if(numGift==0)
		{
			if(gameState==GameState.kStatePopupLighting || gameState==GameState.kStateSkillLighting)
			{
				RemoveSkillLighting();
			}
			gameState=GameState.kStateEndGame;
			// Null and None entries are pruned and every remaining block is flagged for update.
			for(int i=0;i<lsBlock.Count;i++)
			{
				if(lsBlock[i]==null || lsBlock[i].type==BlockTypes.kBlockTypeNone)
				{

					lsBlock.RemoveAt(i);
				}else
				{
					lsBlock[i].isUpdate=true;
				}
			}
			
		}
	}

	// --- Auto END GaME
	public void AutoEndGame()
	{
		// Spends the remaining moves automatically. It returns at once if a column is shifting or
		// any block moves, which leaves the state at kStateAutoGame.
		if(isMovingColumn)
		{
			return;
		}
		if(gameState == GameState.kStatePopupLighting || gameState==GameState.kStateSkillLighting)
		{
			RemoveSkillLighting();
		}
		// Pruning None entries here also clears leftover hints, so no glowing block stays after
		// play ends.
		for (int i = 0; i < lsBlock.Count; i++) {

			if(lsBlock[i].isMoving || lsBlock[i].isRotate)
			{
				return ;
			}
			if(lsBlock[i].type==BlockTypes.kBlockTypeNone)
			{
				lsBlock.RemoveAt(i);
			}else if(lsBlock[i].state==BlockState.kStatePhatSang)
			{
				lsBlock[i].ChangeState(BlockState.kStateNormal);
			}

		}
		// With no moves left the level is won straight away.
		if(movePerLevel<=0)
		{
			gameState=GameState.kStateWinning;
			PlayWinMusic();
			
			ShowPopUp();
			return;
		}
		// Rule by win with red blocks
		BlockController targetBlock=null;
		
		int visibleBlockCount=0;
		// The loop picks a random block while counting visible non-black blocks. If none remain,
		// the fire blast awards the leftover moves. visibleBlockCount is not reset between passes, so it
		// only grows. The loop can only spin again if lsBlock is empty.
		while(targetBlock==null)
		{
			
			if(lsBlock.Count >= 1){
				// The int overload of Random.Range excludes Count, so the index is always valid.
				int index= Random.Range(0,lsBlock.Count);
			
				targetBlock = lsBlock[index];
			}
			for(int i=0;i<lsBlock.Count;i++)
			{
					BlockController temp = lsBlock[i];
					if(temp ==null) 
					{
						lsBlock.Remove(temp);
					}
					else if(temp.type!= BlockTypes.kBlockTypeDaDen && temp.type!=BlockTypes.kBlockTypeNone)
					{
						if(playMode==PlayMode.kPlayTimeWaterMode)
						{
							if(temp.row<=Constants.kMaxRowIndexWaterMode)
							{
								visibleBlockCount++;
							}
						}else if(temp.row<=Constants.kMaxRowIndexOtherMode)
						{
							visibleBlockCount++;
						}
						
					}
			}
			// With no visible ordinary block left, every remaining move turns into points through
			// FireBlast instead of clearing blocks.
			if(visibleBlockCount==0) 
			{
				StartCoroutine(FireBlast());
				return;
			}
			
		}
		if(targetBlock!=null)
		{
			
			// A normal target is cleared by KillBlockAndNeighBor, which returns the state to
			// kStateEndGame afterward so Update picks again.
			StartCoroutine(KillBlockAndNeighBor(targetBlock));	
		}
		
		
	}

	IEnumerator FireBlast()
	{
		// The move count is copied first because DecreaseNumberMove lowers movePerLevel inside the
		// loop.
		int moveLeft = movePerLevel;
		
		for(int i=0;i<moveLeft;i++)
		{
			// Show target
            int idx = i%5;
			// Each move flies toward one of five preset positions in turn: i%5.
			Vector3 targetPos =lsParticlePos[idx].transform.localPosition;

			RunAnimationSkillMove(targetPos);
			yield return new WaitForSeconds(0.55f);
			
			// Three move particles are reused in rotation. Each move adds 1000 points and waits
			// 1.55 s in total, so 3 leftover moves give 3000 points over about 4.65 s.
			int pIdx = i%3;
			lsParticleMove[pIdx].transform.localPosition =targetPos;
			lsParticleMove[pIdx].GetComponent<Animator>().SetBool("invisible",false);
			winScore+=1000;
			DecreaseNumberMove();
			yield return new WaitForSeconds(1);
		}

		// After the last move the level is won and the end popup shows.
		gameState=GameState.kStateWinning;
		PlayWinMusic();
		endPopup.SetActive(true);
		ShowPopUp();
	}
	void RunAnimationSkillMove(Vector3 targetPos)
	{
		// skillMove
		skillMove.transform.localPosition = movePoint.transform.localPosition;
		
		// The effect starts at movePoint and is aimed at the target in 2D. Its rotation is the
		// direction angle minus 180 degrees, so a target straight to the right gives -180.
		Vector3 moveDirection = targetPos-movePoint.transform.localPosition;
		moveDirection.z=0;
		moveDirection.Normalize();
		float targetAngle=Mathf.Atan2(moveDirection.y,moveDirection.x)*Mathf.Rad2Deg-180;
		skillMove.transform.rotation=Quaternion.Euler(0,0,targetAngle);
		
		Animator animator = skillMove.transform.FindChild("GameObject").GetComponent<Animator>();
		animator.SetBool("invisible",false);
	}
	public void ShowPopUp(){
		// Ends the level's presentation: banner ad, end popup, music stopped. The popup is then
		// configured from the current gameState, which tells win from loss.
		interAd.ShowBanner();
		endPopup.SetActive(true);
		bgMusic.Stop();
		EndgameController endgameController = endPopup.GetComponent<EndgameController>();
		endgameController.SetupPopup(gameState);
	}
	// Coroutine to kill block
	IEnumerator KillBlockAndNeighBor(BlockController block)
	{

		// Here target will be destroyed over, so we will not wait desconstructor
		if(block== null || block.state!=BlockState.kStateNormal || block.type== BlockTypes.kBlockTypeDaDen)
		{
			// An unusable target, such as a null, non-normal or DaDen block, only resets the
			// state, so Update's end-game branch chooses again next frame.
			Debug.Log("RETURN HERE!");
			gameState=GameState.kStateEndGame;
			
			yield return true;
			yield break;
		}
		
	
		// Clears one block per round: one destroy is counted, the block starts destroying and
		// AddBonus scores 10 points.
		UpdateAllBlock();
		IncreaseNumberDestroy();
		block.ChangeState(BlockState.kStateDestroyNormal);
		AddBonus();
		yield return new WaitForSeconds(0.5f);
		for (int j = 0; j < lsBlock.Count; j++) {
			if(lsBlock[j] ==null)
			{
				lsBlock.RemoveAt(j);
			}
		}
	
		// Each round spends exactly one move. After 0.5 s the state returns to kStateEndGame for
		// the next round, or FireBlast runs if the list is empty.
		DecreaseNumberMove();

		if(lsBlock.Count>0)
		{
			yield return new WaitForSeconds(0.5f);
			gameState = GameState.kStateEndGame;
		}else {
			// Fire blast
			StartCoroutine(FireBlast());
			yield return true;
		}
		
	}
	public void CheckFillBlock()
	{

		// Moves the top block of the tallest column onto the shortest column when their heights
		// differ by more than 2. It runs only while playing.
		if(gameState !=GameState.kStatePlaying)
		{
			
			return;
		}
		UpdateListColumnCount();
		// Heights come from UpdateListColumnCount(), so index 0 must exist.
		int minCount=lsColumnCount[0];
		int maxCount = lsColumnCount[0];
		int maxCol=0;int minCol=0;
		// The first pass uses <=, so the last column with the smallest height wins.
		for(int i=0;i<lsColumnCount.Count;i++)
		{
			if(lsColumnCount[i]<=minCount)
			{
				minCol=i;
				minCount=lsColumnCount[minCol];
			}
		}
		// The tallest column is the first with the greatest height. Ties go to the column closer
		// to the shortest one found above.
		for(int i=0;i<lsColumnCount.Count;i++)
		{
			if(lsColumnCount[i]>maxCount)
			{
				maxCol=i;
				maxCount=lsColumnCount[maxCol];
			}else if(lsColumnCount[i]==maxCount &&  Mathf.Abs(i-minCol)<Mathf.Abs(maxCol-minCol))
			{
				maxCol=i;
				maxCount=lsColumnCount[maxCol];
			}
		}
		// The shortest column is chosen again with the tallest known, so ties now go to the column
		// closer to it.
		for(int i=0;i<lsColumnCount.Count;i++)
		{
			if(lsColumnCount[i]<minCount)
			{
				minCol=i;
				minCount=lsColumnCount[minCol];
			}else if(lsColumnCount[i]==minCount && Mathf.Abs(i-maxCol)<Mathf.Abs(minCol-maxCol))
			{
				minCol=i;
				minCount=lsColumnCount[minCol];
			}
		}
		// Heights 5 and 2 differ by 3 and trigger a fill; 5 and 3 do not.
		if(maxCount-minCount>2){
			gameState=GameState.kStateLoading;
			StartCoroutine(FillBlock(maxCol,minCol));

		}else
		{
			return ;
		}
	}
	// Update list count to display for fill block
	public void UpdateListColumnCount()
	{
		// Rebuilds nine column heights from scratch. Height is 9 minus the top block's row, so a
		// top at row 6 gives 3 and an empty column gives 0.
		if(lsColumnCount.Count>0){
			lsColumnCount.Clear();
		}
		for(int i=0;i<9;i++)
		{
			BlockController topBlock = FindTopBlockInCol(i);
			if(topBlock!=null){
				// The one-argument finder ignores DaDen blocks and has no lower row limit, so
				// blocks below row 8 still count.
				lsColumnCount.Add(9-topBlock.row);
			}else
			{
				lsColumnCount.Add(0);
			}
			

		}
	}
	// Update ListColumncount in the other case
	public void UpdateListColumnCount(bool isCheckColMin)
	{
		// Same nine heights, but taken from the finder that looks only at rows 0 to 8 and includes
		// DaDen blocks.
		if(lsColumnCount.Count>0){
			lsColumnCount.Clear();
		}
		for(int i=0;i<9;i++)
		{
			BlockController topBlock = FindTopBlockInCol(i,true);
			if(topBlock!=null){
				lsColumnCount.Add(9-topBlock.row);
			}else
			{
				lsColumnCount.Add(0);
			}
			

		}
	}
	// Coroutine to filling block
	public IEnumerator FillBlock(int fromCol,int toCol)
	{

		// Moves the top block of fromCol onto toCol along a path from FindNearestWay. Any block in
		// motion makes it give up and restore kStatePlaying.
		UpdateListColumnCount();
		
		BlockController fromTop=null;
		BlockController toTop=null;
		// Finds the top block, meaning the smallest row, of each column among ordinary blocks.
		// Every ordinary block is also refreshed with UpdateBlock.
		for(int i=0;i<lsBlock.Count;i++)
		{
			BlockController block = lsBlock[i];
			// Stop when some block is still moving
			if((block.isMoving && block.type!=BlockTypes.kBlockTypeDaDen) || block.isRotate)
			{

				gameState=GameState.kStatePlaying;
				
				yield return true;
				yield break;
			}
			
			if(block != null && block.type != BlockTypes.kBlockTypeNone && block.type != BlockTypes.kBlockTypeDaDen)
			{
				block.UpdateBlock();
				if(block.column == fromCol)
				{
					if(fromTop==null)
					{
						fromTop=block;	
					}else
					{
						if(fromTop.row>block.row)
						{
						fromTop=block;
						}
					}
				}else if(block.column == toCol)
				{
					if(toTop==null)
					{
						toTop=block;
					}else
					{
						if(toTop.row>block.row)
						{
							toTop=block;
						}
					}
				}
	
			}
			
		}
		
		// The move is dropped if the source top is moving or DaDen, except in kPlayWaterMode. The
		// same applies when the target top is moving.
		if(fromTop!=null && (fromTop.isMoving || fromTop.type==BlockTypes.kBlockTypeDaDen))
		{
			if(playMode!=PlayMode.kPlayWaterMode)
			{
				gameState=GameState.kStatePlaying;
				yield return true;
				yield break;
			}
		
		}
		if(toTop!=null && toTop.isMoving && playMode!= PlayMode.kPlayWaterMode)
		{
			
				gameState=GameState.kStatePlaying;
				yield return true;
				yield break;
		}
		// isFillBlock stays raised for the whole move so CheckMoving reports motion.
		if(fromTop!=null){
			isFillBlock=true;
				Vector3[] paths;
				if(toTop!=null)
				{
					
					
					// The block lands one row above the target's top. Its row and column are set
					// before it moves, so later scans already see it in its new cell.
					paths= FindNearestWay(fromTop.row,fromTop.column,toTop.row-1,toTop.column);
					
					// Update attribute for blockIndx1
					fromTop.row=toTop.row-1;
					fromTop.column = toTop.column;
				}
				else
				{
					// An empty target column receives the block on row 8.
					paths= FindNearestWay(fromTop.row,fromTop.column,8,toCol);
					// Update attribute for blockIndx1
					fromTop.row=8;
					fromTop.column=toCol;
				}
				// The block is flagged as rotating during travel. A single waypoint moves in 0.5
				// s; several take 0.6 s.
				fromTop.isRotate=true;
				fromTop.stopRotate=false;
				if(paths.Length==1)
				{
					fromTop.MoveTo(0.5f,paths[0]);
				}else
				{
				fromTop.MoveTo(0.6f,paths);	
				}
				
				UpdateListColumnCount();
				// The one-second wait covers the move before play resumes and the flag is lowered.
				yield return new WaitForSeconds(1f);
				gameState=GameState.kStatePlaying;
				isFillBlock=false;
		}
	}

	private BlockController FindTopBlockColWithMaxRow(int colIdx,int maxRow)
	{
		// Scans rows 8 up to 0 in colIdx and keeps the smallest row found. It stops at the first
		// empty cell at or above maxRow. With maxRow 4 and blocks at rows 8, 7, 6 and 3, it stops
		// at empty row 4 and returns row 6.
		BlockController block =null;
		for(int j=8;j>=0;j--)
		{
			BlockController temp =null;
			for(int i=0;i<lsBlock.Count;i++)
			{
				if(lsBlock[i]!=null && lsBlock[i].row>=0 && lsBlock[i].row<=8)
				{
					BlockController controller = lsBlock[i];
					if(controller.row<0)
					{
						lsBlock.RemoveAt(i);
					}else if(controller.column==colIdx && 
						controller.row==j)
					{
						temp=controller;
						break;
					}
				}
			}
			if(temp!=null)
			{
				block=temp;
			}else
			{
				if(j<=maxRow)
				{
					break;
				}
			}

		}

		return block;
	}
	/// <summary>
	/// Finds the top block in col.
	/// </summary>
	/// <returns>The top block in col.</returns>
	/// <param name="colIdx">Col index.</param>
	public BlockController FindTopBlockInCol(int colIdx,bool forNearestWay)
	{
		// Returns the block with the smallest row within rows 0 to 8 of the column, DaDen
		// included, or null when those rows are empty.
		BlockController block =null;
		for(int j=8;j>=0;j--)
		{
			BlockController temp =null;
			for(int i=0;i<lsBlock.Count;i++)
			{
				if(lsBlock[i]!=null && lsBlock[i].row>=0 && lsBlock[i].row<=8)
				{
					BlockController controller = lsBlock[i];
					if(controller.row<0)
					{
						lsBlock.RemoveAt(i);
					}else if(controller.column==colIdx && 
						controller.row==j)
					{
						temp=controller;
						break;
					}
				}
			}
			if(temp!=null)
			{
				block=temp;
			}
		}
		return block;
	}
	public BlockController FindTopBlockInCol(int colIdx)
	{
		// Returns the smallest-row block in the column among all non-negative rows, DaDen
		// excluded. Entries with a negative row are removed from lsBlock along the way.
		BlockController block =null;
		for(int i=0;i<lsBlock.Count;i++)
		{
			if(lsBlock[i]!=null && lsBlock[i].type!=BlockTypes.kBlockTypeDaDen)
			{
				BlockController controller = lsBlock[i];
				if(controller.row<0)
				{
					
						lsBlock.RemoveAt(i);
					}else
					{
				
						if(controller.column==colIdx)
						{
							if(block==null)
							{
								block=controller;
							}else if(controller.row <block.row)
							
							{
								block=controller;
							}
						}
					}
			}
			
		}
		return block;
	}
	/// <summary>
	/// Checks the move.
	/// </summary>
	/// <returns><c>true</c>, if move was checked, <c>false</c> otherwise.</returns>
	public bool CheckMove()
	{
		// Returns true when the board is stuck. That means no ordinary block, which excludes None,
		// Gift, DaDen and SauHai, has a non-loading orthogonal neighbour of the same type.
		bool isStuck=true;
		for(int i=0;i<lsBlock.Count;i++)
		{
			// check here to upadte
			if(lsBlock[i]!=null)
			{
				

				
				BlockController controller = lsBlock[i];
				if(controller.type!=BlockTypes.kBlockTypeNone 

					&& controller.type!=BlockTypes.kBlockTypeGift &&
					controller.type!=BlockTypes.kBlockTypeDaDen 
					&& controller.type!=BlockTypes.kBlockTypeSauHai && isStuck)
				{
					// The first neighbour match settles it; after that the isStuck condition skips
					// the rest of the blocks.
					if(controller.blockBot!=null && 
						controller.blockBot.state != BlockState.kStateLoading &&
						controller.blockBot.type==controller.type && 
						controller.type != BlockTypes.kBlockTypeDaDen)
					{
						isStuck=false;
					}else if(controller.blockTop!=null && 
						controller.blockTop.state != BlockState.kStateLoading &&
						controller.blockTop.type==controller.type &&
						controller.type != BlockTypes.kBlockTypeDaDen )
					{
						isStuck=false;
					}else if(controller.blockRight!=null &&
						controller.blockRight.state != BlockState.kStateLoading &&
						controller.blockRight.type==controller.type && 
						controller.type != BlockTypes.kBlockTypeDaDen)
					{
						isStuck=false;
					}else if(controller.blockLeft!=null && 
						controller.blockLeft.state != BlockState.kStateLoading &&
						controller.blockLeft.type==controller.type && 
						controller.type != BlockTypes.kBlockTypeDaDen)
					{
						isStuck=false;
					}

				}
			}

		}
		return isStuck;
	}
	// Call index in all blocks.
	public void UpdateAllBlock()
	{
		// Refreshes every non-None block. Blocks at rest get isUpdate cleared first; moving blocks
		// keep their flag. Callers run this before reading neighbour links.
		for(int i=0;i<lsBlock.Count;i++)
		{
			// check here to upadte
			if(lsBlock[i]!=null)
			{
				BlockController controller = lsBlock[i];
				if(controller.type!=BlockTypes.kBlockTypeNone)
				{
					if(!controller.isMoving)
					{
						controller.isUpdate=false;
					}
					controller.UpdateBlock();
				}
			}
			
		}
	}


	public bool CheckClearBlock(int row, int col)
	{
		// True when no block, of any type or state, has exactly this row and column.
		bool isClear=true;
		for(int i=0;i<lsBlock.Count;i++)
		{
			if(lsBlock[i]!=null)
			{
				BlockController item = lsBlock[i];
				if(item.row == row && item.column==col)
				{
					isClear=false;
					break;
				}
			}
		}
		return isClear;
	}
	/// <summary>
	/// Finds the nearest row in col.
	/// </summary>
	public int FindNearestRowInCol(BlockController block)
	{
		// Finds the nearest block below this one in the same column, meaning the smallest row
		// greater than its own, skipping blocks being destroyed. Below row 3 with rows 5
		// (destroying), 6 and 8, it returns 6. It returns 0 when none exists.
		int row = block.row;
		int col =block.column;

		int matchRow =0;

		for(int i=0;i<lsBlock.Count;i++)
		{
			if(lsBlock[i]!=null)
			{
				if(lsBlock[i].column==col && lsBlock[i].row >row)
				{
					BlockController controller = lsBlock[i];
					if(controller.state==BlockState.kStateDestroyNormal ||
						controller.state==BlockState.kStateDestroyByItem1||
						controller.state==BlockState.kStateDestroyByItem2||
						controller.state==BlockState.kStateDestroyByItem4||
						controller.state==BlockState.kStateDestroyByItem5)
					{
						continue;
					}

					if(matchRow==0)
					{
						matchRow =controller.row;
					}else
					{
						if(controller.row<matchRow)
						{
							matchRow =controller.row;
						}
					}
				}
			}
		}
		return matchRow;
	}
	
	/// <summary>
	/// Finds the list block top.
	/// </summary>
	public List<BlockController> FindListBlockTop(BlockController block)
	{
		// Collects the blocks stacked on the given one in its column, nearest first. Gaps are
		// stepped over rather than ending the walk.
		List<BlockController> listBlockTop = new List<BlockController>();

		int row = block.row;

		int col = block.column;
		// Timed water mode counts rows upward through totalRow. Because row is raised before the
		// lookup, the row equal to totalRow is checked too.
		if(playMode ==PlayMode.kPlayTimeWaterMode)
		{

			while(row<creator.totalRow)
			{
				BlockController temp =null;
				row++;
				for(int i=0;i<lsBlock.Count;i++)
				{
					if(lsBlock[i]!=null && lsBlock[i].column == col
						&& lsBlock[i].row == row)
					{
						temp = lsBlock[i];
						break;
					}
				}
				if(temp!=null)
				{
					listBlockTop.Add(temp);
				}
			}		
		}else
		{
			// Other modes walk to smaller rows down to -1 and stop at the first DaDen block. From
			// row 5 with blocks at 4, 3 (DaDen) and 2, only the row 4 block is returned.
			while(row>=0)
		
			{
				
				BlockController temp =null;
				row--;
				for(int i=0;i<lsBlock.Count;i++)
				{
					if(lsBlock[i]!=null && lsBlock[i].column == col
						&& lsBlock[i].row == row)
					{
						temp = lsBlock[i];
						break;
					}
				}
				if(temp!=null)
				{
					if(temp.type== BlockTypes.kBlockTypeDaDen)
					{
						break;
					}
					listBlockTop.Add(temp);
				}
			}
		}
		

		return listBlockTop;
	}

	/// <summary>
	/// Finds the nearest way.
	/// </summary>
	public Vector3[] FindNearestWay(int startRow,int startCol, int finishRow,int finishCol)
	{
		// Builds waypoints in local space for a block travelling from one cell to another. Equal
		// columns give an empty array.
		UpdateAllBlock();
		List<Vector3> path = new List<Vector3>();
		// Cell size is fixed at 80 by 80, matching the row lift in CheckMovingAllBlock.
		float w = 80;float h=80;
		if(finishCol>startCol)
		{
			// Columns right after the start whose top sits exactly one row below the start can be
			// crossed flat. maxReach is the last of them, and the first waypoint lands on the
			// start row one column past it.
			int maxReach=startCol;
			int minTopRow=9;
			for(int idx=startCol+1;idx<finishCol;idx++)
			{
				if(FindTopBlockColWithMaxRow(idx,startRow)!=null){
					BlockController _block=FindTopBlockColWithMaxRow(idx,startRow);
					int row=_block.row;
					if(row == startRow+1)
					{
						maxReach=_block.column;
					}else
					{
						break;
					}
				}
			}
			if(maxReach!=startCol)
			{
				Vector3 p1= new Vector3(firstBlock.transform.localPosition.x-((maxReach+1)*w),firstBlock.transform.localPosition.y-(startRow*h),1);
				path.Add(p1);

			}else
			{
				Vector3 p1 = new Vector3(firstBlock.transform.localPosition.x-((startCol+1)*w),firstBlock.transform.localPosition.y-(startRow*h),1);
				path.Add(p1);
			}
			// The highest top between maxReach and the finish decides whether the block must first
			// come down above it. From row 2 to row 6 with a top at row 5 on the way, a waypoint
			// at row 4 in the finish column is added before the target.
			for(int idx=maxReach+1;idx<finishCol;idx++)
			{
				if(FindTopBlockColWithMaxRow(idx,startRow)!=null){
					BlockController _block=FindTopBlockColWithMaxRow(idx,startRow);
					int row=_block.row;
					if(row<minTopRow)
					{
						minTopRow=row;										
					}
				}
			}

			if(minTopRow<finishRow && minTopRow != 9)
			{
				
				Vector3 overTopPos = new Vector3(firstBlock.transform.localPosition.x-finishCol*w,firstBlock.transform.localPosition.y-((minTopRow-1)*h),1);
				path.Add(overTopPos);
			

			}
				Vector3 target = new Vector3(firstBlock.transform.localPosition.x-finishCol*w,firstBlock.transform.localPosition.y-finishRow*h,1);
				path.Add(target);

		}else if(finishCol<startCol)
		{
			// Mirror image for moves toward lower column numbers; the first waypoint lands one
			// column before maxReach.
			int maxReach=startCol;
			int minTopRow=9;
			for(int idx=startCol-1;idx>finishCol;idx--)
			{
				if(FindTopBlockColWithMaxRow(idx,startRow)!=null){
					BlockController _block=FindTopBlockColWithMaxRow(idx,startRow);
					int row=_block.row;
					if(row == startRow+1)
					{
						maxReach=_block.column;
					}else
					{
						break;
					}
				}
			}
			if(maxReach!=startCol)
			{
				Vector3 p1= new Vector3(firstBlock.transform.localPosition.x-((maxReach-1)*w),firstBlock.transform.localPosition.y-(startRow*h),1);
				path.Add(p1);
			}else
			{
				Vector3 p1 = new Vector3(firstBlock.transform.localPosition.x-((startCol-1)*w),firstBlock.transform.localPosition.y-((startRow)*h),1);
				path.Add(p1);
			}

			for(int idx=maxReach-1;idx>finishCol;idx--)
			{
				if(FindTopBlockColWithMaxRow(idx,startRow)!=null){
					BlockController _block=FindTopBlockColWithMaxRow(idx,startRow);
					int row=_block.row;
					if(row<minTopRow)
					{
						minTopRow=row;										
					}
				}
			}

			if(minTopRow<finishRow && minTopRow != 9)
			{
				
				Vector3 overTopPos = new Vector3(firstBlock.transform.localPosition.x-finishCol*w,firstBlock.transform.localPosition.y-(minTopRow-1)*h,1);
				path.Add(overTopPos);
			}
				Vector3 target = new Vector3(firstBlock.transform.localPosition.x-finishCol*w,firstBlock.transform.localPosition.y-finishRow*h,1);
					path.Add(target);
			
		}

		// The path always ends with the finish cell when the columns differ.
		return path.ToArray();
	}
	
	/// <summary>
	/// Finds the type of the block touch hit.
	/// </summary>
	private BlockTypes FindBlockTypeTouchHit(Vector3 targetPos)
	{
		// Returns the type of the colour block under the point. If none is hit, it returns the
		// type of the first colour block in the list, and None when the list has no colour block.
		BlockTypes typeFinal = BlockTypes.kBlockTypeNone;
		BlockTypes fallbackType = BlockTypes.kBlockTypeNone;
		for (int i = 0; i < lsBlock.Count; i++)
		{
			if (lsBlock[i] != null)
			{
				BlockController controller = lsBlock[i];
				if (controller.type >= BlockTypes.kBlockTypeColorCam && controller.type <= BlockTypes.kBlockTypeColorXDuong)
				{
					if (fallbackType == BlockTypes.kBlockTypeNone)
					{
						fallbackType = controller.type;
					}
					Bounds b = controller.rTransform.GetComponent<Renderer>().bounds;
					if (targetPos.y > b.min.y && targetPos.y < b.max.y)
					{
						if (targetPos.x > b.min.x && targetPos.x < b.max.x)
						{
							typeFinal = controller.type;
							break;
						}
					}
				}
			}
		}
		if (!(typeFinal >= BlockTypes.kBlockTypeColorCam && typeFinal <= BlockTypes.kBlockTypeColorXDuong))
		{
			typeFinal = fallbackType;
		}
		return typeFinal;
	}
	private void ActiveNeighborBlockWithType(BlockTypes type)
	{
		// un active
		for(int i=0;i<lsBlock.Count;i++)
		{
			// All glowing blocks are reset first, so only the new colour glows.
			if(lsBlock[i]!=null && lsBlock[i].state == BlockState.kStatePhatSang)
			{
				lsBlock[i].ChangeState(BlockState.kStateNormal);
			}
		}

		int maxVisibleRow=0;
		if(playMode == PlayMode.kPlayTimeWaterMode)
		{
			maxVisibleRow=Constants.kMaxRowIndexWaterMode;
		}else
		{
			maxVisibleRow=Constants.kMaxRowIndexOtherMode;
		}
		for(int i=0;i<lsBlock.Count;i++)
		{
			// Lights every visible block of the chosen type; DaDen is never lit.
			if(lsBlock[i]!=null && lsBlock[i].type==type && type!=BlockTypes.kBlockTypeDaDen && lsBlock[i].row<=maxVisibleRow)
			{
				lsBlock[i].ChangeState(BlockState.kStatePhatSang);
			}
		}
	}
	// Find list target to use skill logihting
	private List<BlockController> FindListTargetToLighting(BlockTypes type)
	{
	
		// Gathers visible blocks of the type that are not already in kStateLighting.
		List<BlockController> lsTarget = new List<BlockController>();
		UpdateAllBlock();
		int maxVisibleRow=0;
		if(playMode == PlayMode.kPlayTimeWaterMode)
		{
			maxVisibleRow=Constants.kMaxRowIndexWaterMode;
		}else
		{
			maxVisibleRow=Constants.kMaxRowIndexOtherMode;
		}
		// Each block found is switched to kStateLighting, so a second call does not collect it
		// again.
		for(int i=0;i<lsBlock.Count;i++)
		{
			// Find target block to destroy
			if(lsBlock[i]!=null && lsBlock[i].type ==type 
				&& lsBlock[i].state != BlockState.kStateLighting 
				 && lsBlock[i].row<=maxVisibleRow)
			{
				
				

				// Add to target
				lsTarget.Add(lsBlock[i]);
				
				// And change state
				lsBlock[i].ChangeState(BlockState.kStateLighting);
				
			}
		}
		return lsTarget;
	}
	// Run action move when use it
	IEnumerator RunActionLighting(BlockTypes type)
	{
		// Strikes each target in turn, 0.5 s apart, so four targets take about 2 s. The loading
		// state keeps Update's play handling idle until the end.
		List<BlockController> lsTarget = FindListTargetToLighting(type);

			gameState= GameState.kStateLoading;
			for (int i = 0; i < lsTarget.Count; i++)
			{
				if (lsTarget[i] != null)
				{
					// Sound
					audioLighting.Play();
					bgFX.SetActive(true);
		
					// Set position to target
					lighting.transform.localPosition = new Vector3(0,lsTarget[i].transform.localPosition.y+500f,1);
		
					// Caculate to turn direct light
					Vector3 moveDirection = lsTarget[i].transform.localPosition-startLighting.localPosition;
					moveDirection.z=0;
					moveDirection.Normalize();
					// The bolt is placed 500 units above the target's y at x 0. It is turned
					// toward the target's direction from startLighting, plus 90 degrees.
					float targetAngle=Mathf.Atan2(moveDirection.y,moveDirection.x)*Mathf.Rad2Deg+90;
					lighting.transform.rotation=Quaternion.Euler(0,0,targetAngle);
					Animator animator = lighting.GetComponent<Animator>();
					animator.SetBool("invisible",false);
					// Action storm to bright on block 
					GameObject stormLighting = (GameObject)Instantiate(Resources.Load(Constants.kStringLinkToPrefabSetChum),
						lsTarget[i].transform.localPosition,
						Quaternion.identity);
		
					// The burst prefab is loaded from Resources and placed under the first block's
					// parent, so it shares the grid's local space and scale.
					stormLighting.transform.parent = lsBlock[0].transform.parent;
		
					stormLighting.transform.localPosition = lsTarget[i].transform.localPosition;
					stormLighting.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
					lsTarget[i].ChangeState(BlockState.kStateDestroyNormal);
		
					// Each target is destroyed without raising numberDestroy, so AddBonus is not
					// involved here.
					yield return new WaitForSeconds(0.5f);
					bgFX.SetActive(false); 
				}
			}
			// Set up normal state
			for(int i=0; i<lsBlock.Count;i++)
			{
				if(lsBlock[i]!=null && type!=BlockTypes.kBlockTypeDaDen && lsBlock[i].state==BlockState.kStatePhatSang)
				{
					lsBlock[i].ChangeState(BlockState.kStateNormal);
				}
			}
		
			// Any leftover glow from the drag preview is cleared before play resumes.
			gameState=GameState.kStatePlaying;
			yield return new WaitForSeconds(0);
		
	}

	
	 // Show item
    public void ShowDiagShop(bool isMoreMove)
    {
        // Opens the buy dialog only while playing. It raises isSetting, which blocks game input
        // until HideShop.
        if (gameState == GameState.kStatePlaying)
        {
     
			panelShop.SetActive(true);
			isSetting=true;
			// isMoreMove picks the moves table; otherwise the items table is shown.
			if(isMoreMove)
			{
				moveTable.SetBool("isActive",true);
				itemTable.SetBool("isActive",false);
		
			}else
			{
				moveTable.SetBool("isActive",false);
				itemTable.SetBool("isActive",true);
			}
				
        }
    }

	// Show Shop
	public void ShowShop()
	{
		// In timed water mode the water and HUD panels are hidden while the shop is open, and
		// HideShop shows them again.
		if(playMode==PlayMode.kPlayTimeWaterMode)
		{
			pWater.SetActive(false);
			pHUD.SetActive(false);
			pItems.SetActive(false);
		}
		// The shop layer replaces the dialog and is refreshed before use.
		PlayerPrefs.SetInt("isPlaying",1);
		shopLayer.SetActive(true);
		panelShop.SetActive(false);
		shopController.RefreshShop();
	}
	public void HideShop()
	{
		if(playMode==PlayMode.kPlayTimeWaterMode)
		{
			pWater.SetActive(true);
			pHUD.SetActive(true);
			pItems.SetActive(true);
		}
		// Clears isSetting so Update accepts input again.
		isSetting=false;
		shopLayer.SetActive(false);
	}
	// For improve
	private List<BlockIndex> FindBlockNoneWithIndex(int row)
	{
		// Lists the empty cells of one row across columns 0 to 8.
		List<BlockIndex> lsblockIndex= new List<BlockIndex>();
		// typeNone
		for(int i=0;i<=8;i++)
		{
			if(CheckClearBlock(row,i))
			{
				BlockIndex block = new BlockIndex();
				block.row= row;
				block.col=i;

				lsblockIndex.Add(block);
			}
		}
		return lsblockIndex;
	}
	// We can not choose min col because maybe it not in the targetpath
	private bool CheckPath(int colSource,int colDes,int rowSource)
	{
		
		// Tells whether a block in rowSource can reach column colDes one row up. When colDes is
		// larger, the cells one row lower from colDes-1 down to colSource must be clear. Failing
		// that, the cells on rowSource from colDes down to colSource+1 must be clear.
		bool isClearPath=true;
		if(colSource<colDes)
		{
			for(int i=colDes-1;i>=colSource;i--)
			{
				if(!CheckClearBlock(rowSource+1,i))
				{
					isClearPath=false;
					break;
				}
			}
			if(!isClearPath)
			{
				// Check right path
				isClearPath=true;
					for(int i=colDes;i>colSource;i--)
					{
						if(!CheckClearBlock(rowSource,i))
						{
							isClearPath=false;
							break;
						}
					}
			}
		}else if(colSource==colDes)
		{ 
			// Check path pass col directly.
		
			if(!CheckClearBlock(rowSource,colDes) )
			{
				// With equal columns only the cell at rowSource in that column has to be empty.
				isClearPath=false;
			}
		}else
		{
			// Revert by colSource<colDes
			// Jump to target row after passing target col
			for(int i=colDes+1;i<=colSource;i++)
			{
				// When colDes is smaller, the same two checks run toward lower columns: one row
				// lower across colDes+1 to colSource, then rowSource across colDes to colSource-1.
				if(!CheckClearBlock(rowSource+1,i))
				{
					isClearPath=false;
					break;
				}
			}
			// Check course for down to target row first
			if(!isClearPath)
			{
				// Check right path
				isClearPath=true;
					for(int i=colDes;i<colSource;i++)
					{
						if(!CheckClearBlock(rowSource,i))
						{
							isClearPath=false;
							break;
						}
					}
			}
		}
		return isClearPath;
	}
	// new algor
	public bool CheckWinBlockSau(BlockIndex blockIdx)
	{

		// Tells whether the block at the given cell can climb to row 0. For each row above it, an
		// empty cell reachable through CheckPath must exist, and the climb continues from that
		// cell.
		int rowSau=blockIdx.row;
		int colSau=blockIdx.col;
		bool isWon=false;

		// Reset the map after block move
		for(int i=0;i<lsBlock.Count;i++)
		{
			if(lsBlock[i]!=null)
			{
				// Any moving or rotating block makes the answer false for now.
				if(lsBlock[i].isMoving || lsBlock[i].isRotate)
				{
					return false;
				}
			}
		}
		int currentCol=colSau;
		int currentRow = rowSau;
		// A block already on row 0 never enters the loop and gets false; a full row also ends the
		// climb with false.
		for(int i=rowSau-1;i>=0;i--){
			
			List<BlockIndex> listIdx = FindBlockNoneWithIndex(i);
			if(listIdx.Count==0)
			{
				isWon=false;
				break;
			}
			for(int j=0;j<listIdx.Count;j++)
			{
				// The first reachable empty cell is taken, so the climb is greedy and never
				// backtracks.
				if(CheckPath(currentCol,listIdx[j].col,currentRow))
				{

						isWon=true;
						currentCol=listIdx[j].col;
						currentRow = listIdx[j].row;
					break;
				}else
				{
					isWon=false;
				}
			}
			if(!isWon)
			{
				break;
			}
		}
		return isWon;
	}
	public bool CheckMoving()
	{
		// Reports whether anything on the board is still settling. Blocks in kStateLoading are
		// ignored entirely.
		bool isMoving = false;
		for(int i=0;i<lsBlock.Count;i++)
		{
			// A block counts as moving when it is moving, rotating, waiting to fall (nextRow
			// differs from row) or being collected as a gift.
			if(lsBlock[i]!=null && lsBlock[i].state!=BlockState.kStateLoading)
			{

				if(lsBlock[i].isMoving || 
				lsBlock[i].isRotate || lsBlock[i].nextRow!=lsBlock[i].row || lsBlock[i].state==BlockState.kStateGiftDestroy)
				{ 
					// Outside timed water mode, black blocks never count as motion. A gift being
					// collected counts, so no column shifts it before it goes. The column-shift
					// and fill flags count as motion even when every block is still.
					if(playMode!=PlayMode.kPlayTimeWaterMode && lsBlock[i].type== BlockTypes.kBlockTypeDaDen)
					{
						continue;
					}
					isMoving=true;
					break;
						
				}
			}
		}
		if(isMovingColumn || isFillBlock)
		{
			isMoving=true;
		}
		return isMoving;
	}
}
