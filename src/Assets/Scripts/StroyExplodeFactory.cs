/*
 * Keeps spawning explosion prefabs at random spots within a 960 by 540 area of this UI element
 * until isStop is set, waiting 0.05 to 0.2 seconds between spawns.
 */
using UnityEngine;
using System.Collections;

public class StroyExplodeFactory : MonoBehaviour {
	public bool isStop;

	void Start () {
		isStop = false;
		StartCoroutine(ICreate ());
	}

	private IEnumerator ICreate() {
		Vector2 position = new Vector2(Random.Range(-480, 480), Random.Range(-270, 270));
		string kind = "Prefabs/UI/StartGame/explodeL";
		// Integer Random.Range excludes 100, so values 31 to 99 choose the small explosion: about
		// 69 spawns in 100 are small and 31 are large.
		if(Random.Range(0, 100) > 30) {
			kind = "Prefabs/UI/StartGame/explodeS";
		}
		GameObject explosion = (GameObject)GameObject.Instantiate(Resources.Load(kind));
		explosion.transform.SetParent(this.GetComponent<RectTransform>(), false);
		explosion.GetComponent<RectTransform>().anchoredPosition = position;
		float time = Random.Range(0.05f, 0.2f);
		yield return new WaitForSeconds(time);
		if(!isStop) {
			// Each spawn starts the next one and waits on it, so the chain of coroutines grows
			// until isStop ends it.
			yield return StartCoroutine(ICreate());
		}
	}

}
