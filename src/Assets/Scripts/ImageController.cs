using UnityEngine;
using UnityEngine.UI;

// Shows one sprite out of a numbered set (flags, icons, ...): spritePath is the set's Resources path prefix.
public class ImageController : MonoBehaviour
{
	public string spritePath;

	public void Show(int id)
	{
		// The resource name is the prefix with the id appended directly, with no separator.
		GetComponent<Image>().sprite = Resources.Load<Sprite>(spritePath + id);
		gameObject.SetActive(true);
	}
}
