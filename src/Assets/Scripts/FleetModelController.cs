/*
 * Shows a fleet's sprite, picked from a table of four direction frames per model number.
 */
using UnityEngine;

public class FleetModelController : MonoBehaviour {
	public SpriteRenderer sr;
	public Sprite[] colors;

	public void SetModel (int num, Directions directions) {
		int colId = 4 * num + (int)directions;
		sr.sprite = colors[colId];
	}
}
