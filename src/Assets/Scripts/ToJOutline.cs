using UnityEngine;

// Outline effect of a text: draws the text again in effectColor around itself.
public class ToJOutline : MonoBehaviour
{
	/// <summary>
	/// This class only holds the color; nothing here draws anything.
	/// </summary>
	public Color32 effectColor;
}
