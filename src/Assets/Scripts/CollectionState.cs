/*
 * Base for collection screen states, caching the CollectionController on the same GameObject.
 */
using UnityEngine;

public class CollectionState : State
{
	protected CollectionController owner;

	protected virtual void Awake()
	{
		owner = GetComponent<CollectionController>();
	}
}
