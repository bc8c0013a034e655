/*
 * Picks the renderer's sprite by index from the colors array.
 */
using UnityEngine;

public class PlanetModelController : MonoBehaviour
{
	public SpriteRenderer sr;

	public Sprite[] colors;

	public void SetColor(int num)
	{
		this.sr.sprite = this.colors[num];
	}
}
