using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AuotDestroy : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(IEnd());
    }
    IEnumerator IEnd()
    {
        yield return new WaitForSeconds(2);
        DestroyImmediate(this.gameObject);
    }
}
