// Interpolation curves: value runs from 0 to 1 and the result from start to end.
public static class EasingEquations
{
	public static float EaseInQuad(float start, float end, float value)
	{
		// end now holds the span; start 2, end 6, value 0.5 gives 4 * 0.25 + 2 = 3.
		end -= start;
		return end * value * value + start;
	}
}
