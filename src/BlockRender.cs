/*
 * Works on the BlockController of the parent transform: it sets the block's state, destroys it, or
 * replaces it with its prepared tempBlock when the block is one of the Khoa or Bang types. The
 * replacement takes over the old block's cell, pending row and flags. It then swaps into
 * GameManager.shareManager.lsBlock in the old block's place and is driven from kStateLoading to
 * kStateNormal. The other methods set integers on this object's Animator or record a plain Color
 * type in this component's own type field.
 */
using UnityEngine;

public class BlockRender : MonoBehaviour {

	public BlockTypes type;
	
	public void SetBlockStateNormal()
	{
		// Writes the parent's state field directly, bypassing ChangeState.
		transform.parent.GetComponent<BlockController>().state = BlockState.kStateNormal;
	}
	
	public void SetupZOrder() {
		// Gives this renderer a fixed sorting order of 4, reached through the transform.renderer
		// shortcut.
		transform.renderer.sortingOrder = 4;
	}
	
	public void Destroy() {
		
		// The parent must carry a BlockController; if it has none, the call below fails.
		BlockController block = (BlockController) transform.parent.GetComponent(typeof(BlockController));
		block.DestroyBlock();
	}
	
	public void DestroyBlockKhoa() {
		BlockController block = (BlockController) transform.parent.GetComponent(typeof(BlockController));
		BlockTypes type = block.type;
		
		System.String blockName = null;
		// Each Khoa type pairs with the Color type of the same suffix. A type that matches none of
		// them only logs, and the swap below still runs.
		if(type == BlockTypes.kBlockTypeKhoaCam) {
			blockName = "BlockCam";
			type = BlockTypes.kBlockTypeColorCam;
		} else if(type == BlockTypes.kBlockTypeKhoaXanhLa) {
			blockName = "BlockXanhLa";
			type = BlockTypes.kBlockTypeColorXanhLa;
		} else if(type == BlockTypes.kBlockTypeKhoaHong) {
			blockName = "BlockHong";
			type = BlockTypes.kBlockTypeColorHong;
		} else if(type == BlockTypes.kBlockTypeKhoaDo) {
			blockName = "BlockDo";
			type = BlockTypes.kBlockTypeColorDo;
		} else if(type == BlockTypes.kBlockTypeKhoaVang) {
			blockName = "BlockVang";
			type = BlockTypes.kBlockTypeColorVang;
		} else if(type == BlockTypes.kBlockTypeKhoaTim) {
			blockName = "BlockTim";
			type = BlockTypes.kBlockTypeColorTim;
		} else if(type == BlockTypes.kBlockTypeKhoaXDuong) {
			blockName = "BlockXDuong";
			type = BlockTypes.kBlockTypeColorXDuong;
		} else {
			Debug.Log("Failed load temp type of block renderer");
		}
		
		// The tempBlock inherits the cell, the pending nextRow and the update, ground and moving
		// flags, so it resumes from the old block's exact position and motion data.
		block.tempBlock.transform.localPosition = block.transform.localPosition;
		block.tempBlock.row = block.row;
		block.tempBlock.nextRow = block.nextRow;
		block.tempBlock.column = block.column;
		block.tempBlock.isUpdate = block.isUpdate;
		block.tempBlock.isGround = block.isGround;
		block.tempBlock.isMoving = block.isMoving;
		
		// Unity destroys the object at the end of the frame, so the reference stays readable for
		// the copies above and the swap below; the old block leaves the list as its replacement
		// joins it.
		Destroy(block.gameObject);
		GameManager.shareManager.lsBlock.Remove(block);
		
		// From here on, block names the replacement, not the destroyed original.
		block = block.tempBlock;
		block.gameObject.SetActive(true);
		
		GameManager.shareManager.lsBlock.Add(block);
		// Forcing kStateLoading first means ChangeState always starts from the same state,
		// whatever tempBlock held before it was activated.
		block.state = BlockState.kStateLoading;
		block.ChangeState(BlockState.kStateNormal);
	}
	
	public void SwitchStateBang() {
		Animator anim = GetComponent<Animator>();
		anim.SetInteger("State", 2);
	}
	
	public void DestroyBlockBang() {
		BlockController block = (BlockController) transform.parent.GetComponent(typeof(BlockController));
		BlockTypes type = block.type;
		
		// Frozen blocks get no colored replacement and are destroyed outright.
		if(type == BlockTypes.kBlockTypeFrozen) {
			block.DestroyBlock();
			return;
		}
		
		System.String blockName = null;
		// Uses the same Bang-to-Color pairing and the same copy, destroy and swap sequence as
		// DestroyBlockKhoa.
		if(type == BlockTypes.kBlockTypeBangCam) {
			blockName = "BlockCam";
			type = BlockTypes.kBlockTypeColorCam;
		} else if(type == BlockTypes.kBlockTypeBangXanhLa) {
			blockName = "BlockXanhLa";
			type = BlockTypes.kBlockTypeColorXanhLa;
		} else if(type == BlockTypes.kBlockTypeBangHong) {
			blockName = "BlockHong";
			type = BlockTypes.kBlockTypeColorHong;
		} else if(type == BlockTypes.kBlockTypeBangDo) {
			blockName = "BlockDo";
			type = BlockTypes.kBlockTypeColorDo;
		} else if(type == BlockTypes.kBlockTypeBangVang) {
			blockName = "BlockVang";
			type = BlockTypes.kBlockTypeColorVang;
		} else if(type == BlockTypes.kBlockTypeBangTim) {
			blockName = "BlockTim";
			type = BlockTypes.kBlockTypeColorTim;
		} else if(type == BlockTypes.kBlockTypeBangXDuong) {
			blockName = "BlockXDuong";
			type = BlockTypes.kBlockTypeColorXDuong;
		} else {
			Debug.Log("Failed load temp type of block renderer");
		}
		
		block.tempBlock.transform.localPosition = block.transform.localPosition;
		block.tempBlock.row = block.row;
		block.tempBlock.nextRow = block.nextRow;
		block.tempBlock.column = block.column;
		block.tempBlock.isUpdate = block.isUpdate;
		block.tempBlock.isGround = block.isGround;
		block.tempBlock.isMoving = block.isMoving;

		Destroy(block.gameObject);
		GameManager.shareManager.lsBlock.Remove(block);
		
		block = block.tempBlock;
		block.gameObject.SetActive(true);
		
		GameManager.shareManager.lsBlock.Add(block);
		block.state = BlockState.kStateLoading;
		block.ChangeState(BlockState.kStateNormal);
	}
	
	public void SetBlockCam() {
		// These setters change only this renderer's type, not the parent BlockController's type.
		type = BlockTypes.kBlockTypeColorCam;
	}
	
	public void SetBlockDo() {
		type = BlockTypes.kBlockTypeColorDo;
	}
	
	public void SetBlockHong() {
		type = BlockTypes.kBlockTypeColorHong;
	}

	public void SetBlockTim() {
		type = BlockTypes.kBlockTypeColorTim;
	}

	public void SetBlockVang() {
		type = BlockTypes.kBlockTypeColorVang;
	}

	public void SetBlockXDuong() {
		type = BlockTypes.kBlockTypeColorXDuong;
	}

	public void SetBlockXanhLa() {
		type = BlockTypes.kBlockTypeColorXanhLa;
	}
	
	public void ChangeToStatePhatSang2() {
		Animator anim = (Animator) GetComponent(typeof(Animator));
		anim.SetInteger("State", 22);
	}
}
