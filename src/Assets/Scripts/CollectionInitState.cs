/*
 * Opening collection state: it shows the fade-in, starts the collection music, enables the
 * collection UI, waits for InitShow to finish and then switches to CollectionMainState.
 */
using UnityEngine;
using System.Collections;

public class CollectionInitState : CollectionState
{
    public override void Enter()
    {
        base.Enter();
        owner.fadeIn.SetActive(true);
        StartCoroutine(Init());
    }

    //初始化方法
    IEnumerator Init()
    {
        SoundController.Instance.PlayBackgroundMusic("Music/Collection");
        owner.collectCtrl.gameObject.SetActive(true);
        yield return StartCoroutine(owner.collectCtrl.InitShow());
        owner.ChangeState<CollectionMainState>();
    }

}
