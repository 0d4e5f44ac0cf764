using UnityEngine;

public class ExitButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Places the button 20 units below the main camera at start; it does not follow the camera
        // afterwards.
        transform.position = Camera.main.transform.position + new Vector3(0, -20, 0);
	}
}
