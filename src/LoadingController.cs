/*
 * Loads the game scene chosen from the stored LEVELPLAY asynchronously and copies load progress
 * onto a slider each frame until loading finishes. A missing LEVELPLAY reads as 0 and falls in the
 * first range, so GameScene is loaded.
 */
using UnityEngine;
using System.Collections;

public class LoadingController : MonoBehaviour {
	public UISlider loadingBar;
	AsyncOperation async;
	
	// Use this for initialization
	IEnumerator Start () {
		Debug.Log("BEGIN LOADING");
		int level = PlayerPrefs.GetInt("LEVELPLAY");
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
		async = Application.LoadLevelAsync (sceneName);
	    yield return 0;
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log("BEGIN UPDATE!");
	    // async stays null until Start has begun the load.
	    if (async != null) {
			Debug.Log("async not null!");
	      if (!async.isDone) {
	        Debug.Log("Loading...!");
			loadingBar.value = async.progress;
	      }
	    }else{
			Debug.Log("Async is null!");
		}
	}
}
