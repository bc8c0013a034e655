/*
 * Helpers used during another side's turn: one coroutine shows a commander's tactic banner and
 * then a short speech, another moves a target troop to the side whose turn it is, and a check
 * tells whether a map point is revealed to a troop's side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public partial class BattleOtherTurnState : BattleState
{
	IEnumerator ITacticNameShow(int commander)
	{
		Commander co = Informations.Instance.GetCommander(commander);
		owner.TPClear(owner.sideTurn[owner.currentSide]);
		// The Y scale starts at 0 so that ScaleTo opens the banner vertically; it stays open 2
		// seconds, then closes over 0.1 seconds before it is hidden.
		owner.tacticsShow.GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);
		owner.tacticsShow.gameObject.SetActive(true);
		owner.tacticsShow.Show(commander);
		owner.tacticsShow.GetComponent<RectTransform>().ScaleTo(new Vector3(1, 1, 1), 0.1f);
		yield return new WaitForSeconds(2f);
		owner.tacticsShow.GetComponent<RectTransform>().ScaleTo(new Vector3(1, 0, 1), 0.1f);
		yield return new WaitForSeconds(0.1f);
		owner.tacticsShow.gameObject.SetActive(false);
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commander,
			LanguageCollect.Instance.GetMenuName(co.tacticsSpeaking), true));
	}
	IEnumerator Betray(Troop target, int time)
	{
		yield return StartCoroutine(target.AddEffect(new TroopEffect((int)TroopEffects.Discontent, time)));//不忠诚debuff
		// Side and faction follow whose turn it is; a side matching no case leaves tempFaction
		// unchanged.
		target.tempSide = owner.sideTurn[owner.currentSide];
		switch (target.tempSide)
		{
			case Sides.Player:
				target.tempFaction = owner.playerFactionId;
				break;
			case Sides.PlayerAid:
				target.tempFaction = owner.playerAidFactionId;
				break;
			case Sides.Enemy:
				target.tempFaction = owner.enemyFactionId;
				break;
			case Sides.EnemyAid:
				target.tempFaction = owner.enemyAidFactionId;
				break;
		}
		// Dive is removed before ReActive and ShowDirect, and fog is then rechecked because the
		// troop's side changed.
		if (target.EffectListContain((int)TroopEffects.Dive))
		{
			yield return StartCoroutine(target.RemoveDive());
		}
		target.ReActive();
		yield return StartCoroutine(target.ShowDirect());
		owner.CheckFog();
	}
	bool CheckDisCover(Troop troop, Point point)
	{
		bool disCover = false;
		// Points that fail CheckPoint give false; player sides read discover, enemy sides read
		// enemyDiscover, and any other side gives false.
		if (owner.CheckPoint(point))
		{
			MapTile goTile = owner.GetTile(point);
			if (troop.Side == Sides.Player || troop.Side == Sides.PlayerAid)
			{
				if (goTile.discover)
				{
					disCover = true;
					return disCover;
				}
			}
			if (troop.Side == Sides.Enemy || troop.Side == Sides.EnemyAid)
			{
				if (goTile.enemyDiscover)
				{
					disCover = true;
				}
			}
		}
		return disCover;
	}
}
