/*
 * Handles UI button presses across scenes. Item buttons one to five select, switch or cancel a
 * power-up by writing GameManager's shared imgItem, orginPos and touchState. When an item's stock
 * is zero, they instead store that item's number in PlayerPrefs under SHOPBUY and open the shop.
 * Navigation buttons close the SimpleSQLManager found on the DBManager-tagged object before
 * loading another scene. Pause, tutorial and shop-dialog buttons flip GameManager.isSetting,
 * Time.timeScale, gameState and panel visibility, and nearly every press plays audioButton.
 */
using UnityEngine;
using SimpleSQL;

public class ButtonController : MonoBehaviour {
	
	/// <summary>
	/// Start caches this only inside the three game scenes; elsewhere it stays null, so handlers
	/// that dereference it without a check assume a game scene.
	/// </summary>
	private GameManager gameManager;
	public AudioSource audioButton;
	
	/// <summary>
	/// This is the pause dialog that PressedExit shows and PressedResume hides.
	/// </summary>
	public GameObject pExit;
	/// <summary>
	/// This is the tutorial/dialog panel that PressedExitInTUT and PressedExitInDiagLighting hide.
	/// </summary>
	public GameObject pTUT;

	
	void Start() {
		if(Application.loadedLevelName == "GameScene" || Application.loadedLevelName == "GameScene_Frozen" || Application.loadedLevelName == "GameScene_TimeWater") {
			gameManager = GameManager.shareManager;
		}
	}
	
	public void PlayMusicButton() {
		// In a game scene, a press is ignored, with no sound, while any item or other touch mode
		// is active.
		if(Application.loadedLevelName == "GameScene" || Application.loadedLevelName == "GameScene_Frozen" || Application.loadedLevelName == "GameScene_TimeWater") {
			if(gameManager.touchState != TouchState.kStateTouchNormal) {
				return;
			}
		}
	
		// The field is null outside game scenes; inside them, any button press resets the idle
		// timer.
		if(gameManager != null) {
			gameManager.timeIdle = 0;
		}
		audioButton.Play();
	}
	
	/// <summary>
	/// Item 1 button. An item is selected by showing its image at scale (1,1,0), storing that image
	/// in imgItem and saving its position in orginPos; the item is hidden again at scale (0,1,0).
	/// </summary>
	public void PressedItem1() {
		
		// gameState is read only once, so changes made by the tutorial branch are not seen by the
		// check further down.
		GameState state = gameManager.gameState;
		
		// While isSetting is true, the only press accepted is the tutorial step with tutState 1
		// and tutType kTutTypeBua. That press selects item 1 without checking stock, raises
		// tutState to 2, switches off the tutItem hint and calls SetupTutType again. State is
		// kStateTUT in that case, so the playing branch below is skipped and the sound plays once.
		if(gameManager.isSetting) {
			if(state == GameState.kStateTUT &&
				gameManager.tutState == 1 && gameManager.tutType == TutItemType.kTutTypeBua) {
				gameManager.imgItem1.transform.localScale = new Vector3(1,1,0);
				gameManager.imgItem = gameManager.imgItem1;
				// orginPos is taken after imgItem is reassigned, so it holds the newly selected
				// image's position.
				gameManager.orginPos = gameManager.imgItem.transform.position;
				gameManager.touchState = TouchState.kStateTouchUseItem1;
				gameManager.tutState++;
				gameManager.tutItem.GetComponent<Animator>().SetBool("isActive", false);
				gameManager.SetupTutType(TutItemType.kTutTypeBua);
				
				audioButton.Play();
			} else {
				return;
			}
		}
		
		// Three cases by touchState: with nothing selected, the press selects item 1 or opens the
		// shop; with item 1 selected, it cancels; with another item selected, it switches to item
		// 1.
		if(state == GameState.kStatePlaying || state == GameState.kStateUsingItem) {
			if(gameManager.touchState == TouchState.kStateTouchNormal) {	
				/*Item1 Used*/
				if(gameManager.numItem1 > 0) {
					gameManager.imgItem1.transform.localScale = new Vector3(1,1,0);
					gameManager.imgItem = gameManager.imgItem1;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem1;
				} else {
					/*Show diaglog shop*/
					PlayerPrefs.SetInt("SHOPBUY", 1);
					// Example: with numItem1 at 0 and no item selected, SHOPBUY becomes 1 and the
					// shop opens while touchState stays normal.
					gameManager.ShowDiagShop(false);
				}
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem1) {
				gameManager.imgItem1.transform.localScale = new Vector3(0,1,0);
				// To cancel, the image is moved back to orginPos before item mode ends, and
				// gameState returns to kStatePlaying, including from kStateUsingItem.
				gameManager.imgItem.transform.position = gameManager.orginPos;
				gameManager.touchState = TouchState.kStateTouchNormal;
				gameManager.gameState = GameState.kStatePlaying;
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem2 || 
				gameManager.touchState == TouchState.kStateTouchUseItem3 ||
				gameManager.touchState == TouchState.kStateTouchUseItem4 ||
				gameManager.touchState == TouchState.kStateTouchUseItem5) {
				
				// To switch, the previous image is still held in imgItem, so it must be hidden
				// before imgItem is reassigned to item 1.
				if(gameManager.numItem1 > 0) {
					gameManager.imgItem1.transform.localScale = new Vector3(1,1,0);
					/*Turn inactive other item*/
					gameManager.imgItem.transform.localScale = new Vector3(0,1,0);
					
					gameManager.imgItem = gameManager.imgItem1;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem1;
				} else {
					PlayerPrefs.SetInt("SHOPBUY", 1);
					gameManager.ShowDiagShop(false);
				}
			}
			
			// The sound plays for any press in kStatePlaying or kStateUsingItem, even when
			// touchState matched none of the cases.
			audioButton.Play();
		}
	}
	
	/// <summary>
	/// Follows the same flow as PressedItem1 for item 2, with tutorial type kTutTypeXeng and
	/// SHOPBUY value 2.
	/// </summary>
	public void PressedItem2() {
		GameState state = gameManager.gameState;

		if(gameManager.isSetting) {
			if(state == GameState.kStateTUT &&
			   gameManager.tutState == 1 && gameManager.tutType == TutItemType.kTutTypeXeng) {
				gameManager.imgItem2.transform.localScale = new Vector3(1,1,0);
				gameManager.imgItem = gameManager.imgItem2;
				gameManager.orginPos = gameManager.imgItem.transform.position;
				gameManager.touchState = TouchState.kStateTouchUseItem2;
				gameManager.tutState++;
				gameManager.tutItem.GetComponent<Animator>().SetBool("isActive", false);
				gameManager.SetupTutType(TutItemType.kTutTypeXeng);
				
				audioButton.Play();
			} else {
				return;
			}
		}

		
		if(state == GameState.kStatePlaying || state == GameState.kStateUsingItem) {
			if(gameManager.touchState == TouchState.kStateTouchNormal) {	
				/*Item2 Used*/
				if(gameManager.numItem2 > 0) {
					gameManager.imgItem2.transform.localScale = new Vector3(1,1,0);
					gameManager.imgItem = gameManager.imgItem2;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem2;
				} else {
					/*Show diaglog shop*/
					PlayerPrefs.SetInt("SHOPBUY", 2);
					gameManager.ShowDiagShop(false);
				}
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem2) {
				gameManager.imgItem2.transform.localScale = new Vector3(0,1,0);
				gameManager.imgItem.transform.position = gameManager.orginPos;
				gameManager.touchState = TouchState.kStateTouchNormal;
				gameManager.gameState = GameState.kStatePlaying;
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem1 || 
				gameManager.touchState == TouchState.kStateTouchUseItem3 ||
				gameManager.touchState == TouchState.kStateTouchUseItem4||
				gameManager.touchState == TouchState.kStateTouchUseItem5){
				
				if(gameManager.numItem2 > 0) {
					gameManager.imgItem2.transform.localScale = new Vector3(1,1,0);
					/*Turn inactive other item*/
					gameManager.imgItem.transform.localScale = new Vector3(0,1,0);
					
					gameManager.imgItem = gameManager.imgItem2;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem2;
				} else {
					PlayerPrefs.SetInt("SHOPBUY", 2);
					gameManager.ShowDiagShop(false);
				}
			}
			
			audioButton.Play();
		}
	}
	
	/// <summary>
	/// Follows the same flow as PressedItem1 for item 3, with tutorial type kTutTypeDoiMau and
	/// SHOPBUY value 3.
	/// </summary>
	public void PressedItem3() {
		GameState state = gameManager.gameState;
		
		if(gameManager.isSetting) {
			if(state == GameState.kStateTUT &&
			   gameManager.tutState == 1 && gameManager.tutType == TutItemType.kTutTypeDoiMau) {
				gameManager.imgItem3.transform.localScale = new Vector3(1,1,0);
				gameManager.imgItem = gameManager.imgItem3;
				gameManager.orginPos = gameManager.imgItem.transform.position;
				gameManager.touchState = TouchState.kStateTouchUseItem3;
				gameManager.tutState++;
				gameManager.tutItem.GetComponent<Animator>().SetBool("isActive", false);
				gameManager.SetupTutType(TutItemType.kTutTypeDoiMau);
				
				audioButton.Play();
			} else {
				return;
			}
		}
		
		if(state == GameState.kStatePlaying || state == GameState.kStateUsingItem) {
			if(gameManager.touchState == TouchState.kStateTouchNormal) {	
				/*Item3 Used*/
				if(gameManager.numItem3 > 0) {
					gameManager.imgItem3.transform.localScale = new Vector3(1,1,0);
					gameManager.imgItem = gameManager.imgItem3;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem3;
				} else {
					/*Show diaglog shop*/
					PlayerPrefs.SetInt("SHOPBUY", 3);
					gameManager.ShowDiagShop(false);
				}
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem3) {
				gameManager.imgItem3.transform.localScale = new Vector3(0,1,0);
				gameManager.imgItem.transform.position = gameManager.orginPos;
				gameManager.touchState = TouchState.kStateTouchNormal;
				gameManager.gameState = GameState.kStatePlaying;
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem2 ||
				gameManager.touchState == TouchState.kStateTouchUseItem1 ||
				gameManager.touchState == TouchState.kStateTouchUseItem4||
				gameManager.touchState == TouchState.kStateTouchUseItem5){
				
				if(gameManager.numItem3 > 0) {
					gameManager.imgItem3.transform.localScale = new Vector3(1,1,0);
					/*Turn inactive other item*/
					gameManager.imgItem.transform.localScale = new Vector3(0,1,0);
					
					gameManager.imgItem = gameManager.imgItem3;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem3;
					// Unlike the other item buttons, switching to item 3 from another item also
					// sets gameState to kStatePlaying.
					gameManager.gameState = GameState.kStatePlaying;
				} else {
					PlayerPrefs.SetInt("SHOPBUY", 3);
					gameManager.ShowDiagShop(false);
				}
			}
			
			audioButton.Play();
		}
	}
	
	/// <summary>
	/// Follows the same flow as PressedItem1 for item 4, with tutorial type kTutTypeBom and SHOPBUY
	/// value 4.
	/// </summary>
	public void PressedItem4() {
		GameState state = gameManager.gameState;
		
		if(gameManager.isSetting) {
			if(state == GameState.kStateTUT &&
			   gameManager.tutState == 1 && gameManager.tutType == TutItemType.kTutTypeBom) {
				gameManager.imgItem4.transform.localScale = new Vector3(1,1,0);
				gameManager.imgItem = gameManager.imgItem4;
				gameManager.orginPos = gameManager.imgItem.transform.position;
				gameManager.touchState = TouchState.kStateTouchUseItem4;
				gameManager.tutState++;
				gameManager.tutItem.GetComponent<Animator>().SetBool("isActive", false);
				gameManager.SetupTutType(TutItemType.kTutTypeBom);
				
				audioButton.Play();
			} else {
				return;
			}
		}
		
		
		if(state == GameState.kStatePlaying || state == GameState.kStateUsingItem) {
			if(gameManager.touchState == TouchState.kStateTouchNormal) {	
				/*Item4 Used*/
				if(gameManager.numItem4 > 0) {
					gameManager.imgItem4.transform.localScale = new Vector3(1,1,0);
					gameManager.imgItem = gameManager.imgItem4;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem4;
				} else {
					/*Show diaglog shop*/
					PlayerPrefs.SetInt("SHOPBUY", 4);
					gameManager.ShowDiagShop(false);
				}
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem4) {
				gameManager.imgItem4.transform.localScale = new Vector3(0,1,0);
				gameManager.imgItem.transform.position = gameManager.orginPos;
				gameManager.touchState = TouchState.kStateTouchNormal;
				gameManager.gameState = GameState.kStatePlaying;
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem2 ||
				gameManager.touchState == TouchState.kStateTouchUseItem3 ||
				gameManager.touchState == TouchState.kStateTouchUseItem1||
				gameManager.touchState == TouchState.kStateTouchUseItem5){
				
				if(gameManager.numItem4 > 0) {
					gameManager.imgItem4.transform.localScale = new Vector3(1,1,0);
					/*Turn inactive other item*/
					gameManager.imgItem.transform.localScale = new Vector3(0,1,0);
					
					gameManager.imgItem = gameManager.imgItem4;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem4;
				} else {
					PlayerPrefs.SetInt("SHOPBUY", 4);
					gameManager.ShowDiagShop(false);
				}
			}
			audioButton.Play();
		}
	}
	
	/// <summary>
	/// Follows the same flow as PressedItem1 for item 5, with tutorial type kTutTypeDuc and SHOPBUY
	/// value 5.
	/// </summary>
	public void PressedItem5() {
		GameState state = gameManager.gameState;
		
		if(gameManager.isSetting) {
			if(state == GameState.kStateTUT &&
			   gameManager.tutState == 1 && gameManager.tutType == TutItemType.kTutTypeDuc) {
				gameManager.imgItem5.transform.localScale = new Vector3(1,1,0);
				gameManager.imgItem = gameManager.imgItem5;
				gameManager.orginPos = gameManager.imgItem.transform.position;
				gameManager.touchState = TouchState.kStateTouchUseItem5;
				gameManager.tutState++;
				gameManager.tutItem.GetComponent<Animator>().SetBool("isActive", false);
				gameManager.SetupTutType(TutItemType.kTutTypeDuc);
				
				audioButton.Play();
			} else {
				return;
			}
		}
		
		if(state == GameState.kStatePlaying || state == GameState.kStateUsingItem) {
			if(gameManager.touchState == TouchState.kStateTouchNormal) {	
				/*Item5 Used*/
				if(gameManager.numItem5 > 0) {
					gameManager.imgItem5.transform.localScale = new Vector3(1,1,0);
					gameManager.imgItem = gameManager.imgItem5;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem5;
				} else {
					/*Show diaglog shop*/
					PlayerPrefs.SetInt("SHOPBUY", 5);
					gameManager.ShowDiagShop(false);
				}
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem5) {
				gameManager.imgItem5.transform.localScale = new Vector3(0,1,0);
				gameManager.imgItem.transform.position = gameManager.orginPos;
				gameManager.touchState = TouchState.kStateTouchNormal;
				gameManager.gameState = GameState.kStatePlaying;
			} else if(gameManager.touchState == TouchState.kStateTouchUseItem2 ||
				gameManager.touchState == TouchState.kStateTouchUseItem1 ||
				gameManager.touchState == TouchState.kStateTouchUseItem3||
				gameManager.touchState == TouchState.kStateTouchUseItem4){
				
				if(gameManager.numItem5 > 0) {
					gameManager.imgItem5.transform.localScale = new Vector3(1,1,0);
					/*Turn inactive other item*/
					gameManager.imgItem.transform.localScale = new Vector3(0,1,0);
					
					gameManager.imgItem = gameManager.imgItem5;
					gameManager.orginPos = gameManager.imgItem.transform.position;
					gameManager.touchState = TouchState.kStateTouchUseItem5;
				} else {
					PlayerPrefs.SetInt("SHOPBUY", 5);
					gameManager.ShowDiagShop(false);
				}
			}
			audioButton.Play();
		}
	}
	
	public void PressedStart() {
		// GetComponent is called on the tagged object directly, so an object tagged DBManager must
		// exist. The database connection is closed before the scene changes, and the other
		// navigation handlers follow the same pattern.
		SimpleSQLManager theManager = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQLManager>();
		if(theManager != null) {
			theManager.Close();
		}
		Application.LoadLevel("MapScene");
	}
	
	public void PressedShop() {
		SimpleSQLManager theManager = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQLManager>();
		if(theManager != null) {
			theManager.Close();
		}
		audioButton.Play();
		PlayerPrefs.SetInt("isPlaying",0);
		Application.LoadLevel("ShopScene");
	}
	
	public void PressedReplay() {
		SimpleSQLManager theManager = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQLManager>();
		if(theManager != null) {
			theManager.Close();
		}

		audioButton.Play();
		
		// Reloading whichever scene is active lets one handler serve all three game modes.
		string currentLevelName = Application.loadedLevelName;
		gameManager.isSetting = false;
		
		// Time.timeScale carries over across scene loads, so it is reset from the paused value of
		// 0 before reloading.
		Time.timeScale = 1;
		Application.LoadLevel(currentLevelName);
	}
	
	public void PressedBackInShop() {
		SimpleSQLManager theManager = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQLManager>();
		if(theManager != null) {
			theManager.Close();
		}

		audioButton.Play();
		Application.LoadLevel("HomeScene");
	}
	
	public void PressedBuy() {
		string name = gameObject.name;
		if(name == "Item1") {
		} else if(name == "Item2") {
		} else if(name == "Item3") {
		} else if(name == "Item4") {
		} else {
			Debug.Log("Invalid item buy name");
		}
	}
	
	public void PressedPlay() {
		SimpleSQLManager theManager = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQLManager>();
		if(theManager != null) {
			theManager.Close();
		}

		audioButton.Play();
		Application.LoadLevel("LoadingScene");
	}
	
	public void PressedExit() {
		// Opens the pause dialog only during normal play with no dialog already open; isSetting
		// goes from false to true, and time freezes with timeScale 0.
		if(gameManager.isSetting || gameManager.gameState != GameState.kStatePlaying) {
			return; 
		} else {
			audioButton.Play();
			gameManager.isSetting = !gameManager.isSetting;
			Time.timeScale = 0;
			
			pExit.SetActive(true);
		}
	}
	
	public void PressedExitInTUT() {
		// Closes the tutorial panel and resumes play; Time.timeScale is left as it is.
		gameManager.isSetting = false;
		gameManager.gameState = GameState.kStatePlaying;
		pTUT.SetActive(false);
		
		audioButton.Play();
	}
	
	public void PressedQuit() {
		SimpleSQLManager theManager = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQLManager>();
		if(theManager != null) {
			theManager.Close();
		}

		audioButton.Play();
		// Undoes the pause freeze before leaving, since timeScale would otherwise carry into
		// MapScene.
		Time.timeScale = 1;
		Application.LoadLevel("MapScene");
	}
	
	public void PressedResume() {
		// Reverses PressedExit: it clears isSetting, restores normal time and hides the pause
		// dialog.
		gameManager.isSetting = false;
		Time.timeScale = 1;
		
		audioButton.Play();
		
		pExit.SetActive(false);
	}
	
	public void PressedExitInDiagLighting() {
		pTUT.SetActive(false);
		
		audioButton.Play();
		// Closing this dialog clears itmLightingOff on the lighting item's Animator and moves the
		// game into kStateSkillLighting.
		Animator anim = gameManager.itmLighting.GetComponent<Animator>();
		anim.SetBool("itmLightingOff", false);
		
		gameManager.gameState = GameState.kStateSkillLighting;
	}
	
	public void PressedExitInDiagMove() {
		audioButton.Play();
		gameManager.panelShop.SetActive(false);
		
		// Declining the offer ends the level. isSetting stays true, so item buttons ignore
		// presses; gameState becomes kStateLosing, then the lose music plays and the popup shows.
		gameManager.isSetting = true;
		gameManager.gameState = GameState.kStateLosing;
		gameManager.PlayLoseMusic();
		gameManager.ShowPopUp();
	}
	
	public void PressedEndInShopDiag() {
		audioButton.Play();
		gameManager.panelShop.SetActive(false);
		// Closes the shop dialog and clears isSetting, so item buttons respond again.
		gameManager.isSetting = false;
	}
	
	public void PressedPlayOn() {
		audioButton.Play();
		// Plays the click and hands the rest to GameManager.ShowShop.
		gameManager.ShowShop();
	}
}
