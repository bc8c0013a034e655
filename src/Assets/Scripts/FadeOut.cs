using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Darkens the screen, then loads the scene given to SetLevelName once it is fully dark.
public class FadeOut : MonoBehaviour
{
	public GameObject loading;
	public float fadeTime = 1f;

	float alpha;
	string levelName;

	public void SetLevelName(string name)
	{
		levelName = name;
		gameObject.SetActive(true);
		ShowAlpha();
	}

	// Covers the screen at once (while a save is read), without loading anything yet.
	public void FakeLoad()
	{
		gameObject.SetActive(true);
		alpha = 1f;
		ShowAlpha();
		loading.SetActive(true);
	}

	void Update()
	{
		if (levelName == null)
		{
			return;
		}
		// Alpha rises by deltaTime / fadeTime, so with fadeTime 1 the screen is fully dark after
		// about one second.
		alpha += Time.deltaTime / fadeTime;
		ShowAlpha();
		if (alpha >= 1f)
		{
			string name = levelName;
			// Cleared before loading so later frames return early instead of loading the scene
			// again.
			levelName = null;
			SceneManager.LoadScene(name);
		}
	}

	void ShowAlpha()
	{
		alpha = Mathf.Clamp(alpha, 0f, 1f);
		Image image = GetComponent<Image>();
		Color color = image.color;
		image.color = new Color(color.r, color.g, color.b, alpha);
	}
}
