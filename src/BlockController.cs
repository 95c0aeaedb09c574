/*
 * Controls one grid block in a falling-block puzzle. It finds the block's row and column from its
 * local position, links its four neighbours by comparing edges with every block in the shared
 * list, and snaps it onto its row. It moves blocks down (or up in kPlayTimeWaterMode) toward a
 * target row after the blocks below them are destroyed. It runs state changes that drive the
 * Animator "State" integer and spread destruction or highlighting through same-type neighbours. It
 * also handles gift wins and the item-3 recolour. Most methods rely on Awake having cached the
 * MapCreator list, the firstBlock reference and the bottom limit before any other call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockController : MonoBehaviour
{
    /// <summary>
    /// Transform of the block's "Renderer" child; PickBlockColorByItem3 reads its BlockRender type
    /// and ActionWinGift changes its sorting order.
    /// </summary>
    public Transform rTransform;
    /// <summary>
    /// Companion object kept at this block's local position in FixedUpdate and UpdateBlock;
    /// ChangeState activates it when a Bang-range or Frozen block is destroyed normally.
    /// </summary>
    public BlockController tempBlock;
    public Animator animator;
    
    BoxCollider2D blockCollider2D;
    Camera cam;

    public bool isGround;
    public bool isMoving;
    public bool isRotate;
    public bool stopRotate;

    /// <summary>
    /// The same List instance as creator.lsBlock, not a copy, so removals made here are seen by
    /// every block and by MapCreator.
    /// </summary>
    List<BlockController> lsBlock;           // Danh sách tất cả block ở trên nền
    /// <summary>
    /// Filled by UpdateBlock with the blocks touching this one; ChangeState walks it to spread
    /// destruction or highlight states.
    /// </summary>
    public List<BlockController> lsNearblock;       // Danh sách các block nằm xung quanh

    public BlockController blockTop;
    public BlockController blockRight;
    public BlockController blockLeft;
    public BlockController blockBot;

    public float width;                    // Chieu rong cua block
    public float height;                   // Chieu cao cua block

    public BlockTypes type;
    public BlockState state;

    public LayerMask groundLayer;
    public LayerMask blockLayer;

    // Quan ly cac bien game
    GameManager gameManager;
    MapCreator creator;

    // Cac bien viec tinh toan toa do của block
    GameObject firstBlock;
    GameObject lastBlock;
    GameObject botEdge;

    /// <summary>
    /// Local y of the top of the "Border" object; falling blocks head toward minY plus half a block
    /// height.
    /// </summary>
    public float minY;
    public int row;
    public int column;
    /// <summary>
    /// Row the block should settle on; UpdateNextRow shifts it and FixedUpdate moves the block
    /// until it is close to that row's y.
    /// </summary>
    public int nextRow;

    int maxRowVisible;

    // Quan ly cac lop con trong block
    public List<GameObject> lsChild;

    GameObject pBlock;
    BoxCollider2D boxCollider;

    /// <summary>
    /// Distance tolerance for edge matching: neighbour tests allow minRange*2 (6 units) or
    /// minRange*4 (12 units), and settling allows minRange*3 (9 units).
    /// </summary>
    public float minRange = 3f;
    /// <summary>
    /// When set, FixedUpdate moves the block toward nextRow; it is cleared once the block settles
    /// or lands.
    /// </summary>
    public bool isUpdate;

    PlayMode playMode;

    void Awake()
    {		
		// Uses the legacy .camera shortcut on the object named "Camera"; Awake fails if no such
		// object exists.
		cam = GameObject.Find("Camera").camera;

        state = BlockState.kStateNormal;
        
        groundLayer = LayerMask.GetMask("Bot");

        gameManager = GameManager.shareManager;
        creator = FindObjectOfType<MapCreator>();

        // Keeps a reference to the creator's list rather than a copy, so every block shares one
        // registry.
        lsBlock = creator.lsBlock;
        
        firstBlock = creator.firstBlock.gameObject;
        lastBlock = creator.lastBlock.gameObject;
        
        // Takes the first object tagged "Border"; indexing [0] throws if none is tagged.
        botEdge = GameObject.FindGameObjectsWithTag("Border")[0];
        
		// Fixed 80x80 cell size, used by every position, edge and row formula below.
		width = 80;
		height = 80;

        isGround = false;
        isMoving = false;

        for (int i = 0; i < transform.childCount; i++)
        {
            // Appends to lsChild, so the list must already exist before Awake runs; it is filled
            // once and not refreshed if children change later.
            lsChild.Add(transform.GetChild(i).gameObject);
        }

        pBlock = GameObject.Find("pBlock");

        // Example: a border at local y -400 with a collider 20 high gives minY = -400 + 10 = -390.
        minY = botEdge.transform.localPosition.y + botEdge.GetComponent<BoxCollider2D>().size.y * 0.5f;

        // This reads gameManager.playMode, while the playMode field set at the end of Awake comes
        // from creator.playMode; the two are read separately throughout the class.
        if (gameManager.playMode == PlayMode.kPlayWaterMode)
        {
            blockCollider2D = (BoxCollider2D) gameObject.AddComponent(typeof(BoxCollider2D));
            blockCollider2D.center = Vector2.zero;
            blockCollider2D.size = new Vector2(width, height);
        }

        maxRowVisible = 9;
        playMode = creator.playMode;
    }

    /// <summary>
    /// Linear search of the children captured in Awake; returns the first child with a matching
    /// name, or null when none matches or the list is empty.
    /// </summary>
    public GameObject ObjectWithName(string name)
    {
        GameObject result = null;

        for (int i = 0; i < lsChild.Count; i++)
        {
            if (lsChild[i].name == name)
            {
                result = lsChild[i];

                break;
            }
        }

        return result;
    }

    // Use this for initialization
    void Start()
    {		
		
    }

    void FixedUpdate()
    {
        // While settings are open the block is frozen, unless an item is being used, so item-3
        // taps below are still processed.
        if (gameManager.isSetting && gameManager.gameState != GameState.kStateUsingItem)
        {
            return;
        }

        if (type == BlockTypes.kBlockTypeNone)
        {
            // A block with no type removes itself; it stays in lsBlock as a destroyed entry until
            // a null sweep in UpdateBlock drops it.
            Destroy(gameObject);

            return;
        }
        // kBlockTypeDaDen blocks never move or update outside kPlayTimeWaterMode.
        if (type == BlockTypes.kBlockTypeDaDen && playMode != PlayMode.kPlayTimeWaterMode)
        {
            isMoving = false;

            return;
        }
        
        if (state == BlockState.kStateLoading)
        {
            return;
        }

        if (isRotate)
        {
            // Spins at 30*20 = 600 degrees per second; with a 0.02 s fixed step that is 12 degrees
            // per step.
            transform.RotateAround(transform.position, Vector3.forward, 30 * 20 * Time.fixedDeltaTime);

            if (stopRotate)
            {
                // localEulerAngles.z is reported in the 0..360 range, so the lower bound always
                // holds and the spin stops within the first 30 degrees after passing 0.
                if (transform.localEulerAngles.z <= 30 && transform.localEulerAngles.z >= -30)
                {
                    isRotate = false;

                    // Relinks neighbours and snaps to the row before zeroing the angle, so the
                    // block ends upright on a grid row.
                    UpdateBlock();

                    transform.localEulerAngles = new Vector3(0, 0, 0);
                }
            }
        }

        if (isUpdate)
        {
            if (!isGround && !isRotate)
            {
                if (isMoving)
                {
                    Vector3 curPosition = transform.position;
                    float targetRowY;

                    // Rows count upward from firstBlock in kPlayTimeWaterMode and downward in the
                    // other modes, so the target row y is added or subtracted.
                    if (playMode == PlayMode.kPlayTimeWaterMode)
                    {
                        targetRowY = firstBlock.transform.localPosition.y + height * nextRow;
                    }
                    else
                    {
                        targetRowY = firstBlock.transform.localPosition.y - height * nextRow;
                    }

                    // The motion direction points at the bottom limit, not at targetRowY; the
                    // target row is used only to decide when to stop.
                    Vector3 targetPosition = new Vector3(transform.position.x, minY + height * 0.5f, transform.position.z);

                    // No movement is done in kPlayWaterMode, and none once the block is within 1
                    // unit of the bottom target.
                    if (gameManager.playMode != PlayMode.kPlayWaterMode && Vector3.Distance(curPosition, targetPosition) > 1)
                    {
                        // Example: firstBlock at y 0, nextRow 3, not time-water mode: targetRowY =
                        // -240, so the block settles once its local y is between -249 and -231.
                        if (Mathf.Abs(transform.localPosition.y - targetRowY) <= minRange * 3)
                        {
                            isMoving = false;
                            isUpdate = false;

                            // Settling calls UpdateBlock, which recomputes row and column and
                            // snaps the y exactly onto the row.
                            UpdateBlock();
                        }
                        else
                        {
                            Vector3 direction = targetPosition - transform.position;
                            direction.Normalize();

                            transform.Translate(direction.x, direction.y * Time.fixedDeltaTime, direction.z, Space.World);
                        }
                    }
                }
            }
            else
            {
                // A grounded or rotating block drops any pending move request.
                if (isMoving)
                {
                    isMoving = false;
                }
                if (isUpdate)
                {
                    isUpdate = false;
                }
            }
        }

        // A block becomes grounded only when it sits on the end row for its mode and has no move
        // pending; leaving that row clears the flag.
        if (playMode == PlayMode.kPlayTimeWaterMode)
        {
            if (row == 0)
            {
                if (!isGround && !isMoving && !isUpdate)
                {
                    isGround = true;
                }
            }
            else
            {
                if (isGround)
                {
                    isGround = false;
                }
            }
        }
        else
        {
            if (row == Constants.kMaxRowIndexOtherMode)
            {
                if (!isGround && !isMoving && !isUpdate)
                {
                    isGround = true;
                }
            }
            else
            {
                if (isGround)
                {
                    isGround = false;
                }
            }
        }

        // A gift that has landed wins; outside kPlayTimeWaterMode this also requires all rows of
        // the map to be visible.
        if (isGround && type == BlockTypes.kBlockTypeGift && !isMoving)
        {
            if (playMode == PlayMode.kPlayTimeWaterMode)
            {
                if (type == BlockTypes.kBlockTypeGift)
                {
                    WinGift();
                }
                
            }
            else
            {
                if (creator.visibleRow == creator.totalRow && type == BlockTypes.kBlockTypeGift)
                {
                    WinGift();
                }
            }
        }

        if (tempBlock != null)
            tempBlock.transform.localPosition = transform.localPosition;

        // Item-3 recolour: a press while this block shows the item-3 effect replaces it with a
        // block of the picked colour.
        if (gameManager.touchState == TouchState.kStateTouchUseItem3 && gameManager.gameState == GameState.kStateUsingItem && state == BlockState.kStateEffectByItem3)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                Debug.Log("TOUCH WHEN USE ITEM 3!");

                PickBlockColorByItem3();

                // Neu dang o che do tut
                if (gameManager.tutState != 0)
                {
                    gameManager.tutState++;

                    gameManager.SetupTutType(TutItemType.kTutTypeDoiMau);
                }
            }
        }
    }

    /// <summary>
    /// Checks whether a stopped kBlockTypeSauHai-style block has reached a winning cell. It
    /// refreshes links first, gathers the empty cells beside or above it, asks GameManager about
    /// each, and wins on the first hit or when on row 0.
    /// </summary>
    public void CheckWinSauHai()
    {
        UpdateBlock();

        // Hàm kiểm tra xem đã gặp viên qua chưa
        if (!isMoving)  // Nếu viên đã dừng lại
        {
            List<BlockIndex> lsCheck = new List<BlockIndex>();
            // While rows are still hidden, the empty cells above and to each side are candidates,
            // limited to columns 0..8.
            if (creator.totalRow != creator.visibleRow)
            {
                if (!blockTop)
                {
                    BlockIndex temp = new BlockIndex();
                    // The cell above is one row index lower, since rows grow downward here.
                    // Example: row 3, column 4 with nothing on top checks (2, 4).
                    temp.row = row - 1;
                    temp.col = column;

                    lsCheck.Add(temp);
                }
                // The left neighbour sits at column + 1 because UpdateRowAndColumn gives columns
                // that rise as x falls.
                if (!blockLeft && column != 8)
                {
                    BlockIndex temp = new BlockIndex();
                    temp.row = row;
                    temp.col = column + 1;

                    lsCheck.Add(temp);
                }
                if (!blockRight && column != 0)
                {
                    BlockIndex temp = new BlockIndex();
                    temp.row = row;
                    temp.col = column - 1;

                    lsCheck.Add(temp);
                }
            }
            else
            {
                // With all rows visible, side cells count only while no column is moving, and the
                // left cell only when every cell from column + 1 to 8 in this row is clear.
                if (!blockTop)
                {
                    BlockIndex temp = new BlockIndex();
                    temp.row = row - 1;
                    temp.col = column;

                    lsCheck.Add(temp);
                }
                if (!blockRight && !gameManager.CheckMoving())
                {
                    BlockIndex temp = new BlockIndex();
                    temp.row = row;
                    temp.col = column - 1;

                    lsCheck.Add(temp);
                }
                if (!blockLeft && column != 8 && !gameManager.CheckMoving())
                {
                    bool isEmptyBlock = true;
                    for (int i = column + 1; i <= 8; i++)
                    {
                        if (!gameManager.CheckClearBlock(row, i))
                        {
                            isEmptyBlock = false;
                            break;
                        }
                    }
                    if (isEmptyBlock)
                    {
                        BlockIndex temp = new BlockIndex();
                        temp.row = row;
                        temp.col = column + 1;

                        lsCheck.Add(temp);
                    }
                }
            }

            // No win is declared while a column is shifting, since cells are still changing.
            if (!gameManager.isMovingColumn)
            {
                for (int j = 0; j < lsCheck.Count; j++)
                {
                    bool isWin = gameManager.CheckWinBlockSau(lsCheck[j]);

                    if (isWin)
                    {
                        Debug.Log("WINNNNNNN");

                        WinGift();

                        return;
                    }
                }

                if (row == 0)
                {
                    WinGift();

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Maps local position to grid indices using bands one cell wide around firstBlock. Any move,
    /// pending update or spin returns early, keeping the old indices. A position outside all bands
    /// also keeps the previous value, and a position on a shared edge takes the later index.
    /// </summary>
    public void UpdateRowAndColumn()
    {
        if (isMoving || isUpdate || isRotate)
        {
            return;
        }

        Vector3 firstPos = firstBlock.transform.localPosition;
        Vector3 pos = transform.localPosition;

		float maxYBlock = firstPos.y + height * 0.5f;
		float minYBlock = firstPos.y - height * 0.5f;
		float maxXBlock = firstPos.x + width * 0.5f;
		float minXBlock = firstPos.x - width * 0.5f;

        if (playMode == PlayMode.kPlayTimeWaterMode)
        {
            // In kPlayTimeWaterMode rows rise by height per index, columns are numbered 8 down to
            // 0 as x falls, and the loop runs to totalRow for both.
            for (int i = 0; i < creator.totalRow; i++)
            {
                float max = maxYBlock + height * i;
                float min = minYBlock + height * i;
                float maxX = maxXBlock - width * i;
                float minX = minXBlock - width * i;

                if (pos.x >= minX && pos.x <= maxX)
                {
                    // Example: firstBlock x 0, pos.x -160: the band for i = 2 is [-200, -120],
                    // giving column 8 - 2 = 6.
                    column = (9 - 1) - i;
                }

                if (pos.y >= min && pos.y <= max)
                {
                    row = i;					
                }
            }

            nextRow = row;
        }
        else
        {
            // Other modes use 9 bands, with rows and columns both growing away from firstBlock
            // toward smaller y and x. Example: firstBlock y 0, pos.y -160 gives row 2.
            for (int i = 0; i < 9; i++)
            {
                float max = maxYBlock - height * i;
                float min = minYBlock - height * i;
                float maxX = maxXBlock - width * i;
                float minX = minXBlock - width * i;

                if (pos.x >= minX && pos.x <= maxX)
                {
                    column = i;
                }

                if (pos.y >= min && pos.y <= max)
                {
                    row = i;
                }
            }

            // Resetting nextRow to the found row means a pending move target is not carried across
            // a recompute.
            nextRow = row;
        }
    }

    /// <summary>
    /// Edge properties in local space assume every block is width by height (80x80) and centred on
    /// its transform.
    /// </summary>
    public float top
    {
        get
        {
            return transform.localPosition.y + height * 0.5f;
        }
    }

    public float bot
    {
        get
        {
            return transform.localPosition.y - height * 0.5f;
        }
    }

    public float right
    {
        get
        {
            return transform.localPosition.x + width * 0.5f;
        }
    }

    public float left
    {
        get
        {
            return transform.localPosition.x - width * 0.5f;
        }
    }

    /// <summary>
    /// Rebuilds this block's neighbour links from every live block in lsBlock, writes the reverse
    /// link on each neighbour, then recomputes row and column and snaps y onto the row. Blocks
    /// still loading are skipped.
    /// </summary>
    public void UpdateBlock()
    {
        if (state == BlockState.kStateLoading)
        {
            return;
        }

        lsNearblock.Clear();

		// Links are reset first, so a neighbour that moved away is not kept.
		blockTop = null;
		blockBot = null;
		blockLeft = null;
		blockRight = null;

        // This is the component running this method; it is written into the neighbour's reverse
        // link.
        BlockController block = (BlockController)GetComponent(typeof(BlockController));

        // A destroyed entry is removed and i steps back, so the entry that moves into slot i is
        // still checked.
        for (int i = 0; i < lsBlock.Count; i++)
        {
            BlockController controller = lsBlock[i];

            if (controller == null)
            {
                lsBlock.RemoveAt(i);
                i--;
                continue;
            }
            if (controller.state == BlockState.kStateLoading)
            {
                continue;
            }
            // In kPlayTimeWaterMode, rows above kMaxRowIndexWaterMode are left out of linking.
            if (playMode == PlayMode.kPlayTimeWaterMode && controller.row > Constants.kMaxRowIndexWaterMode)
            {
                continue;
            }

            
			// Below test: this bottom edge within 12 units of the other top edge and right edges
			// within 6. Example: this at y -80, other at y -160: -120 vs -120 gives 0, so the
			// other is blockBot.
			if (Mathf.Abs(bot - controller.top) <= minRange * 4 && Mathf.Abs(right - controller.right) <= minRange * 2)
            {
                lsNearblock.Add(controller);
                blockBot = controller;
                controller.blockTop = block;				
			}
			else if (Mathf.Abs(left - controller.right) <= minRange * 2 && Mathf.Abs(top - controller.top) <= minRange * 2)
            {
				blockLeft = controller;
                lsNearblock.Add(controller);
                controller.blockRight = block;
			}
			else if (Mathf.Abs(right - controller.left) <= minRange * 2 && Mathf.Abs(top - controller.top) <= minRange * 2)
            {
                lsNearblock.Add(controller);
				blockRight = controller;
                controller.blockLeft = block;
			}
			else if (Mathf.Abs(top - controller.bot) <= minRange * 2 && Mathf.Abs(right - controller.right) <= minRange * 2)
            {
                lsNearblock.Add(controller);
				blockTop = controller;				
                controller.blockBot = block;
            }
        }

        UpdateRowAndColumn();

        if (playMode == PlayMode.kPlayTimeWaterMode)
        {
            // Snaps y exactly onto the computed row, removing any drift left from the movement in
            // FixedUpdate.
            transform.localPosition = new Vector3(transform.localPosition.x, firstBlock.transform.localPosition.y + row * height, transform.localPosition.z);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, firstBlock.transform.localPosition.y - row * height, transform.localPosition.z);
        }

        if (tempBlock != null)
            tempBlock.transform.localPosition = transform.localPosition;
    }

    // Tính toán số lượng các cục không di chuyển tại mỗi cột
    // Di chuyển qua cột có số lượng block đọng lại nhiều nhất
    public void CheckMovingGift()
    {
        Debug.Log("MOVING GIFT!");

        // Refreshes lsColumnCount before choosing the target column.
        gameManager.UpdateListColumnCount();

        int minVal = gameManager.lsColumnCount[0];
        int maxVal = gameManager.lsColumnCount[0];
        int maxColumn = 0;
        int minColumn = 0;

        // minVal ends up as the smallest count and minColumn as its column; the
        // first such column wins on ties.
        for (int i = 0; i < gameManager.lsColumnCount.Count; i++)
        {
            if (gameManager.lsColumnCount[i] < minVal)
            {
                minVal = gameManager.lsColumnCount[i];
                minColumn = i;
            }
        }

        // Picks the largest count; on a tie the column closer to minColumn wins. maxColumn starts
        // at 0, so index 0 never replaces itself.
        for (int i = 0; i < gameManager.lsColumnCount.Count; i++)
        {
            if (gameManager.lsColumnCount[i] > maxVal)
            {
                maxVal = gameManager.lsColumnCount[i];
                maxColumn = i;
            }
            else if (gameManager.lsColumnCount[i] == maxVal)
            {
                if (Mathf.Abs(i - minColumn) < Mathf.Abs(maxColumn - minColumn))
                {
                    maxVal = gameManager.lsColumnCount[i];
                    maxColumn = i;
                }
            }
        }

        // Walks from the peak toward the lowest column and stops at the first place where counts
        // rise again; the column just before that rise becomes the target. Example: counts
        // [0,3,1,4,2]: min is column 0, max is column 3; at i = 1, 3 > 1, so the target becomes
        // column 2.
        if (maxColumn > minColumn)
        {
            int tempMax = maxColumn;

            for (int i = maxColumn - 1; i > minColumn; i--)
            {
                if (gameManager.lsColumnCount[i] > gameManager.lsColumnCount[tempMax])
                {
                    minColumn = tempMax;

                    break;
                }

                tempMax = i;
            }
        }
        else
        {
            int tempMin = maxColumn;

            for (int i = maxColumn + 1; i < minColumn; i++)
            {
                if (gameManager.lsColumnCount[i] > gameManager.lsColumnCount[tempMin])
                {
                    minColumn = tempMin;

                    break;
                }

                tempMin = i;
            }
        }

        // Only moves when the target differs from this block's own column; GameManager.FillBlock
        // runs as a coroutine on this block.
        if (column != minColumn)
        {
            // Di chuyển 
            StartCoroutine(gameManager.FillBlock(column, minColumn));
        }
    }

    /// <summary>
    /// Like UpdateBlock's scan, but it checks only left, right and top, sets no reverse links, and
    /// does not clear lsNearblock or the old links first.
    /// </summary>
    void FindOtherNeighborBlock()
    {
        for (int i = 0; i < lsBlock.Count; i++)
        {
            BlockController controller = lsBlock[i];

            if (controller == null)
            {
                lsBlock.RemoveAt(i);
                i--;
                continue;
            }
            if (controller.state == BlockState.kStateLoading)
            {
                continue;
            }

            if (Mathf.Abs(left - controller.right) <= minRange * 2 && Mathf.Abs(top - controller.top) <= minRange * 2)
            {
                blockLeft = controller;
                lsNearblock.Add(controller);
            }
            else if (Mathf.Abs(right - controller.left) <= minRange * 2 && Mathf.Abs(top - controller.top) <= minRange * 2)
            {
                lsNearblock.Add(controller);
                blockRight = controller;
            }
            else if (Mathf.Abs(top - controller.bot) <= minRange * 2 && Mathf.Abs(right - controller.right) <= minRange * 2)
            {
                lsNearblock.Add(controller);
                blockTop = controller;
            }
        }
    }

    /// <summary>
    /// Applies a new state and its Animator value. The state is stored before any spreading, so a
    /// neighbour that calls back into this block hits the same-state guard or fails its state
    /// filter, which ends the recursion.
    /// </summary>
    public void ChangeState(BlockState newState)
    {
        if (state == newState)
        {
            return;
        }

        state = newState;

        // Phá hủy block ngoaif item
        if (newState == BlockState.kStateDestroyNormal)
        {
            // Colour, kBlockTypeDaXam and kBlockTypeSauHai blocks are marked moving while they are
            // destroyed.
            if ((type >= BlockTypes.kBlockTypeColorCam && type <= BlockTypes.kBlockTypeColorXDuong) || type == BlockTypes.kBlockTypeDaXam || type == BlockTypes.kBlockTypeSauHai)
            {
                isMoving = true;
            }

            int tempState = animator.GetInteger("State");

            // If the Animator already shows State 1 or 3 and the block is not DaXam, it goes to
            // State 2; otherwise it goes to State 1.
            if ((tempState == 1 || tempState == 3) && type != BlockTypes.kBlockTypeDaXam)
            {
                animator.SetInteger("State", 2);
            }
            else
            {
                animator.SetInteger("State", 1);

                if ((type >= BlockTypes.kBlockTypeBangCam && type <= BlockTypes.kBlockTypeBangXDuong) || type == BlockTypes.kBlockTypeFrozen)
                {
                    if (tempBlock != null)
                        tempBlock.gameObject.SetActive(true);
                }
            }

            // Destruction spreads depth-first through lsNearblock, except from SauHai blocks:
            // same-type neighbours in Normal, Lighting, PhatSang or EffectByItem3 are destroyed
            // and counted.
            if (type != BlockTypes.kBlockTypeSauHai)
            {
                for (int i = 0; i < this.lsNearblock.Count; i++)
                {
                    BlockController controller = this.lsNearblock[i];

                    if (controller != null)
                    {
                        if (playMode == PlayMode.kPlayTimeWaterMode && controller.row > Constants.kMaxRowIndexWaterMode)
                        {
                            continue;
                        }

                        if (controller.type == type)
                        {
                            if (controller.state == BlockState.kStateNormal || controller.state == BlockState.kStateLighting || controller.state == BlockState.kStatePhatSang || controller.state == BlockState.kStateEffectByItem3)
                            {
                                if (controller.type >= BlockTypes.kBlockTypeKhoaCam && controller.type <= BlockTypes.kBlockTypeKhoaXDuong)
                                {
                                    // A same-type Khoa, Bang, DaXam or Frozen neighbour ends the
                                    // scan of the remaining neighbours.
                                    break;
                                }
                                if (controller.type >= BlockTypes.kBlockTypeBangCam && controller.type <= BlockTypes.kBlockTypeBangXDuong)
                                {
                                    break;
                                }
                                if (controller.type == BlockTypes.kBlockTypeDaXam || controller.type == BlockTypes.kBlockTypeFrozen)
                                {
                                    break;
                                }
                                if (controller.gameObject != null)
                                {
                                    GameManager.shareManager.IncreaseNumberDestroy();

                                    controller.ChangeState(newState);
                                    controller = null;
                                }
                            }
                        }
                        else
                        {
                            // A neighbour of another type is destroyed only when it is an obstacle
                            // type and this block is a plain colour; these are not added to the
                            // destroy count.
                            if (controller.type == BlockTypes.kBlockTypeDaXam || controller.type == BlockTypes.kBlockTypeFrozen || (controller.type >= BlockTypes.kBlockTypeKhoaCam && controller.type <= BlockTypes.kBlockTypeKhoaXDuong) || (controller.type >= BlockTypes.kBlockTypeBangCam && controller.type <= BlockTypes.kBlockTypeBangXDuong))
                            {
                                if (type >= BlockTypes.kBlockTypeColorCam && type <= BlockTypes.kBlockTypeColorXDuong && controller.gameObject != null)
                                {
                                    controller.ChangeState(newState);
                                    controller = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Remove(null) shifts the list; i steps back, so the entry after it is
                        // still visited.
                        lsNearblock.Remove(controller);
                        i--;
                    }
                }
            }
        }
        else if (newState == BlockState.kStateFrozenColorDestroy)
        {
            isMoving = true;
            // The stored state becomes kStateDestroyNormal rather than the requested value, with
            // Animator State 4.
            state = BlockState.kStateDestroyNormal;
            animator.SetInteger("State", 4);
        }
        else if (newState == BlockState.kStateLoading)
        {
            if ((type >= BlockTypes.kBlockTypeColorCam && type <= BlockTypes.kBlockTypeColorXDuong) || (type >= BlockTypes.kBlockTypeKhoaCam && type <= BlockTypes.kBlockTypeKhoaXDuong) || (type >= BlockTypes.kBlockTypeBangCam && type <= BlockTypes.kBlockTypeBangXDuong) || type == BlockTypes.kBlockTypeDaXam)
            {
                animator.SetInteger("State", -2);
            }
        }
        else if (newState == BlockState.kStateNormal)
        {
            if (type >= BlockTypes.kBlockTypeBangCam && type <= BlockTypes.kBlockTypeBangXDuong)
            {

                animator.SetInteger("State", 0);
            }
            else
            {
                animator.SetInteger("State", 0);
            }
        }
        else if (newState == BlockState.kStatePhatSang)
        {
            animator.SetInteger("State", 2);

            // Highlighting spreads to same-type Normal neighbours only when the game is not in
            // kStatePlaying.
            if (gameManager.gameState != GameState.kStatePlaying)
            {
                for (int i = 0; i < lsNearblock.Count; i++)
                {
                    BlockController controller = lsNearblock[i];

                    if (controller != null)
                    {
                        if (controller.type == type)
                        {
                            if (controller.state == BlockState.kStateNormal)
                            {
                                if (controller.gameObject != null)
                                {
                                    controller.ChangeState(newState);
                                }
                            }
                        }
                    }
                    else
                    {
                        lsNearblock.Remove(controller);
                    }
                }
            }
        }
        else if (newState == BlockState.kStateLighting)
        {
            // Lighting promotes same-type neighbours that are already PhatSang, so it follows a
            // highlighted group.
            for (int i = 0; i < lsNearblock.Count; i++)
            {
                BlockController controller = lsNearblock[i];

                if (controller != null)
                {
                    if (controller.type == type)
                    {
                        if (controller.state == BlockState.kStatePhatSang)
                        {
                            if (controller.gameObject != null)
                            {
                                controller.ChangeState(newState);
                            }
                        }
                    }
                }
                else
                {
                    lsNearblock.Remove(controller);
                }
            }
        }
        else if (newState == BlockState.kStateEffectByItem3)
        {
            animator.SetInteger("State", 3);
        }
        else if (newState == BlockState.kStateDestroyByItem1 || newState == BlockState.kStateDestroyByItem2 || newState == BlockState.kStateDestroyByItem4 || newState == BlockState.kStateDestroyByItem5)
        {
            if (gameObject == null)
            {
                return;
            }

            // The state has already been set to the item state, so this nested call is not stopped
            // by the same-state guard and runs the normal destroy path, including tempBlock
            // activation.
            if ((type >= BlockTypes.kBlockTypeBangCam && type <= BlockTypes.kBlockTypeBangXDuong) || type == BlockTypes.kBlockTypeFrozen)
            {
                ChangeState(BlockState.kStateDestroyNormal);
            }
            else
            {
                animator.SetInteger("State", 1);

                GameManager.shareManager.IncreaseNumberDestroy();
            }
        }
        else if (newState == BlockState.kStateGiftNormal)
        {
            animator.SetInteger("State", 0);
        }
        else if (newState == BlockState.kStateGiftTucGian)
        {
            animator.SetInteger("State", -2);
        }
        else if (newState == BlockState.kStateGiftDestroy)
        {
            // Blocks above are told to fall before the gift animation starts.
            UpdateNextRow();
            animator.SetInteger("State", 0);

            StartCoroutine(ActionWinGift());
        }
    }

    /// <summary>
    /// Neighbours above get their fall scheduled before removal. Unity defers Destroy to the end of
    /// the frame, so the component can still be removed from lsBlock afterwards.
    /// </summary>
    public void DestroyBlock()
    {
        BlockController block = (BlockController)GetComponent(typeof(BlockController));

        UpdateNextRow();

        Destroy(gameObject);

        lsBlock.Remove(block);
    }

    /// <summary>
    /// Takes the blocks GameManager lists above this one and shifts each target row by one toward
    /// the bottom. It sets isMoving and isUpdate so FixedUpdate moves them. Example: outside
    /// time-water mode, nextRow 2 becomes 3, a target y of firstBlock.y - 240.
    /// </summary>
    public void UpdateNextRow()
    {
        BlockController block = (BlockController)GetComponent(typeof(BlockController));

        List<BlockController> lsTop = gameManager.FindListBlockTop(block);

        if (playMode == PlayMode.kPlayTimeWaterMode)
        {
            for (int i = 0; i < lsTop.Count; i++)
            {
                BlockController blockAbove = lsTop[i];

                blockAbove.nextRow--;
                blockAbove.isMoving = true;
                blockAbove.isUpdate = true;

                // In kPlayTimeWaterMode the target is clamped at row 0, the bottom row in that
                // mode.
                if (blockAbove.nextRow <= 0)
                {
                    blockAbove.nextRow = 0;
                }
            }
        }
        else
        {
            for (int i = 0; i < lsTop.Count; i++)
            {
                BlockController blockAbove = lsTop[i];

                blockAbove.nextRow++;
                blockAbove.isMoving = true;
                blockAbove.isUpdate = true;
            }
        }
    }

    // Tạo ra block có màu mà người dùng đã chọn khi dùng item 3!
    void PickBlockColorByItem3()
    {
        // The chosen colour is read from the BlockRender on this block's Renderer child; each
        // colour type maps to a prefab name under Resources "Prefabs/Block/".
        BlockRender blockRender = (BlockRender)rTransform.GetComponent(typeof(BlockRender));
        BlockTypes pickedType = blockRender.type;
        string strBlock = null;

        if (pickedType == BlockTypes.kBlockTypeColorCam)
        {
            strBlock = "BlockCam";
        }
        else if (pickedType == BlockTypes.kBlockTypeColorXanhLa)
        {
            strBlock = "BlockXanhLa";
        }
        else if (pickedType == BlockTypes.kBlockTypeColorHong)
        {
            strBlock = "BlockHong";
        }
        else if (pickedType == BlockTypes.kBlockTypeColorDo)
        {
            strBlock = "BlockDo";
        }
        else if (pickedType == BlockTypes.kBlockTypeColorVang)
        {
            strBlock = "BlockVang";
        }
        else if (pickedType == BlockTypes.kBlockTypeColorTim)
        {
            strBlock = "BlockTim";
        }
        else if (pickedType == BlockTypes.kBlockTypeColorXDuong)
        {
            strBlock = "BlockXDuong";
        }
        else
        {
            Debug.Log("Failed load temp type of block renderer");
        }

        Debug.Log(strBlock);

        string blockPrefabPath = "Prefabs/Block/" + strBlock;
        GameObject newBlock = (GameObject)Instantiate(Resources.Load(blockPrefabPath), transform.position, Quaternion.identity);

        // The new block takes this block's parent, local position and unit scale, so it sits in
        // the same cell.
        newBlock.transform.parent = transform.parent;
        newBlock.transform.localPosition = transform.localPosition;
        newBlock.transform.localScale = new Vector3(1, 1, 1);

        BlockController controller = (BlockController)newBlock.transform.GetComponent(typeof(BlockController));

        // Grid indices and movement flags are copied so the replacement continues exactly where
        // this block was.
        controller.type = pickedType;
        controller.row = row;
        controller.column = column;
        controller.nextRow = row;
        controller.isGround = isGround;
        controller.isUpdate = isUpdate;
        controller.isMoving = isMoving;
		controller.animator = (Animator) newBlock.transform.FindChild ("Renderer").GetComponent (typeof(Animator));
        controller.rTransform = newBlock.transform.FindChild("Renderer");

        // The new block is registered; the destroyed one stays in lsBlock until a null sweep in
        // UpdateBlock or FindOtherNeighborBlock removes it.
        lsBlock.Add(controller);

        // Destroy block current
        Destroy(gameObject);

        // Ends item use: touch and game state go back to normal and the background effect is
        // hidden.
        gameManager.touchState = TouchState.kStateTouchNormal;
        gameManager.gameState = GameState.kStatePlaying;
        gameManager.bgFX.SetActive(false);

        controller.ChangeState(BlockState.kStateNormal);
    }

    /// <summary>
    /// Sets the state back to normal after a 0.5 s delay, through BackAfterBeIce.
    /// </summary>
    void AfterChangeNormal()
    {
        StartCoroutine(BackAfterBeIce());
    }

    IEnumerator BackAfterBeIce()
    {
        yield return new WaitForSeconds(0.5f);

        state = BlockState.kStateNormal;
    }

    /// <summary>
    /// Nothing happens while the game is losing. Gifts run the animated ChangeState path, which
    /// later calls gameManager.WinGift; other blocks are destroyed and report the win immediately.
    /// </summary>
    void WinGift()
    {
        if (gameManager.gameState == GameState.kStateLosing)
        {
            return;
        }

        if (type == BlockTypes.kBlockTypeGift)
        {
            ChangeState(BlockState.kStateGiftDestroy);
        }
		else
		{
			ChangeState(BlockState.kStateDestroyNormal);
			gameManager.WinGift();
		}
    }

    /// <summary>
    /// Relinks every non-null neighbour, for example after this block moved or is about to
    /// disappear.
    /// </summary>
    public void UpdateNearBlock()
    {
        for (int i = 0; i < lsNearblock.Count; i++)
        {
            if (lsNearblock[i] != null)
            {
                lsNearblock[i].UpdateBlock();
            }
        }
    }

    /// <summary>
    /// Tweens in local space with iTween over the given seconds.
    /// </summary>
    public void MoveTo(float time, Vector3 targetPos)
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", targetPos, "islocal", true, "easeType", "easeInOutCirc", "time", time));
    }

    public void MoveTo(float time, Vector3[] paths)
    {
        StartCoroutine(DelayWithTime(time, paths));
    }

    /// <summary>
    /// Each leg starts when the previous one is 95% done, so legs overlap slightly. After the last
    /// leg it waits 10% more, then sets stopRotate so FixedUpdate can end the spin. Example: 3 legs
    /// of 0.2 s take 3 * 0.19 + 0.02 = 0.59 s.
    /// </summary>
    IEnumerator DelayWithTime(float time, Vector3[] paths)
    {
        for (int i = 0; i < paths.Length; i++)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", paths[i], "islocal", true, "easeType", "linear", "time", time));

            yield return new WaitForSeconds(time * 0.95f);
        }

        yield return new WaitForSeconds(time * 0.1f);

        stopRotate = true;
    }

    IEnumerator ActionWinGift()
    {
        // The sorting order is raised so the enlarged gift draws above nearby blocks.
        rTransform.renderer.sortingOrder = 4;
        ScaleTo();

        // Each wait matches its tween: 0.5 s scale, then 0.7 s move to the score label.
        yield return new WaitForSeconds(0.5f);

        RunToScore();

        yield return new WaitForSeconds(0.7f);

        // Destroy is deferred to the end of the frame, so GetComponent on the next line still
        // finds this component for removal from lsBlock.
        Destroy(gameObject);
        gameManager.WinGift();

        lsBlock.Remove(gameObject.GetComponent<BlockController>());
    }

    public void RunToScore()
    {
        // Finds the label by name each call; the tween targets its local position in this block's
        // local space.
        GameObject lblScore = GameObject.Find("lblScore");

        iTween.MoveTo(gameObject, iTween.Hash("position", lblScore.transform.localPosition, "isLocal", true, "easeType", "linear", "time", 0.7f));
    }

    public void ScaleTo()
    {
        // Scales to 3x on x and y over 0.5 s, the same length as the first wait in ActionWinGift.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(3f, 3f, 1f), "time", 0.5f));
    }
}
