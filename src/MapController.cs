/*
 * Runs the level map screen. On start it restores the scroll position saved when a level was
 * chosen, then shows the purchased-star balance and the total of earned stars. It also holds the
 * press guard and the locked-level message that every level button uses.
 */
using UnityEngine;

public class MapController : MonoBehaviour {
	public GameObject gMoney;
	UILabel lblMoney;
	public UILabel lblStar;
	public Sprite[] lsStarSprite;
	public UIScrollView scroolBar;
	
	public AudioSource audioButton;
	public bool isPressedLevel;
	
	public UIPanel pMessege;
	public UILabel lblMsg;
	// Use this for initialization
	void Start () {
		lblMoney = (UILabel)gMoney.GetComponent(typeof(UILabel));
		UpdateScroolBar();
		UpdateMoney();
	}
	
	void UpdateScroolBar(){
		float posX = PlayerPrefs.GetFloat("ScroolX");
		float posY = PlayerPrefs.GetFloat("ScroolY");
		Vector3 v = new Vector3(posX,posY,1);
		Debug.Log(v);
		scroolBar.MoveAbsolute(v);
		
	}
	
	public void UpdateMoney(){
		int money = PlayerPrefs.GetInt("STARPURCHASE");
		lblMoney.text = "" + money;
		
		int starTot = 0;
		int lvComplete = PlayerPrefs.GetInt("LEVELCOMPLETED");
		// Sums the stored stars for levels 1 to LEVELCOMPLETED. For example, LEVELCOMPLETED 2 with
		// stored stars 3 and 1 shows 4.
		for(int i = 1; i <= lvComplete; i++){
			starTot += PlayerPrefs.GetInt("LEVEL" + i + "_STAR");
		}
		
		lblStar.text = "" + starTot;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			Application.LoadLevel("HomeScene");
		}
	}
	
	public void PressedShop(){
		if(audioButton != null){
			audioButton.Play();
		}
		
		PlayerPrefs.SetInt("isPlaying",0);
		Application.LoadLevel("ShopScene");
	}
	
	public void ShowMessege(int iMsg){
		if(iMsg == 0){
			lblMsg.text = "Chưa mở khóa cấp độ này";
		}else{
			lblMsg.text = "Chưa đủ số sao để mở khóa cấp độ này";
		}
		pMessege.gameObject.SetActive(true);
	}
	
	public void CloseMessege(){
		pMessege.gameObject.SetActive(false);
		// Clearing the guard here is what lets level buttons respond again after a message.
		isPressedLevel = false;
	}
	
	public void PressedFreeMoney(){
		AppWallManager.instance.ShowAppWall();
	}
}
