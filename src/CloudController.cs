/*
 * Hides map clouds according to saved progress when the scene starts, and can animate a single
 * cloud open for a newly unlocked level. In lsCloud, index i belongs to the level threshold 6+5i
 * for i up to 8, and index 9 belongs to level 50.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudController : MonoBehaviour {
	
	public List<Transform> lsCloud;
	// Use this for initialization
	void Start () {
		RemoveCloud();
	}
	
	/// <summary>
	/// The levelLock values 6, 11, and so on up to 46, then 50, map to indices 0 through 9, and the
	/// chosen cloud's Animator gets isLocked false.
	/// </summary>
	public void RunAnimationCloudOff(int levelLock) {
		int index = 0;
		if(levelLock == 6) {
			index = 0;
		} else 	if(levelLock == 11) {
			index = 1;
		} else 	if(levelLock == 16) {
			index = 2;
		} else 	if(levelLock == 21) {
			index = 3;
		} else 	if(levelLock == 26) {
			index = 4;
		} else 	if(levelLock == 31) {
			index = 5;
		} else 	if(levelLock == 36) {
			index = 6;
		} else 	if(levelLock == 41) {
			index = 7;
		} else 	if(levelLock == 46) {
			index = 8;
		} else 	if(levelLock == 50) {
			index = 9;
		} else {
			Debug.Log("LEVEL LOCK BI SAI!");
		}
		
		Animator anim = lsCloud[index].GetComponent<Animator>();
		anim.SetBool("isLocked", false);
	}
	
	/// <summary>
	/// NEWLEVEL picks the highest threshold reached, and clouds 0 through numberCloud are hidden; a
	/// nonzero unlock hides one fewer. Example: NEWLEVEL 23 with unlock 0 gives numberCloud 3,
	/// hiding clouds 0 to 3; with unlock 1, only clouds 0 to 2 are hidden. Below 6, or from 6 to 10
	/// with unlock set, nothing is hidden.
	/// </summary>
	public void RemoveCloud() {
		int newLevel = PlayerPrefs.GetInt("NEWLEVEL");
		int unlock = PlayerPrefs.GetInt("unlock");
		int numberCloud = -1;
		
		if(newLevel >= 50) {
			if(unlock == 0) {
				numberCloud = 9;
			} else {
				numberCloud = 8;
			}
		} else if(newLevel >= 46) {
			if(unlock == 0) {
				numberCloud = 8;
			} else {
				numberCloud = 7;
			}
		} else if(newLevel >= 41) {
			if(unlock == 0) {
				numberCloud = 7;
			} else {
				numberCloud = 6;
			}
		} else if(newLevel >= 36) {
			if(unlock == 0) {
				numberCloud = 6;
			} else {
				numberCloud = 5;
			}
		} else if(newLevel >= 31) {
			if(unlock == 0) {
				numberCloud = 5;
			} else {
				numberCloud = 4;
			}
		} else if(newLevel >= 26) {
			if(unlock == 0) {
				numberCloud = 4;
			} else {
				numberCloud = 3;
			}
		} else if(newLevel >= 21) {
			if(unlock == 0) {
				numberCloud = 3;
			} else {
				numberCloud = 2;
			}
		} else if(newLevel >= 16) {
			if(unlock == 0) {
				numberCloud = 2;
			} else {
				numberCloud = 1;
			}
		} else if(newLevel >= 11) {
			if(unlock == 0) {
				numberCloud = 1;
			} else {
				numberCloud = 0;
			}
		} else if(newLevel >= 6) {
			if(unlock == 0) {
				numberCloud = 0;
			}
		}
		
		if(numberCloud != -1) {
			// lsCloud needs at least ten entries once NEWLEVEL reaches 50.
			for(int i=0; i<=numberCloud; i++) {
				lsCloud[i].gameObject.SetActive(false);
			}
		}
	}
}
