using System.Collections;
using UnityEngine;

// Removes a finished effect object after it has played for a while.
public class SetDestroy : MonoBehaviour
{
	/// <summary>
	/// Does nothing unless started with StartCoroutine; time counts in scaled seconds.
	/// </summary>
	public IEnumerator IEnd(float time)
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
