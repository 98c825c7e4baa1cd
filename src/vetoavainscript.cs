using UnityEngine;

public class vetoavainscript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Random start angle from 0 to 359 degrees.
        transform.Rotate(0, Random.Range(0, 360), 0);
	}
	
	// Update is called once per frame
	void Update () {
        // 240 degrees a second, which is 4 a frame at the game's 60 frames a second.
        transform.Rotate(0, Time.deltaTime * 240, 0);
	}
}
