/*
 * Drives the home screen. At start it loads the stored music and language choices and applies the
 * music one. Buttons then toggle a settings dialog, flip the mute state, pick a language, clear
 * stored data or set the stored level and item counts to 50, and open the map scene. The settings
 * dialog is shown or hidden by setting its x scale to 1 or 0, and isShowSetting tracks which.
 * Music and language are written back to PlayerPrefs in PressedExit.
 */
using UnityEngine;
using SimpleSQL;

public class HomeController : MonoBehaviour {
	public bool isShowSetting;
	public GameObject diagSetting;
	public GameObject imgV;
	
	public int musicState;
	public int languageState; // 1: VN, 2: ENG
	
	public AudioSource audioButton;

	// Use this for initialization
	void Start () {
		isShowSetting = false;
		
		this.musicState = PlayerPrefs.GetInt("MUSIC");
		this.languageState = PlayerPrefs.GetInt("LANGUAGE");
		SetupDialog();
		
		// Rewards from the app wall are added to the stored STARPURCHASE count, which the map
		// screen shows as money.
		AppWallManager.OnReward = new AppWallManager.OnRewardEventHandler(OnReward);
	}
	
	private void OnReward(int point)
	{
		PlayerPrefs.SetInt("STARPURCHASE",PlayerPrefs.GetInt("STARPURCHASE") + point);
	}
	
	private void SetupDialog(){
		// A musicState of 1 means muted: imgV is collapsed, and the listener is paused with volume
		// 0. Any other value plays sound, including the 0 read when nothing is stored.
		if(this.musicState == 1){
			imgV.transform.localScale = new Vector3(0,1,1);
			AudioListener.pause = true;
			AudioListener.volume = 0;
		}else{
			imgV.transform.localScale = new Vector3(1,1,1);
			AudioListener.pause = false;
			AudioListener.volume = 1;
		}
	}
	
	public void PressedReset(){
		PlayerPrefs.DeleteAll();
	}
	
	public void PressedABC(){
		PlayerPrefs.DeleteAll();
	}
	
	public void PressedHACK(){
		SimpleSQLManager dbManager;
		dbManager = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQLManager>();
		if(dbManager != null){
			dbManager.Close();
		}
		
		PlayerPrefs.SetInt("NEWLEVEL",50);
		PlayerPrefs.SetInt("NUMITEM1",50);
		PlayerPrefs.SetInt("NUMITEM2",50);
		PlayerPrefs.SetInt("NUMITEM3",50);
		PlayerPrefs.SetInt("NUMITEM4",50);
		PlayerPrefs.SetInt("NUMITEM5",50);
		
	}
	
	public void PressedSetting(){
		if(isShowSetting){
			diagSetting.transform.localScale = new Vector3(0,1,1);
		}else{
			diagSetting.transform.localScale = new Vector3(1,1,1);
		}
		if(audioButton != null){
			audioButton.Play();
		}
		isShowSetting = !isShowSetting;
	}
	
	/// <summary>
	/// Does nothing while the settings dialog is open. Otherwise it closes the database manager
	/// before loading MapScene.
	/// </summary>
	public void PressedStart(){
		if(isShowSetting){
			return;
		}
		if(audioButton != null){
			audioButton.Play();
		}
		
		SimpleSQLManager dbManager;
		dbManager = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQLManager>();
		if(dbManager != null){
			dbManager.Close();
		}

		Application.LoadLevel("MapScene");
	}
	
	public void PressedExit(){
		if(audioButton != null){
			audioButton.Play();
		}
		
		PlayerPrefs.SetInt("MUSIC",this.musicState);
		PlayerPrefs.SetInt("LANGUAGE",this.languageState);
		
		diagSetting.transform.localScale = new Vector3(0,1,1);
		isShowSetting = !isShowSetting;
	}
	
	public void PressedMusic(){
		if(audioButton != null){
			audioButton.Play();
		}
		// Flips between 0 and 1: 0 becomes 1 (muted) and 1 becomes 0.
		this.musicState = 1 - this.musicState;
		if(this.musicState == 1){
			imgV.transform.localScale = new Vector3(0,1,1);
			AudioListener.pause = true;
			AudioListener.volume = 0;
		}else{
			imgV.transform.localScale = new Vector3(1,1,1);
			AudioListener.pause = false;
			AudioListener.volume = 1;
		}
	}
	
	public void PressedLanguageVN(){
		this.languageState = 1;
	}
	
	public void PressedLanguageENG(){
		this.languageState = 2;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			// Escape closes an open settings dialog first and quits the application only when no
			// dialog is showing.
			if(isShowSetting){
				PressedSetting();
			}else{
				Application.Quit();
			}
		}
	}
}
