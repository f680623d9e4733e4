using UnityEngine;

/**
 * Constant upward movement.
 */
public class Movement : MonoBehaviour {
    public float speed = 10;

	void Start () {
		
	}

	void Update () {
        // Moves speed units per second along local up, independent of frame rate.
        transform.Translate(new Vector2(0f, speed * Time.deltaTime));
	}
}
