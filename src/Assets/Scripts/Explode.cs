/*
 * Destroys its own GameObject half a second after Start, through a one-shot coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explode : MonoBehaviour {
	// Use this for initialization
	void Start () {
		StartCoroutine(IExplode());
	}
	
	private IEnumerator IExplode()
	{
		yield return new WaitForSeconds(0.5f);
		Object.Destroy(this.gameObject);
	}
}
