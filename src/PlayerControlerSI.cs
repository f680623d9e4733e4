using UnityEngine;

/**
 * Space invaders player.
 */
public class PlayerControlerSI : MonoBehaviour
{
    public float speed = 10;
    /*
     * Minimum distance you want the player from the left
     * Maximum distance you want the player from the right
     */
    public float xMin = -10, xMax = 5;
    public float yMin = 30, yMax = 40;
    public float tilt;
    public GameObject Missile;
    public GameObject ShotSpawn;
    private float nextFire;
    public float fireRate; // seconds between shots
	
	/// <summary>
	/// Movement goes through the Rigidbody2D in the physics step.
	/// </summary>
	void FixedUpdate () {
		// move the character
		float moveHorizontal = Input.GetAxis("Horizontal");
		float moveVertical = Input.GetAxis("Vertical");

		// Movement vector for player.
		Vector3 movement = new Vector3(moveHorizontal, moveVertical, 0f);
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		// Raw axes are not normalised, so diagonal input moves up to √2 faster.
		rb.velocity = movement * speed;		// move it!

		// clamp it
		rb.position = new Vector3(
			Mathf.Clamp(rb.position.x, xMin, xMax),
			Mathf.Clamp(rb.position.y, yMin, yMax),
            19f
		);
	}

    void Update()
    {
        // Holding fire shoots once every fireRate seconds, so a fireRate of 0.25 gives 4 shots a
        // second.
        if(Input.GetButton("Fire1") && (Time.time > nextFire))
        {
            nextFire = Time.time + fireRate;
            Instantiate(Missile, ShotSpawn.transform.position, ShotSpawn.transform.rotation);
        }
    }
}
