/*
 * Spawns explosion prefabs at random points under its own RectTransform, one after another with
 * random gaps, until isStop is set. Each round nests a fresh coroutine inside the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplodeFactory : MonoBehaviour {
	public bool isStop;
	// Use this for initialization
	void Start () {
		isStop= false;
		StartCoroutine(ICreate());
	}
	
	private IEnumerator ICreate()
	{
		// Integer Range excludes its maximum, so x falls in -240..239 and y in -80..79.
		Vector2 pos=new Vector2(Random.Range(-240,240),Random.Range(-80,80));
		string prefab="Prefabs/UI/StartGame/explodeL";
		// Draws of 31–99 pick the small prefab, so 69 of 100 draws are small.
		if(Random.Range(0,100)>30)prefab="Prefabs/UI/StartGame/explodeS";
		GameObject obj=Instantiate(Resources.Load(prefab)) as GameObject;
		obj.transform.SetParent(this.GetComponent<RectTransform>(),false);
		obj.GetComponent<RectTransform>().anchoredPosition=pos;
		float delay=Random.Range(0.05f,0.3f);
		yield return new WaitForSeconds(delay);
		// The flag is checked only after the wait, so setting it stops the next spawn.
		if(!isStop)yield return StartCoroutine(ICreate());
	}
}
