/*
 * Sets up one map button per level from the progress stored in PlayerPrefs and handles presses on
 * it. Start compares the level number with NEWLEVEL and LEVELCOMPLETED to decide whether the level
 * is locked, current or completed. It then sets the label, khoa, star sprites, marker position and
 * button sprite to match. PressedLevel shares a press guard with MapController, saves the chosen
 * level and the map scroll position, and after a delay opens the loading scene.
 */
using UnityEngine;
using System.Collections;

public class LevelController : MonoBehaviour {
	public int level;
	int levelCompleted;
	int newLevel;
	
	UIButton currButton;
	GameObject imgCurrLevel;
	UILabel lblLevel;
	
	Animator starAnimator;
	
	UILabel lblStarReq;
	UILabel lblStarTot;
	
	Transform khoa;
	
	public AudioSource audioButton;
	MapController mapController;
	
	Sprite[] lsStarSprite;
	
	// Use this for initialization
	void Start () {
		//Level completed & new level
		levelCompleted = PlayerPrefs.GetInt("LEVELCOMPLETED");
		newLevel = PlayerPrefs.GetInt("NEWLEVEL");
		// A missing NEWLEVEL reads as 0, so level 1 is treated as unlocked and 1 is stored.
		if(newLevel == 0){
			newLevel = 1;
			PlayerPrefs.SetInt("NEWLEVEL",1);
		}
		
		currButton = (UIButton)GetComponent(typeof(UIButton));
		imgCurrLevel = GameObject.Find("imgCurrLevel");
		lblLevel = (UILabel)transform.FindChild("lblLevel").GetComponent(typeof(UILabel));
		
		lblStarReq = (UILabel)transform.FindChild("lblStarReq").GetComponent(typeof(UILabel));
		lblStarTot = (UILabel)transform.FindChild("lblStarTotal").GetComponent(typeof(UILabel));
		
		starAnimator = (Animator)transform.FindChild("star").GetComponent(typeof(Animator));
		
		mapController = FindObjectOfType<MapController>();
		lsStarSprite = mapController.lsStarSprite;
		
		khoa = transform.FindChild("khoa");
		
		int totalStar = PlayerPrefs.GetInt("TOTALSTAR");
		lblStarTot.text = "" + totalStar;
		
		// Levels 6, 11, 16 and so on up to 46, plus 50, are gated by a total star count shown as
		// total over requirement. For example, level 16 shows the stored TOTALSTAR and "/ 44".
		// Other levels hide both labels.
		int starReq = 0;
		if(level == 6){
			starReq = 15;
		}else if(level == 11){
			starReq = 30;
		}else if(level == 16){
			starReq = 44;
		}else if(level == 21){
			starReq = 58;
		}else if(level == 26){
			starReq = 74;
		}else if(level == 31){
			starReq = 90;
		}else if(level == 36){
			starReq = 105;
		}else if(level == 41){
			starReq = 120;
		}else if(level == 46){
			starReq = 135;
		}else if(level == 50){
			starReq = 147;
		}else{
			lblStarReq.gameObject.SetActive(false);
			lblStarTot.gameObject.SetActive(false);
		}
		
		lblStarReq.text = "/ " + starReq;
		
		if(level > newLevel){ //LOCKED
			// Locked buttons stay enabled so that a press still reaches PressedLevel, which shows
			// a message instead of opening the level.
			currButton.isEnabled = true;
			lblLevel.transform.localScale = new Vector3(0,1,1);
			
			starAnimator.SetInteger("State",0);
		}else{
			//Unlocked.
			lblLevel.text = "" + level;
			lblStarTot.gameObject.SetActive(false);
			lblStarReq.gameObject.SetActive(false);
			khoa.gameObject.SetActive(false);
			// The current level is the newest unlocked level that is not yet completed. On a gated
			// level, an "unlock" value of 1 plays the cloud-off animation for this level and shows
			// khoa with isLocked false. PressedLevel resets that value to 0.
			if(level == newLevel && newLevel != levelCompleted){ //CURRENT LEVEL
				if(level == 6 || level == 11 || level == 16 || level == 21 || level == 26 ||
					level == 31 || level == 36 || level == 41 || level == 46 || level == 50){
					int unlock = PlayerPrefs.GetInt("unlock");
					if(unlock == 1){
						CloudController cloudCtrl = FindObjectOfType<CloudController>();
						cloudCtrl.RunAnimationCloudOff(level);
						khoa.gameObject.SetActive(true);
						Animator khoaAnimator = khoa.GetComponent<Animator>();
						khoaAnimator.SetBool("isLocked",false);
					}
				}
				Vector3 v = transform.localPosition;
				imgCurrLevel.transform.localPosition = new Vector3(v.x,v.y + 100,1); //Set new position for this level
				starAnimator.SetInteger("State",0); //show 0 star
			}else{ //COMPLETED LEVEL
				int lvStar = PlayerPrefs.GetInt("LEVEL" + level + "_STAR");
				Transform star = transform.FindChild("star");
				// Star slots 1 to 3 use lsStarSprite entries 0 to 2 when the star is not earned
				// and entries 3 to 5 when it is. For example, a stored star count of 2 gives
				// sprites 3, 4 and 2.
				for(int i = 1; i <= 3; i++){
					Transform s = star.FindChild("star" + i);
					SpriteRenderer srs = (SpriteRenderer)s.GetComponent(typeof(SpriteRenderer));
					if(i > lvStar){
						if(i == 1){
							srs.sprite = lsStarSprite[0];
						}else if(i == 2){
							srs.sprite = lsStarSprite[1];
						}else if(i == 3){
							srs.sprite = lsStarSprite[2];
						}else{
							Debug.Log("NULL STAR!");
						}
					}else{
						if(i == 1){
							srs.sprite = lsStarSprite[3];
						}else if(i == 2){
							srs.sprite = lsStarSprite[4];
						}else if(i == 3){
							srs.sprite = lsStarSprite[5];
						}else{
							Debug.Log("NULL STAR!");
						}
					}
				}
				
				starAnimator.SetInteger("State",1);
				// When NEWLEVEL equals LEVELCOMPLETED, no level takes the current-level branch, so
				// completed levels place the marker instead.
				if(newLevel == levelCompleted){
					Vector3 v = transform.localPosition;
					imgCurrLevel.transform.localPosition = new Vector3(v.x,v.y + 100,1); //Set new position for this level
				}
			}
			
			currButton.isEnabled = true;
			
			// The button sprite follows the level's scene group. Level 7 is the one exception
			// below level 17.
			if(level <= 16){
				currButton.normalSprite = "nutchoithuong";
				if(level == 7){
					currButton.normalSprite = "nutbatsau";
				}
			}else if(level <= 19){ //GameScene.unity
				currButton.normalSprite = "nutchoithuong";
			}else if(level <= 25){ //GameScene.unity
				currButton.normalSprite = "nutbatsau";
			}else if(level <= 35){ //GameScene_TimeWater.unity
				currButton.normalSprite = "nutngapnuoc";
			}else if(level == 36){
				currButton.normalSprite = "nutngapnuoc";
			}else if(level <= 45){ //GameScene_Frozen.unity
				currButton.normalSprite = "nutphabang";
			}else if(level <= 50){ //GameScene.unity
				currButton.normalSprite = "nutchoithuong";
			}else{
				Debug.Log("Invalid level!!!");
			}
		}
		
		// The parent's AudioSource replaces any AudioSource assigned to this field.
		audioButton = transform.parent.GetComponent<AudioSource>();
	}
	
	public void PressedLevel(){
		// isPressedLevel blocks further presses until MapController.CloseMessege clears it, so
		// after a locked-level message no level responds until that message is closed.
		if(mapController.isPressedLevel){
			return;
		}
		if(audioButton != null){
			audioButton.Play();
		}
		mapController.isPressedLevel = true;
		if(level > newLevel){
			if(level == 6 || level == 11 || level == 16 || level == 21 || level == 26 ||
				level == 31 || level == 36 || level == 41 || level == 46 || level == 50){
				mapController.ShowMessege(1);
			}else{
				mapController.ShowMessege(0);
			}
			return;
		}
		if(level != newLevel){
			starAnimator.SetInteger("State",2);
		}
		Vector3 v = transform.localPosition;
		imgCurrLevel.transform.localPosition = new Vector3(v.x,v.y + 100,1);
		// LoadingController reads LEVELPLAY to pick the game scene with the same ranges. For
		// example, level 36 maps to GameScene_TimeWater and level 37 to GameScene_Frozen.
		PlayerPrefs.SetInt("LEVELPLAY",level);
		string sceneName = string.Empty;
		if(level <= 25){
			sceneName = "GameScene";
		}else if(level <= 35){
			sceneName = "GameScene_TimeWater";
		}else if(level == 36){
			sceneName = "GameScene_TimeWater";
		}else if(level <= 45){
			sceneName = "GameScene_Frozen";
		}else if(level <= 50){
			sceneName = "GameScene";
		}else{
			Debug.Log("Invalid level!!!");
		}
		
		PlayerPrefs.SetInt("unlock",0);
		
		// Saved so that MapController.UpdateScroolBar restores this scroll position when the map
		// opens again.
		UIScrollView scrollView = FindObjectOfType<UIScrollView>();
		PlayerPrefs.SetFloat("ScroolX",scrollView.transform.position.x);
		PlayerPrefs.SetFloat("ScroolY",scrollView.transform.position.y);
		
		StartCoroutine(LoadSceneWithDelayTime(sceneName));
	}
	
	IEnumerator LoadSceneWithDelayTime(string sceneName)
    {
        // Waits 1.5 seconds, then loads LoadingScene, which loads the game scene itself.
        yield return new WaitForSeconds(1.5f);
	  	Application.LoadLevel("LoadingScene");
    }
}
