/*
 * Drives the main collection screen: each button click starts a coroutine that plays a sound,
 * waits 0.2 seconds, then calls the matching method on the owner's collection controller. The
 * inState flag is the shared gate. Enter sets it and Exit clears it. Every coroutine also clears
 * it while waiting, so clicks or right-mouse presses arriving during that pause do nothing. The
 * selection coroutines set it back afterwards, while the exit coroutine leaves it cleared, removes
 * listeners and asks the fade-out to load StartGame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CollectionMainState : CollectionState
{
	/// <summary>
	/// True only while this state is active and no click coroutine is mid-wait; Update and every
	/// coroutine check it before acting.
	/// </summary>
	private bool inState;

	public override void Enter()
	{
		base.Enter();
		inState = true;
	}

	public override void Exit()
	{
		inState = false;
		base.Exit();
	}

	protected override void AddListeners()
	{
		owner.collectCtrl.exitButton.onClick.AddListener(delegate
		{
			StartCoroutine(IExit());
		});
        
		owner.collectCtrl.heroButton.onClick.AddListener(delegate
		{
			StartCoroutine(IChooseHero());
		});
        
		owner.collectCtrl.unitButton.onClick.AddListener(delegate
		{
			StartCoroutine(IChooseUnit());
		});
        
		owner.collectCtrl.eventButton.onClick.AddListener(delegate
		{
			StartCoroutine(IChooseEvent());
		});
        
		owner.collectCtrl.heroDataButton.onClick.AddListener(delegate
		{
			StartCoroutine(IHeroData());
		});
        
		owner.collectCtrl.storyButton.onClick.AddListener(delegate
		{
			StartCoroutine(IHeroStory());
		});
        
		for (var i = 0; i < Informations.commanderCollectionCount; i++)
		{
			// Copies the loop index so each closure keeps its own value; capturing i directly
			// would give every button the final loop count.
			var order = i;

			owner.collectCtrl.heroButtons[i].onClick.AddListener(delegate
			{
				StartCoroutine(IShowHero(order));
			});
		}
        
		for (var i = 0; i < Informations.unitCollectionCount; i++)
		{
			var order = i;

			owner.collectCtrl.unitButtons[i].onClick.AddListener(delegate
			{
				StartCoroutine(IShowUnit(order));
			});
		}
        
		for (var i = 0; i < Informations.eventCollectionCount; i++)
		{
			var order = i;

			owner.collectCtrl.eventButtons[i].onClick.AddListener(delegate
			{
				StartCoroutine(IShowEvent(order));
			});
		}
	}

	/// <summary>
	/// Clears only the six fixed buttons; the per-entry hero, unit and event buttons keep the
	/// listeners added in AddListeners.
	/// </summary>
	protected override void RemoveListeners()
	{
		owner.collectCtrl.exitButton.onClick.RemoveAllListeners();
		owner.collectCtrl.heroButton.onClick.RemoveAllListeners();
		owner.collectCtrl.unitButton.onClick.RemoveAllListeners();
		owner.collectCtrl.eventButton.onClick.RemoveAllListeners();
		owner.collectCtrl.heroDataButton.onClick.RemoveAllListeners();
		owner.collectCtrl.storyButton.onClick.RemoveAllListeners();
	}

	private void Update()
	{
		if (inState == false)
		{
			return;
		}

		// Right mouse acts as a shortcut for the exit button: it calls Click on that button's
		// CommonButton and starts IExit directly, and the inState check above stops repeats once
		// exiting has begun.
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") == true)
		{
			owner.collectCtrl.exitButton.GetComponent<CommonButton>().Click();
			StartCoroutine(IExit());
		}
	}

	private IEnumerator IExit()
	{
		if (inState == true)
		{
			// Not restored afterwards, so after an exit this state handles no further input.
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2F);
			owner.fadeOut.SetLevelName("StartGame");
		}
    }

	private IEnumerator IChooseHero()
	{
		if (inState == true)
		{
			// Cleared for the 0.2 second wait, so a second click, for example on unit within 0.2 s
			// of hero, finds inState false and its coroutine ends without doing anything.
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2F);
			owner.collectCtrl.ChooseHero();
			inState = true;
		}
    }

	private IEnumerator IChooseUnit()
	{
		if (inState == true)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2F);
			owner.collectCtrl.ChooseUnit();
			inState = true;
		}
    }
    
	private IEnumerator IChooseEvent()
	{
		if (inState == true)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2F);
			owner.collectCtrl.ChooseEvent();
			inState = true;
		}
    }
    
	private IEnumerator IHeroData()
	{
		if (inState == true)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2F);
			owner.collectCtrl.ShowHeroData();
			inState = true;
		}
    }
    
	private IEnumerator IHeroStory()
	{
		if (inState == true)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2F);
			owner.collectCtrl.ShowHeroStory();
			inState = true;
		}
    }
    
	private IEnumerator IShowHero(int order)
	{
		if (inState == true)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2F);
			owner.collectCtrl.ShowHero(order);
			inState = true;
		}
    }
    
	private IEnumerator IShowUnit(int order)
	{
		if (inState == true)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2F);
			owner.collectCtrl.ShowUnit(order);
			inState = true;
		}
    }
    
	private IEnumerator IShowEvent(int order)
	{
		if (inState == true)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2F);
			owner.collectCtrl.ShowEvent(order);
			inState = true;
		}
    }
}
