/*
 * Unity component with small actions on its own game object: hide it through the Animator
 * "invisible" flag, destroy or deactivate it, or play a blast sound.
 */
using UnityEngine;

public class HelperController : MonoBehaviour {
	private GameManager gm;
	public AudioSource audioFireBlast;
	// Use this for initialization
	void Start () {
		gm = GameManager.shareManager;
	}
	
	public void setInvisible(){
		this.GetComponent<Animator>().SetBool("invisible",true);
	}
	
	public void RemoveSelf(){
		Destroy(this.gameObject);
	}
	
	public void DeactiveSelf(){
		this.gameObject.SetActive(false);
	}
	
	public void PlayAudioBlast(){
		audioFireBlast.Play();
	}
}
