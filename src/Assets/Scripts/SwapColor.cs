using UnityEngine;

/// <summary>
/// Change FusionKill to faction' style.
/// </summary>
public class SwapColor : MonoBehaviour
{

    public SpriteRenderer sr;

    public void Show(int colorStyle)
    {
        if (!sr)
            sr = GetComponent<SpriteRenderer>();
        sr.material.SetTexture("_SwapTex", Informations.factionTextures[colorStyle]);
    }
}
