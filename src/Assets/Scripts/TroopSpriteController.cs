/*
 * Draws a troop's map sprite for a faction and facing, and plays two short overlay effects on a
 * child renderer: a 0.1 s white flash, and a black fade that hides the main sprite while it runs.
 */
using UnityEngine;
using System.Collections;

public class TroopSpriteController : MonoBehaviour
{
    public SpriteRenderer whiteRender;
    public Sprite[] whites, sprites;

    public void Show(int fa, Directions dir)
    {
        whiteRender.gameObject.SetActive(false);
        Faction f = Informations.Instance.GetFaction(fa);
        // sprites holds four entries per color style, indexed by direction inside each block:
        // colorStyle 2 facing direction 1 uses index 9.
        int id = (int)dir + f.colorStyle * 4;
        GetComponent<SpriteRenderer>().sprite = sprites[id];
    }

    public IEnumerator ShowWhite(Directions dir)
    {
        whiteRender.gameObject.SetActive(true);
        whiteRender.GetComponent<SpriteRenderer>().color = Color.white;
        whiteRender.GetComponent<SpriteRenderer>().sprite = whites[(int)dir];
        yield return new WaitForSeconds(0.1f);
        whiteRender.gameObject.SetActive(false);
    }

    public IEnumerator ShowHiden(Directions dir)
    {
        GetComponent<SpriteRenderer>().enabled = false;
        whiteRender.gameObject.SetActive(true);
        whiteRender.GetComponent<SpriteRenderer>().color = Color.black;
        whiteRender.GetComponent<SpriteRenderer>().sprite = whites[(int)dir];
        // Alpha steps 0.8, 0.6, 0.4, 0.2, 0 at 0.01 s intervals, holds 0.1 s, then rises from 0 to
        // 0.8 before the overlay is hidden and the main sprite shown again.
        for (int i = 4; i >= 0; i--)
        {
            yield return new WaitForSeconds(0.01f);
            whiteRender.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, i * 0.2f);
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.01f);
            whiteRender.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, i * 0.2f);
        }
        whiteRender.gameObject.SetActive(false);
        GetComponent<SpriteRenderer>().enabled = true;
    }
}
