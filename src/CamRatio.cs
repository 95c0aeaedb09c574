/*
 * Sets the attached camera's aspect to targetRatio, 9:16 by default, at start.
 */
using UnityEngine;

public class CamRatio : MonoBehaviour {
	public float targetRatio = 9.0f / 16.0f;
	// Use this for initialization
	void Start () {
		Camera cam = GetComponent<Camera>(); 
 
        cam.aspect = targetRatio;
	}
}
