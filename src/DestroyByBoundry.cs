using UnityEngine;

/**
 * Simple destroying script that destroys objects when they leave the boundary.
 */
public class DestroyByBoundry : MonoBehaviour
{
	/// <summary>
	/// Any collider that leaves this trigger is destroyed, whatever its tag.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
	{
		Destroy(other.gameObject);
	}
}
