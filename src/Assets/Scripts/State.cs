/*
 * Base for one state: Enter adds its listeners and Exit removes them.
 */
using UnityEngine;

public abstract class State : MonoBehaviour
{
	public virtual void Enter()
	{
		AddListeners();
	}

	public virtual void Exit()
	{
		RemoveListeners();
	}

	protected virtual void AddListeners()
	{
	}

	protected virtual void RemoveListeners()
	{
	}
}
