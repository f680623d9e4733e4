using UnityEngine;

/**
 * When an enemy is hit by a missile, this triggers - boom!
 * Also spawns the explosion effect.
 */
public class DestroyByContact : MonoBehaviour
{
    public GameObject explosion;

    void OnTriggerEnter2D(Collider2D other)
    {
        // The boundary's own trigger is skipped, so touching it destroys neither the boundary nor
        // this object.
        if (other.tag == "Boundary") {
            return;
        }

        // The explosion spawns at this object's pose, then both colliding objects are removed.
        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(other.gameObject);
        Destroy(gameObject);
    }
}
