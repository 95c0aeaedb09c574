/*
 * Runs a shop screen where the player picks an item group and one of three pack sizes, confirms,
 * and pays from a star balance kept in PlayerPrefs under "STARPURCHASE". The item-selection
 * methods fill the three pack slots with a sprite and with cost and size labels from lsIAP, then
 * set iItem; the pack methods set iPack. PressedBuy turns iItem and iPack into itemID and starReq
 * and opens the confirm dialog, and PressedYESInConfirm passes itemID to BuyItemGGP, which deducts
 * stars and grants the items. isShoping is shared state that is set while the confirm dialog is
 * up; the "isPlaying" pref decides whether closing loads MapScene or asks GameManager to hide the
 * shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopController : MonoBehaviour {
	/// <summary>
	/// 0 means no pack is chosen, and PressedBuy returns early until a PressedPack method sets 1 to
	/// 3.
	/// </summary>
	public int iPack = 0;
	/// <summary>
	/// Item group 1 to 6 set by the PressedItem methods; its lsIAP block starts at 3 * (iItem - 1).
	/// </summary>
	public int iItem = 0;
	/// <summary>
	/// Computed by PressedBuy as 52 + 3 * (iItem - 1) + iPack, giving 53 to 70, and read later by
	/// PressedYESInConfirm.
	/// </summary>
	public int itemID = 0;
	/// <summary>
	/// Set by ShowDialogConfirm and cleared by the YES, NO, OK and X handlers; the item methods and
	/// PressedBuy return early while it is true.
	/// </summary>
	private bool isShoping = false;
	public UISprite imgPack1;
	public UISprite imgPack2;
	public UISprite imgPack3;
	
	public UILabel lblCoinPack1;
	public UILabel lblCoinPack2;
	public UILabel lblCoinPack3;
	public UILabel lblPack1;
	public UILabel lblPack2;
	public UILabel lblPack3;
	public DBManager dbManager;
	/// <summary>
	/// Read as six blocks of three entries (packs 1 to 3), one block per item group, so it needs at
	/// least 18 entries or the item methods throw.
	/// </summary>
	public List<IAPCost> lsIAP;
	
	public GameObject item6;
	public GameObject panelDialog;
	public GameObject confirmTable;
	public GameObject messTable;
	public AudioSource audioButton;
	public AudioListener listener;
	public AudioSource bgAudio;
	public UIScrollBar scrBar;
	public GameObject imgNext;
	public GameObject imgBack;

	/// <summary>
	/// Star cost of the chosen pack, copied from lsIAP by PressedBuy and compared against starTot
	/// in BuyItemGGP.
	/// </summary>
	public int starReq = 0;
	public UILabel lblStarTot;
	/// <summary>
	/// In-memory copy of the "STARPURCHASE" pref; BuyItemGGP writes it back after each successful
	/// purchase.
	/// </summary>
	int starTot=0;
	private void Start () {
		// Outside play the Bom group is shown by default; during play the listener and background
		// audio are turned off.
		if (PlayerPrefs.GetInt("isPlaying")==0)
		{
			item6.SetActive(false);

			PressedItemBom();	
		}
		else
		{
			listener.enabled=false;
			bgAudio.enabled = false;
		}

		// Loaded here, after Awake, so the label and any later purchase use the stored balance.
		starTot =  PlayerPrefs.GetInt("STARPURCHASE");

		UpdateLabelStar();
	}

	void UpdateLabelStar()
	{
		lblStarTot.text = string.Empty + starTot;
	}

	/// <summary>
	/// Maps the "SHOPBUY" pref to an item group; for example 3 shows the but3 group from indices 9
	/// to 11. Any other value is only logged and the display stays as it was.
	/// </summary>
	public void RefreshShop() {
		int numBuy = PlayerPrefs.GetInt("SHOPBUY");
		if (numBuy == 1) {
			PressedItemBua();
		} else if (numBuy == 2) {
			PressedItemXeng();
		} else if (numBuy == 3) {
			PressedItemDoiMau();
		} else if (numBuy == 4) {
			PressedItemBom();
		} else if (numBuy == 5) {
			PressedItemDuc();
		} else if (numBuy == 1000) {
			PressedItemMove();
		} else {
			Debug.Log("Sai id shop buy, " + numBuy);
		}
	}

	// Ham khoi tao cac gi tri 
	private void Awake()
	{
		if (PlayerPrefs.GetInt("isPlaying")==0)
		{
			item6.SetActive(false);
		}
		else
		{
			listener.enabled=false;
			bgAudio.enabled = false;
		}

		// Runs before Start, so lsIAP is filled before Start calls PressedItemBom.
		dbManager = DBManager.shareManager;
		lsIAP = dbManager.lsIAP;
	}
	
	// Chon goi package 1
	public void PressedPack1()
	{
		if (audioButton != null) {
			audioButton.Play ();
		}
		// There is no isShoping check here, so only iPack changes.
		iPack = 1;
	}
	
	// Chon packge 2
	public void PressedPack2()
	{
		if (audioButton != null) {
			audioButton.Play ();
		}
		iPack = 2;
	}
	
	// Chon package 3
	public void PressedPack3()
	{
		if (audioButton != null) {
			audioButton.Play ();
		}
		iPack = 3;
	}
			
	// Chon item bua
	public void PressedItemBua()
	{
		if (isShoping)
			return;
		if (audioButton != null) {
			audioButton.Play ();
		}
		imgPack1.spriteName = "bua3";
		imgPack2.spriteName = "bua3";
		imgPack3.spriteName = "bua3";
		
		// Indices 3 to 5 are packs 1 to 3 of this group; the price shows the plain Cost and the
		// amount shows Size prefixed with "+".
		lblCoinPack1.text = "" + lsIAP[3].Cost;
		lblCoinPack2.text = "" + lsIAP[4].Cost;
		lblCoinPack3.text = "" + lsIAP[5].Cost;
		
		lblPack1.text = "+"+lsIAP[3].Size;
		lblPack2.text = "+"+lsIAP[4].Size;
		lblPack3.text = "+"+lsIAP[5].Size;
		
		// The same index rule holds for every group: iItem 2 reads indices 3 to 5, so PressedBuy
		// picks the matching cost.
		iItem = 2;
	}
	
	// Chon item xeng
	public void PressedItemXeng()
	{
		if (isShoping)
			return;
		if (audioButton != null) {
			audioButton.Play ();
		}
		imgPack1.spriteName = "xeng3";
		imgPack2.spriteName = "xeng3";
		imgPack3.spriteName = "xeng3";
		
		lblCoinPack1.text = "" + lsIAP[6].Cost;
		lblCoinPack2.text = "" + lsIAP[7].Cost;
		lblCoinPack3.text = "" + lsIAP[8].Cost;
		
		lblPack1.text = "+"+lsIAP[6].Size;
		lblPack2.text = "+"+lsIAP[7].Size;
		lblPack3.text = "+"+lsIAP[8].Size;
		
		iItem = 3;
	}
	
	// Chon item buot doi mau
	public void PressedItemDoiMau()
	{
		if (isShoping)
			return;
		if (audioButton != null) {
			audioButton.Play ();
		}
		imgPack1.spriteName = "but3";
		imgPack2.spriteName = "but3";
		imgPack3.spriteName = "but3";
		
		lblCoinPack1.text = "" + lsIAP[9].Cost;
		lblCoinPack2.text = "" + lsIAP[10].Cost;
		lblCoinPack3.text = "" + lsIAP[11].Cost;
		
		lblPack1.text = "+"+lsIAP[9].Size;
		lblPack2.text = "+"+lsIAP[10].Size;
		lblPack3.text = "+"+lsIAP[11].Size;
		
		iItem = 4;
	}
	
	// Chon item bom
	public void PressedItemBom()
	{
		if (isShoping)
			return;
		if (audioButton != null) {
			audioButton.Play ();
		}
		imgPack1.spriteName = "bom3";
		imgPack2.spriteName = "bom3";
		imgPack3.spriteName = "bom3";
		
		lblCoinPack1.text = "" + lsIAP[12].Cost;
		lblCoinPack2.text = "" + lsIAP[13].Cost;
		lblCoinPack3.text = "" + lsIAP[14].Cost;
		
		lblPack1.text = "+"+lsIAP[12].Size;
		lblPack2.text = "+"+lsIAP[13].Size;
		lblPack3.text = "+"+lsIAP[14].Size;
		
		iItem = 5;
	}
	
	// Chon item ducj
	public void PressedItemDuc()
	{
		if (isShoping)
			return;
		if (audioButton != null) {
			audioButton.Play ();
		}
		imgPack1.spriteName = "duc3";
		imgPack2.spriteName = "duc3";
		imgPack3.spriteName = "duc3";
		
		lblCoinPack1.text = "" + lsIAP[15].Cost;
		lblCoinPack2.text = "" + lsIAP[16].Cost;
		lblCoinPack3.text = "" + lsIAP[17].Cost;
		
		lblPack1.text = "+"+lsIAP[15].Size;
		lblPack2.text = "+"+lsIAP[16].Size;
		lblPack3.text = "+"+lsIAP[17].Size;
		
		iItem = 6;
	}
	
	/// <summary>
	/// Reached from RefreshShop when "SHOPBUY" is 1000; it uses the first block, indices 0 to 2, so
	/// iItem is 1.
	/// </summary>
	public void PressedItemMove()
	{
		if (isShoping)
			return;
		if (audioButton != null) {
			audioButton.Play ();
		}
		imgPack1.spriteName = "more3";
		imgPack2.spriteName = "more3";
		imgPack3.spriteName = "more3";
		
		lblCoinPack1.text = "" + lsIAP[0].Cost;
		lblCoinPack2.text = "" + lsIAP[1].Cost;
		lblCoinPack3.text = "" + lsIAP[2].Cost;
		
		lblPack1.text = "+"+lsIAP[0].Size;
		lblPack2.text = "+"+lsIAP[1].Size;
		lblPack3.text = "+"+lsIAP[2].Size;
		
		iItem = 1;

	}
			
	// Mua hang
	// Xac nhan mua hangm chon mua
	public void PressedBuy()
	{
		// Nothing happens until a pack is chosen and while a dialog is open.
		if (isShoping || iPack == 0)
			return;
		if (audioButton != null) {
			audioButton.Play ();
		}
		// For example, iItem 4 with iPack 2 gives itemID 63 and starReq lsIAP[10].Cost, the same
		// entry whose price PressedItemDoiMau showed in slot two.
		switch (iItem) {
		// Moi lan di chuyen
		case 1:
			if (iPack == 1) {
				itemID = 53;
				starReq = lsIAP[0].Cost;
			} else if (iPack == 2) {
				itemID = 54;
				starReq = lsIAP[1].Cost;
			} else if (iPack == 3) {
				itemID = 55;
				starReq = lsIAP[2].Cost;
			} else {
				Debug.Log (" -------- SAI iPack ---------");
			}
			break;
		// Bua
		case 2:
			if (iPack == 1) {
				itemID = 56;
				starReq = lsIAP[3].Cost;
			} else if (iPack == 2) {
				itemID = 57;
				starReq = lsIAP[4].Cost;
			} else if (iPack == 3) {
				itemID = 58;
				starReq = lsIAP[5].Cost;
			} else {
				Debug.Log (" -------- SAI iPack ---------");
			}
			break;
		// Xeng
		case 3:
			if (iPack == 1) {
				itemID = 59;
				starReq = lsIAP[6].Cost;
			} else if (iPack == 2) {
				itemID = 60;
				starReq = lsIAP[7].Cost;
			} else if (iPack == 3) {
				itemID = 61;
				starReq = lsIAP[8].Cost;
			} else {
				Debug.Log (" -------- SAI iPack ---------");
			}
			break;
		// But
		case 4:
			if (iPack == 1) {
				itemID = 62;
				starReq = lsIAP[9].Cost;
			} else if (iPack == 2) {
				itemID = 63;
				starReq = lsIAP[10].Cost;
			} else if (iPack == 3) {
				itemID = 64;
				starReq = lsIAP[11].Cost;
			} else {
				Debug.Log (" -------- SAI iPack ---------");
			}
			break;
		// Bom
		case 5:
			if (iPack == 1) {
				itemID = 65;
				starReq = lsIAP[12].Cost;
			} else if (iPack == 2) {
				itemID = 66;
				starReq = lsIAP[13].Cost;
			} else if (iPack == 3) {
				itemID = 67;
				starReq = lsIAP[14].Cost;
			} else {
				Debug.Log (" -------- SAI iPack ---------");
			}
			break;
		// Duc
		case 6:
			if (iPack == 1) {
				itemID = 68;
				starReq = lsIAP[15].Cost;
			} else if (iPack == 2) {
				itemID = 69;
				starReq = lsIAP[16].Cost;
			} else if (iPack == 3) {
				itemID = 70;
				starReq = lsIAP[17].Cost;
			} else {
				Debug.Log (" -------- SAI iPack ---------");
			}
			break;
		default:
			Debug.Log (" ----------- SAI ITEM ID --------------");
			break;
			
		}
		
		ShowDialogConfirm ();
	}
	
	// Hien dialog xac nhan truoc khi mua
	private void ShowDialogConfirm()
	{
		// The tables are shown and hidden by scale: 640 shows confirmTable and 0 hides messTable.
		isShoping = true;
		panelDialog.SetActive (true);
		confirmTable.transform.localScale = new Vector3 (640, 640, 1);
		messTable.transform.localScale = new Vector3 (0, 0, 1);
	}
	
	public void PressedYESInConfirm()
	{
		if (audioButton != null) {
			audioButton.Play ();
		}
		// Both tables are hidden before buying because BuyItemGGP reopens the panel with the
		// result through ShowMessGGP.
		isShoping = false;
		panelDialog.SetActive (false);
		confirmTable.transform.localScale = new Vector3 (0, 0, 1);
		messTable.transform.localScale = new Vector3 (0, 0, 1);

		BuyItemGGP(itemID);
	}
	
	// Huy yeu cau mua hang
	public void PressedNOInConfirm()
	{
		if (audioButton != null) {
			audioButton.Play ();
		}
		// Only the panel is hidden; the next ShowDialogConfirm sets both table scales again.
		isShoping = false;
		panelDialog.SetActive (false);
	}
	
	// Hien dialog thong bao mua hang thanh cong hay khong
	public void ShowMess (bool isSuccess)
	{
		panelDialog.SetActive(true);
		// An x scale of 0 hides confirmTable while messTable is shown at 640.
		confirmTable.transform.localScale = new Vector3(0, 1, 1);
		messTable.transform.localScale = new Vector3(640, 640, 1);
		
		// The label is found by its child path, so renaming "Foreground/lblText" makes FindChild
		// return null and this line throw.
		UILabel lbl = messTable.transform.FindChild("Foreground/lblText").GetComponent<UILabel>();
		if(isSuccess)
		{
			lbl.text = "Giao dịch thành công!";
		}
		else
		{
			lbl.text = "Giao dịch thất bại!";
		}
	}

	// Hien dialog thong bao mua hang thanh cong hay khong
	public void ShowMessGGP (bool isSuccess)
	{
		panelDialog.SetActive(true);
		confirmTable.transform.localScale = new Vector3(0, 1, 1);
		messTable.transform.localScale = new Vector3(640, 640, 1);
		
		UILabel lbl = messTable.transform.FindChild("Foreground/lblText").GetComponent<UILabel>();
		if(isSuccess)
		{
			lbl.text = "Giao dịch thành công!";
		}
		else
		{
			// The failure text here differs from ShowMess and matches the only failure path in
			// BuyItemGGP, which is too few stars.
			lbl.text = "Không đủ sao!";
		}
	}
			
	// Chon o trong dialog nap thenh cong hay that bai
	public void PressedOKInMess()
	{
		if (audioButton != null) {
			audioButton.Play ();
		}
		// Closes the result dialog; isShoping was already cleared by PressedYESInConfirm and is
		// cleared again here.
		isShoping = false;
		panelDialog.SetActive(false);
		confirmTable.transform.localScale = new Vector3(0, 1, 1);
		messTable.transform.localScale = new Vector3(0, 0, 1);
	}
			
	// Dong shop
	public void PressedX()
	{
		if (audioButton != null) {
			audioButton.Play ();
		}
		// Escape from Update also comes here, so the first press closes an open dialog and a
		// second press leaves the shop.
		if (panelDialog.activeSelf)
		{
			panelDialog.SetActive(false);
			isShoping = false;
		}
		else 
		{
			if(PlayerPrefs.GetInt("isPlaying")==0)
			{
				Application.LoadLevel("MapScene");
			}
			else
				GameManager.shareManager.HideShop();
		}
	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			PressedX();
			return;
		}

		// Each arrow is shown past one threshold and hidden only at the exact end, so between them
		// it keeps its last state. For example, scrolling back from 0.5 to 0.2 leaves imgBack
		// visible until the value reaches 0. imgNext works the same way, shown at 0.66 or below
		// and hidden only at 1.
		if (scrBar.value >= 0.32f) {
			imgBack.SetActive(true);
		} else if (scrBar.value == 0) {
			imgBack.SetActive(false);
		}

		if (scrBar.value <= 0.66f) {
			imgNext.SetActive(true);
		} else if (scrBar.value == 1) {
			imgNext.SetActive(false);
		}
	}

	private void BuyItemGGP(int itemId) {
		// With starTot 10 and starReq 12 the purchase fails and nothing changes; with starTot 30
		// it leaves 18, which is saved.
		if (starTot < starReq) {
			onGGPFail(itemId);
			return;
		}
		else
		{
			starTot = starTot - starReq;
			// The new balance is stored before the items are granted.
			PlayerPrefs.SetInt("STARPURCHASE", starTot);
			UpdateLabelStar();
			onGGPSuccess(itemId);
		}
	}

	private void onGGPFail(int itemId)
	{
		Debug.Log ("onSMSPaymentFail. Itemid = " + itemId);
		GameObject.FindObjectOfType<ShopController>().ShowMessGGP(false);
	}
	
	private void onGGPSuccess(int itemId)
	{
		// When isPlaying is nonzero, GameManager holds live counts, so those are raised as well as
		// the prefs; when it is 0 only the prefs change.
		int isPlaying = PlayerPrefs.GetInt("isPlaying");
		Debug.Log ("onSMSPaymentSuccess. Itemid = " + itemId);

		// All five counts are read up front, but each id writes back at most one of them.
		int numItem1 = PlayerPrefs.GetInt("NUMITEM1");
		int numItem2 = PlayerPrefs.GetInt("NUMITEM2");
		int numItem3 = PlayerPrefs.GetInt("NUMITEM3");
		int numItem4 = PlayerPrefs.GetInt("NUMITEM4");
		int numItem5 = PlayerPrefs.GetInt("NUMITEM5");
		if (itemId == 53)
		{
			// Ids 53 to 55 only raise GameManager.shareManager.movePerLevel, whatever isPlaying
			// is, and save nothing to PlayerPrefs.
			GameManager.shareManager.movePerLevel +=3;
		}
		else if (itemId == 54)
		{
			GameManager.shareManager.movePerLevel +=7;
		}
		else if (itemId == 55)
		{
			GameManager.shareManager.movePerLevel += 12;
		}
		else if (itemId == 56)
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem1 +=5;} 
			PlayerPrefs.SetInt("NUMITEM1", numItem1+5);
			
		}
		else if (itemId == 57)
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem1 +=10;} 
			PlayerPrefs.SetInt("NUMITEM1", numItem1+10);
		}
		else if (itemId == 58)
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem1 +=24;} 
			PlayerPrefs.SetInt("NUMITEM1", numItem1+24);
		}
		else if (itemId == 59)	// xeng
		{
			if(isPlaying != 0) {  GameManager.shareManager.numItem2 +=3;} 
			PlayerPrefs.SetInt("NUMITEM2", numItem2+3);
		}
		else if (itemId == 60)	// xeng
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem2 +=6;} 
			PlayerPrefs.SetInt("NUMITEM2", numItem2+6);
		}
		else if (itemId == 61)	// xeng
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem2 +=10;} 
			PlayerPrefs.SetInt("NUMITEM2", numItem2+10);
		}
		else if (itemId == 62)	// but
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem3 +=5;} 
			PlayerPrefs.SetInt("NUMITEM3", numItem3+5);
		}
		else if (itemId == 63)	// but
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem3 +=10;} 
			PlayerPrefs.SetInt("NUMITEM3", numItem3+10);
		}
		else if (itemId == 64)	// but
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem3 +=22;} 
			PlayerPrefs.SetInt("NUMITEM3", numItem3+22);
		}
		else if (itemId == 65)	// Bom
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem4 +=3;} 
			PlayerPrefs.SetInt("NUMITEM4", numItem4+3);
		}
		else if (itemId == 66)	// Bom
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem4 +=7;} 
			PlayerPrefs.SetInt("NUMITEM4", numItem4+7);
		}
		else if (itemId == 67)	// Bom
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem4 +=12;} 
			PlayerPrefs.SetInt("NUMITEM4", numItem4+12);
		}
		else if (itemId == 68)	// Duc
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem5 +=3;} 
			PlayerPrefs.SetInt("NUMITEM5", numItem5+3);
		}
		else if (itemId == 69)	// Duc
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem5 +=6;} 
			PlayerPrefs.SetInt("NUMITEM5", numItem5+6);
		}
		else if (itemId == 70)	// Duc
		{
			if(isPlaying != 0) { GameManager.shareManager.numItem5 +=10;} 
			PlayerPrefs.SetInt("NUMITEM5", numItem5+10);
		}
		else
		{
			// Ids outside 53 to 70 are only logged.
			Debug.Log ("SAI TEN ID, " + itemId);
		}

		// The success message is shown after the item counts are updated.
		GameObject.FindObjectOfType<ShopController>().ShowMessGGP(true);
	}
}
