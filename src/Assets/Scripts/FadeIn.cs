/*
 * Keeps the attached Image fully opaque for about two seconds after it is enabled, then fades its
 * alpha to zero over two more seconds and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour {
    float timeTick;
    Color baseColor;

    private void OnEnable()
    {
        timeTick = 3f;
        baseColor = GetComponent<Image>().color;
        GetComponent<Image>().color = new Color(baseColor.r,baseColor.g,baseColor.b, 1f);
    }
    // Update is called once per frame
    void Update () {
		if(timeTick>0)
        {
            timeTick -= Time.deltaTime*0.5f;
            // timeTick starts at 3 but is clamped to 2 on the first frame and drops 0.5 per
            // second. From 2 down to 1 the alpha stays full; from 1 down to 0 the alpha equals
            // timeTick.
            timeTick = Mathf.Clamp(timeTick, 0f, 2f);

            if(timeTick>1)
            {
                GetComponent<Image>().color = new Color(baseColor.r, baseColor.g, baseColor.b, 1f);
            }
            else
            {
                GetComponent<Image>().color = new Color(baseColor.r, baseColor.g, baseColor.b, timeTick);
            }

        }
        else
        {
            gameObject.SetActive(false);
        }
	}
}
