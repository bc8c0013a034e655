/*
 * Each call fetches or adds the object's Tweener and starts one of four channels, indexed by the
 * constants, from the transform's current value. Tweener.Update advances every playing channel by
 * the frame time and writes the eased value back until that channel reaches its end. Channels run
 * independently, so a move and a scale can overlap, while a second call on the same channel
 * restarts it from wherever the value now is.
 */
using UnityEngine;

// Moves and scales a transform over the next frames instead of at once.
// Each object gets one Tweener; a new move (or scale, or anchor move) replaces the one still running.
public static class TransformAnimationExtensions
{
	const int Position = 0;
	const int LocalPosition = 1;
	const int Scale = 2;
	const int Anchor = 3;

	public static void MoveTo(this Transform t, Vector3 position, float duration)
	{
		GetTweener(t).Play(Position, t.position, position, duration);
	}

	public static void MoveToLocal(this Transform t, Vector3 position, float duration)
	{
		GetTweener(t).Play(LocalPosition, t.localPosition, position, duration);
	}

	public static void ScaleTo(this Transform t, Vector3 scale, float duration)
	{
		GetTweener(t).Play(Scale, t.localScale, scale, duration);
	}

	public static void AnchorTo(this RectTransform t, Vector2 position, float duration)
	{
		// Only this channel passes the RectTransform, which Tweener keeps in rect so Step can
		// write anchoredPosition.
		GetTweener(t).Play(Anchor, t.anchoredPosition, position, duration, t);
	}

	static Tweener GetTweener(Transform t)
	{
		Tweener tweener = t.GetComponent<Tweener>();
		if (tweener == null)
		{
			tweener = t.gameObject.AddComponent<Tweener>();
		}
		return tweener;
	}

	class Tweener : MonoBehaviour
	{
		RectTransform rect;
		bool[] playing = new bool[4];
		Vector3[] from = new Vector3[4];
		Vector3[] to = new Vector3[4];
		float[] time = new float[4];
		float[] duration = new float[4];

		public void Play(int channel, Vector3 start, Vector3 end, float seconds, RectTransform rectTarget = null)
		{
			if (rectTarget != null)
			{
				rect = rectTarget;
			}
			from[channel] = start;
			to[channel] = end;
			time[channel] = 0f;
			duration[channel] = seconds;
			playing[channel] = true;
			// A zero or negative duration lands at once: Step sees no positive duration, keeps k
			// at 1, writes the end value and stops the channel.
			if (seconds <= 0f)
			{
				Step(channel, 0f);
			}
		}

		void Update()
		{
			for (int i = 0; i < 4; i++)
			{
				if (playing[i])
				{
					Step(i, Time.deltaTime);
				}
			}
		}

		void Step(int channel, float deltaTime)
		{
			time[channel] += deltaTime;
			float k = 1f;
			if (duration[channel] > 0f)
			{
				// k is the elapsed share of the duration, e.g. 0.2 s into 0.8 s gives 0.25, and it
				// is held at 1 once time passes the duration.
				k = Mathf.Clamp(time[channel] / duration[channel], 0f, 1f);
			}
			Vector3 a = from[channel];
			Vector3 b = to[channel];
			Vector3 value = new Vector3(EasingEquations.EaseInQuad(a.x, b.x, k), EasingEquations.EaseInQuad(a.y, b.y, k), EasingEquations.EaseInQuad(a.z, b.z, k));
			switch (channel)
			{
				case Position:
					transform.position = value;
					break;
				case LocalPosition:
					transform.localPosition = value;
					break;
				case Scale:
					transform.localScale = value;
					break;
				case Anchor:
					// z is dropped here; the anchor start and end came in as Vector2 values
					// widened with z = 0.
					rect.anchoredPosition = new Vector2(value.x, value.y);
					break;
			}
			if (k >= 1f)
			{
				playing[channel] = false;
			}
		}
	}
}
