using UnityEngine;
using System.Collections;

// The Story scene: the opening's explosions play for a while (or until any button), then the campaign map loads.
public class StoryController : MonoBehaviour {
	public StroyExplodeFactory explodeFactory;
	public FadeOut fadeOut;
	public float storyTime = 6f;

	void Start () {
		StartCoroutine(IPlay());
	}

	private IEnumerator IPlay() {
		float end = Time.time + storyTime;
		// Ends storyTime seconds after start (6 by default) or on any button from player 0,
		// whichever comes first.
		yield return new WaitUntil(() => Time.time >= end || Rewired.ReInput.players.GetPlayer(0).GetAnyButtonDown());
		explodeFactory.isStop = true;
		fadeOut.SetLevelName("Strategy");
	}
}
