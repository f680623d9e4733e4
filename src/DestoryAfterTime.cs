/*
 * Destroys its own game object a set number of seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Missile destruction.
 */
public class DestoryAfterTime : MonoBehaviour
{
    public float destroyAfterSeconds;
	private void Start()
	{
	    StartCoroutine(DestroyAfter(destroyAfterSeconds));
	}

    IEnumerator DestroyAfter(float time)
    {
        // This is scaled game time, so pausing delays the destruction.
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
