/*
 * State machine for the collection screen: Start enters CollectionInitState, and SetMousePosition
 * stores the latest screen position.
 */
using UnityEngine;

public class CollectionController : StateMachine
{
	public CollectUIController collectCtrl;
	public GameObject fadeIn;
	public FadeOut fadeOut;
	public Vector2 mousePosition;

	void Start()
	{
		ChangeState<CollectionInitState>();
	}

	public void SetMousePosition(Vector2 screenPosition)
	{
		mousePosition = screenPosition;
	}
}
