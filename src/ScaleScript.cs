using UnityEngine;

public class ScaleScript : MonoBehaviour {

	MapCreator creator;
	// Use this for initialization
	void Start () {
		creator = GameObject.FindObjectOfType<MapCreator>();
		float tempX =  creator.scaleX;// tự động lấy
		float tempY =  creator.scaleY;
		Debug.Log(tempX);
		Vector3 tempScale = transform.localScale;
		// Only x follows the screen width ratio. y keeps the prefab's own scale, and z is forced
		// to 1.
		transform.localScale = new Vector3(tempScale.x * tempX, tempScale.y, 1);// chỉ thay đổi trục x
	}
}
