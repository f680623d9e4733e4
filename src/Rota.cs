using UnityEngine;

public class Rota : MonoBehaviour {
	public float speed=1f;
	
	// Update is called once per frame
	void Update () {
		// Speed 1 turns -2 degrees per second about Y, whatever the frame rate.
		transform.Rotate(0f, -speed*2f*Time.deltaTime, 0f);
	}
}
