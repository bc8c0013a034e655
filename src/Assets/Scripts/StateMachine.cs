/*
 * Keeps one current State; ChangeState gets or adds that component here, and Transition exits the
 * old state, then enters the new one only if Exit left it current.
 */
using UnityEngine;

public class StateMachine : MonoBehaviour
{
	protected State currentState;

	public State CurrentState
	{
		get { return currentState; }
	}

	public void ChangeState<T>() where T : State
	{
		T target = GetComponent<T>();
		if (target == null)
		{
			target = gameObject.AddComponent<T>();
		}
		Transition(target);
	}

	void Transition(State value)
	{
		if (currentState == value)
		{
			return;
		}
		State previous = currentState;
		currentState = value;
		if (previous != null)
		{
			previous.Exit();
		}
		if (currentState == value && value != null)
		{
			value.Enter();
		}
	}
}
