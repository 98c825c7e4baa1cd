using UnityEngine;

public class vetoavainscript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Random start angle from 0 to 359 degrees.
        transform.Rotate(0, Random.Range(0, 360), 0);
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(0, Time.deltaTime + 4, 0);
	}
}
