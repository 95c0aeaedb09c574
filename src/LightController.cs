using UnityEngine;

public class LightController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins in place about the z axis at 100 degrees per second, frame-rate independent.
		transform.RotateAround (transform.position,Vector3.forward, 100 * Time.deltaTime);
	}
}
