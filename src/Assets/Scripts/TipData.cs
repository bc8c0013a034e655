/*
 * Writes a title and a value string into two Text fields; TextListTip fills one per row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipData : MonoBehaviour
{
    public Text title;
    public Text count;
    public void Show(string t, string c)
    {
        title.text = t;
        count.text = c;
    }
}
