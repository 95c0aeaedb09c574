/*
 * Handles the visual and game-state side of using one of five item slots, reading and changing
 * shared state on GameManager.shareManager. VisibleItem starts an item use: it picks the slot from
 * the parent object's name, sets the matching touch state, spends one item and stores the new
 * count. InvisibleItem ends the use: it hides the item, advances any running item tutorial, and
 * restores normal touch handling and the playing state.
 */
using UnityEngine;

public class ItemRenderer : MonoBehaviour {
	private Animator pAnimator;
	private GameManager gameManager;
	private BlockController blockBeHitted;
	public AudioSource audioItem;
	
	// Use this for initialization
	void Start () {
		pAnimator = (Animator)GetComponent(typeof(Animator));
		gameManager = GameManager.shareManager;
	}
	
	public void InvisibleItem(){
		pAnimator.SetBool("invi",true);
		// Every tutorial type takes the same steps: it advances tutState, activates the tutorial
		// item's animator, and sets up the same tutorial type again for its next step.
		if(gameManager.tutType == TutItemType.kTutTypeBua){
			gameManager.tutState++;
			gameManager.tutItem.GetComponent<Animator>().SetBool("isActive",true);
			gameManager.SetupTutType(TutItemType.kTutTypeBua);
		}else if(gameManager.tutType == TutItemType.kTutTypeXeng){
			gameManager.tutState++;
			gameManager.tutItem.GetComponent<Animator>().SetBool("isActive",true);
			gameManager.SetupTutType(TutItemType.kTutTypeXeng);
		}else if(gameManager.tutType == TutItemType.kTutTypeDuc){
			gameManager.tutState++;
			gameManager.tutItem.GetComponent<Animator>().SetBool("isActive",true);
			gameManager.SetupTutType(TutItemType.kTutTypeDuc);
		}else if(gameManager.tutType == TutItemType.kTutTypeBom){
			gameManager.tutState++;
			gameManager.tutItem.GetComponent<Animator>().SetBool("isActive",true);
			gameManager.SetupTutType(TutItemType.kTutTypeBom);
		}
		// Item 3's touch state is not reset here, so after that item hides, touchState stays
		// kStateTouchUseItem3 and bgFX stays active.
		if(gameManager.touchState != TouchState.kStateTouchNormal && gameManager.touchState != TouchState.kStateTouchUseItem3){
			gameManager.touchState = TouchState.kStateTouchNormal;
			gameManager.gameState = GameState.kStatePlaying;
			gameManager.bgFX.SetActive(false);
		}
	}
	
	public void SetGameStateUseItem(){
		gameManager.gameState = GameState.kStateUsingItem;
	}
	
	public void VisibleItem(){
		pAnimator.SetBool("invi",false);
		gameManager.bgFX.SetActive(true);
		string parentName = transform.parent.name;
		string imgItem = null;
		// g starts as item1's sibling named GameObject and is replaced for each matched slot.
		// Example: parent "Item3" with numItem3 at 2 sets kStateTouchUseItem3, leaves numItem3 and
		// NUMITEM3 at 1, and collapses the x scale of the imgItem3 object to 0.
		Transform g = gameManager.item1.transform.parent.FindChild("GameObject");
		if(parentName == "Item1"){
			imgItem = "imgItem1";
			gameManager.touchState = TouchState.kStateTouchUseItem1;
			g = gameManager.item1.transform.parent.FindChild("GameObject");
			gameManager.numItem1--;
			PlayerPrefs.SetInt("NUMITEM1",gameManager.numItem1);
		}else if(parentName == "Item2"){
			imgItem = "imgItem2";
			gameManager.touchState = TouchState.kStateTouchUseItem2;
			g = gameManager.item2.transform.parent.FindChild("GameObject");
			gameManager.numItem2--;
			PlayerPrefs.SetInt("NUMITEM2",gameManager.numItem2);
		}else if(parentName == "Item3"){
			imgItem = "imgItem3";
			gameManager.touchState = TouchState.kStateTouchUseItem3;
			g = gameManager.item3.transform.parent.FindChild("GameObject");
			gameManager.numItem3--;
			PlayerPrefs.SetInt("NUMITEM3",gameManager.numItem3);
		}else if(parentName == "Item4"){
			imgItem = "imgItem4";
			gameManager.touchState = TouchState.kStateTouchUseItem4;
			g = gameManager.item4.transform.parent.FindChild("GameObject");
			gameManager.numItem4--;
			PlayerPrefs.SetInt("NUMITEM4",gameManager.numItem4);
		}else if(parentName == "Item5"){
			imgItem = "imgItem5";
			gameManager.touchState = TouchState.kStateTouchUseItem5;
			g = gameManager.item5.transform.parent.FindChild("GameObject");
			gameManager.numItem5--;
			PlayerPrefs.SetInt("NUMITEM5",gameManager.numItem5);
		}else{
			Debug.Log("Invalid name parent item!");
		}
		Animator gAnimator = g.GetComponent<Animator>();
		gAnimator.SetBool("invisible",false);
		
		GameObject img = GameObject.Find(imgItem);
		img.transform.localScale = new Vector3(0,1,1);
	}
	
	public void DestroyBlockByItem1(){
		// Reads the block from GameManager at call time, so blockBeHitted must already point at
		// the block being hit.
		blockBeHitted = GameManager.shareManager.blockBeHitted;
		blockBeHitted.ChangeState(BlockState.kStateDestroyByItem1);
	}
	
	public void PlayAudioItem(){
		if(audioItem != null){
			audioItem.Play();
		}
	}
}
