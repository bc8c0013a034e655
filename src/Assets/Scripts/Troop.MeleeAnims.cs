/*
 * Plays the battle animations for a troop's attacks, as coroutines that yield until each visual
 * step has finished: projectile flight, bombard or siege volleys, squad melee lunges, and single
 * strikes by a large unit. Each runs only when the attacker's tile (or, except for projectiles,
 * the target's tile) has `discover` set, and otherwise ends at once. Attack outcomes arrive as
 * numeric hit codes that choose a hit flash, an evade text or a counter text. Before the target's
 * `HurtAnim` is awaited, the target's `teamHurts` is filled with the indices of the sprites that
 * were struck. `ITeamCombatWeapon` and `IBigCombatWeapon` draw the weapon swing and are started by
 * the projectile and melee routines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Troop : MonoBehaviour
{
	/// <summary>
	/// Flies a missile to the nearest sprite or hurt point of this troop, then shows the result
	/// selected by `hitReport`: 0 overshoots, 1 is a hit, 2 shows ability 13's text and this
	/// troop's weapon. The missile is destroyed at the end whether or not the tile is discovered,
	/// so callers hand over ownership of it.
	/// </summary>
	private IEnumerator IMissle(GameObject missle, int hitReport)
	{
		if (battleCtrl.GetTile(point).discover)
		{
			Vector3 vector = new Vector3(0f, 0f, 0f);
			// Only candidates closer than 10 local units are chosen; if none is, the target stays
			// at the local origin and sprite 0.
			float minDistance = 10f;
			int spriteNum = 0;
			TroopAnimPoint anim = Informations.Instance.GetTroopAnim(unit.Model);
			if (unit.Team)
			{
				// Keeping the world position and re-parenting puts the missile in the same local
				// space as the unit sprites, so the distances below compare like with like.
				missle.transform.SetParent(spriteBack.transform, worldPositionStays: true);
				int number = GetNumber();
				for (int i = 0; i < number; i++)
				{
					if (Vector2.Distance(missle.transform.localPosition, unitTransforms[i].localPosition) < minDistance)
					{
						minDistance = Vector2.Distance(missle.transform.localPosition, unitTransforms[i].localPosition);
						vector = unitTransforms[i].localPosition;
						spriteNum = i;
					}
				}
				// On a hit, the chosen sprite is recorded once in `teamHurts`, and duplicates are
				// skipped.
				if (hitReport == 1 && !teamHurts.Contains(spriteNum))
				{
					teamHurts.Add(spriteNum);
				}
			}
			else
			{
				// A troop that is not a squad has one sprite, so the missile aims at the nearest
				// hurt point for the facing. `spriteNum` stays 0 for the flash below.
				missle.transform.SetParent(unitTransforms[0], worldPositionStays: true);
				// The south list's count bounds the loop for every facing, so each other
				// hurt-point list needs at least that many entries.
				int count = anim.hurtPointS.Count;
				switch (dir)
				{
				case Directions.South:
					for (int j = 0; j < count; j++)
					{
						if (Vector2.Distance(missle.transform.localPosition, anim.hurtPointS[j]) < minDistance)
						{
							minDistance = Vector2.Distance(missle.transform.localPosition, anim.hurtPointS[j]);
							vector = anim.hurtPointS[j];
						}
					}
					break;
				case Directions.East:
					for (int j = 0; j < count; j++)
					{
						if (Vector2.Distance(missle.transform.localPosition, anim.hurtPointE[j]) < minDistance)
						{
							minDistance = Vector2.Distance(missle.transform.localPosition, anim.hurtPointE[j]);
							vector = anim.hurtPointE[j];
						}
					}
					break;
				case Directions.North:
					for (int j = 0; j < count; j++)
					{
						if (Vector2.Distance(missle.transform.localPosition, anim.hurtPointN[j]) < minDistance)
						{
							minDistance = Vector2.Distance(missle.transform.localPosition, anim.hurtPointN[j]);
							vector = anim.hurtPointN[j];
						}
					}
					break;
				case Directions.West:
					{
						for (int j = 0; j < count; j++)
						{
							if (Vector2.Distance(missle.transform.localPosition, anim.hurtPointW[j]) < minDistance)
							{
								minDistance = Vector2.Distance(missle.transform.localPosition, anim.hurtPointW[j]);
								vector = anim.hurtPointW[j];
							}
						}
						break;
					}
				}
			}
			// A miss overshoots by a fifth of the offset. For example, a missile at (0,0) aimed at
			// (1,0) flies to (1.2,0).
			if (hitReport == 0)
			{
				vector.x += (vector.x - missle.transform.localPosition.x) / 5f;
				vector.y += (vector.y - missle.transform.localPosition.y) / 5f;
			}
			Vector3 to = vector - missle.transform.localPosition;
			to.z = 0f;
			// Points the sprite's up axis along the flight direction. z is zeroed so the rotation
			// stays in the 2D plane.
			missle.transform.rotation = Quaternion.FromToRotation(Vector3.up, to);
			// Speed is a constant 5 local units per second. For example, a 1.2 unit flight takes
			// 0.24 s, and the coroutine waits exactly that long before showing the outcome.
			float seconds = Vector2.Distance(missle.transform.localPosition, vector) / 5f;
			missle.transform.MoveToLocal(vector, seconds);
			yield return new WaitForSeconds(seconds);
			if (hitReport == 1)
			{
				GameObject hit = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
				hit.transform.SetParent(base.transform, worldPositionStays: false);
				// `Organism > 0` selects the "hitP" hit animation; otherwise "hitS" is played.
				if (unit.Organism > 0)
				{
					hit.GetComponent<Animator>().Play("hitP");
				}
				else
				{
					hit.GetComponent<Animator>().Play("hitS");
				}
				// Waits for the struck sprite's white flash before adding the shell effect.
				yield return StartCoroutine(unitSprites[spriteNum].ShowWhite(dir));
				// The shell appears only when the equipped shield has id 46 and effect 9 is
				// absent, and it sits at the hit effect's local position on the struck sprite.
				if (Shield != null && Shield.id == 46 && !EffectListContain(9))
				{
					GameObject shell = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/MapEffect/shell"));
					shell.transform.SetParent(unitTransforms[spriteNum], worldPositionStays: false);
					shell.transform.localPosition = hit.transform.localPosition;
				}
			}
			else if (hitReport == 2)
			{
				// Code 2 shows ability 13's name, then plays this troop's own weapon swing and
				// waits for it: the squad variant on the sprite nearest the missile, or the
				// large-unit variant.
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(13).name, 0));
				if (unit.Team)
				{
					yield return StartCoroutine(ITeamCombatWeapon(spriteNum));
				}
				else
				{
					yield return StartCoroutine(IBigCombatWeapon());
				}
				GameObject hit = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
				hit.transform.SetParent(unitTransforms[spriteNum], worldPositionStays: false);
				// The hit offset depends on the facing. Squad sprites use ±0.16/±0.12 and large
				// units use the wider ±0.32/±0.2, both with the sign pattern South (-,-), East
				// (+,-), North (+,+), West (-,+).
				if (unit.Team)
				{
					switch (dir)
					{
					case Directions.South:
						hit.transform.localPosition = new Vector2(-0.16f, -0.12f);
						break;
					case Directions.East:
						hit.transform.localPosition = new Vector2(0.16f, -0.12f);
						break;
					case Directions.North:
						hit.transform.localPosition = new Vector2(0.16f, 0.12f);
						break;
					case Directions.West:
						hit.transform.localPosition = new Vector2(-0.16f, 0.12f);
						break;
					}
				}
				else
				{
					switch (dir)
					{
					case Directions.South:
						hit.transform.localPosition = new Vector2(-0.32f, -0.2f);
						break;
					case Directions.East:
						hit.transform.localPosition = new Vector2(0.32f, -0.2f);
						break;
					case Directions.North:
						hit.transform.localPosition = new Vector2(0.32f, 0.2f);
						break;
					case Directions.West:
						hit.transform.localPosition = new Vector2(-0.32f, 0.2f);
						break;
					}
				}
				hit.GetComponent<Animator>().Play("hitS");
			}
		}
		Object.Destroy(missle);
	}

	/// <summary>
	/// Fires one gun effect per weapon count at `targetPoint`, with a hit burst for each shot, and
	/// flashes the whole target troop on any shot whose `hitCounts` entry is positive. `hitCounts`
	/// needs at least `Weapons[weaponOrder].count` entries, and the weapon-point lists need as many
	/// too.
	/// </summary>
	public IEnumerator IBombardAnim(Point targetPoint, int weaponOrder, List<int> hitCounts)
	{
		// The volley is shown if either end of the shot is visible.
		if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(targetPoint).discover)
		{
			TroopAnimPoint anim = Informations.Instance.GetTroopAnim(unit.Model);
			string weaponName = "";
			string hitName = "";
			bool hurtTrue = false;
			// Ability 13 and 14 select the gun and hit prefab and animation names; any other id
			// leaves both names empty.
			switch (Weapons[weaponOrder].ability.id)
			{
			case 13:
				weaponName = "bombardGun";
				hitName = "hitBombard";
				break;
			case 14:
				weaponName = "seigeGun";
				hitName = "hitSeige";
				break;
			}
			int number = Weapons[weaponOrder].count;
			for (int i = 0; i < number; i++)
			{
				GameObject gun = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/" + weaponName));
				gun.transform.SetParent(unitTransforms[0], worldPositionStays: false);
				// `weaponOrder` 0 reads the first weapon-point list, and any other value reads the
				// second. The scale sign flips the gun sprite to face the shot. Only ability 13
				// plays a "down" or "up" animation, and ability 14 relies on the flip alone,
				// including a vertical flip when facing north or west.
				switch (dir)
				{
				case Directions.South:
					if (weaponOrder == 0)
					{
						gun.transform.localPosition = anim.weapon1PointS[i];
					}
					else
					{
						gun.transform.localPosition = anim.weapon2PointS[i];
					}
					if (Weapons[weaponOrder].ability.id == 13)
					{
						gun.GetComponent<Animator>().Play("down");
						gun.transform.localScale = new Vector3(1f, 1f);
					}
					else
					{
						gun.transform.localScale = new Vector3(1f, 1f);
					}
					break;
				case Directions.East:
					if (weaponOrder == 0)
					{
						gun.transform.localPosition = anim.weapon1PointE[i];
					}
					else
					{
						gun.transform.localPosition = anim.weapon2PointE[i];
					}
					if (Weapons[weaponOrder].ability.id == 13)
					{
						gun.GetComponent<Animator>().Play("down");
						gun.transform.localScale = new Vector3(-1f, 1f);
					}
					else
					{
						gun.transform.localScale = new Vector3(-1f, 1f);
					}
					break;
				case Directions.North:
					if (weaponOrder == 0)
					{
						gun.transform.localPosition = anim.weapon1PointN[i];
					}
					else
					{
						gun.transform.localPosition = anim.weapon2PointN[i];
					}
					if (Weapons[weaponOrder].ability.id == 13)
					{
						gun.GetComponent<Animator>().Play("up");
						gun.transform.localScale = new Vector3(-1f, 1f);
					}
					else
					{
						gun.transform.localScale = new Vector3(-1f, -1f);
					}
					break;
				case Directions.West:
					if (weaponOrder == 0)
					{
						gun.transform.localPosition = anim.weapon1PointW[i];
					}
					else
					{
						gun.transform.localPosition = anim.weapon2PointW[i];
					}
					if (Weapons[weaponOrder].ability.id == 13)
					{
						gun.GetComponent<Animator>().Play("up");
						gun.transform.localScale = new Vector3(1f, 1f);
					}
					else
					{
						gun.transform.localScale = new Vector3(1f, -1f);
					}
					break;
				}
				SoundController.Instance.PlaySound("Effect/Map/" + weaponName);
				// The 0.1 s wait between the muzzle effect and the impact also spaces successive
				// shots.
				yield return new WaitForSeconds(0.1f);
				GameObject hit = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
				hit.transform.SetParent(battleCtrl.effectRoof, worldPositionStays: false);
				hit.transform.localPosition = BattleController.PointToPostion(targetPoint);
				// Each impact is jittered inside the target tile: x by up to ±0.16 and y by 0 to
				// 0.16 upward from the tile centre, so repeated shots don't stack exactly.
				float x = hit.transform.localPosition.x + Random.Range(-0.16f, 0.16f);
				float y = hit.transform.localPosition.y + Random.Range(0f, 0.16f);
				hit.transform.localPosition = new Vector3(x, y, 0f);
				hit.GetComponent<Animator>().Play(hitName);
				if (battleCtrl.GetTile(targetPoint).troop != null)
				{
					Troop troop = battleCtrl.GetTile(targetPoint).troop;
					// If the target has effect 15 active, `RemoveDive` is awaited first, before
					// any damage flash.
					if (troop.EffectListContain(15))
					{
						yield return StartCoroutine(troop.RemoveDive());
					}
					if (hitCounts[i] > 0)
					{
						hurtTrue = true;
						int targetNumber = troop.GetNumber();
						// `teamHurts` is rebuilt on every damaging shot and then filled with every
						// sprite index, so after the volley it lists all of the target's sprites
						// once.
						troop.teamHurts = new List<int>();
						for (int j = 0; j < targetNumber; j++)
						{
							// Sprites flash one after another, and the loop waits for each flash.
							yield return StartCoroutine(troop.unitSprites[j].ShowWhite(troop.dir));
							if (troop.Shield != null && troop.Shield.id == 46 && !troop.EffectListContain(9))
							{
								GameObject shell = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/MapEffect/shell"));
								shell.transform.SetParent(battleCtrl.effectRoof, worldPositionStays: false);
								shell.transform.localPosition = hit.transform.localPosition;
							}
							int item = j;
							troop.teamHurts.Add(item);
						}
					}
				}
			}
			// `HurtAnim` runs once after the whole volley, not per shot, and only if at least one
			// shot dealt damage.
			if (hurtTrue)
			{
				yield return StartCoroutine(battleCtrl.GetTile(targetPoint).troop.HurtAnim());
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Melee by a squad: each of this troop's sprites in turn lunges to a target sprite or hurt
	/// point, swings, shows the outcome in `hitCounts[i]` (1 hit, 3 evade) and returns. `hitCounts`
	/// needs an entry for each of this troop's sprites.
	/// </summary>
	private IEnumerator ITeamCombatShow(Troop target, int targetShield, List<int> hitCounts)
	{
		if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(target.point).discover)
		{
			TroopAnimPoint anim = Informations.Instance.GetTroopAnim(unit.Model);
			TroopAnimPoint targetAnim = Informations.Instance.GetTroopAnim(target.unit.Model);
			bool hurtTrue = false;
			int shootCount = GetNumber();
			// A squad target offers one slot per sprite, and a single-sprite target offers one
			// slot per south hurt point.
			int targetCount = 1;
			if (target.unit.Team)
			{
				targetCount = target.GetNumber();
			}
			else
			{
				targetCount = targetAnim.hurtPointS.Count;
			}
			List<int> targetIds = new List<int>();
			target.teamHurts = new List<int>();
			int i = 0;
			while (i < shootCount)
			{
				SpriteRenderer component = unitSprites[i].GetComponent<SpriteRenderer>();
				// The attacker is raised 100 sorting layers so it draws over the target while
				// lunging. `SortingOrder()` runs only after the loop.
				component.sortingOrder += 100;
				// The target pool is refilled only when empty and is drawn from without
				// replacement, so blows spread evenly. For example, with 3 attackers and 2 slots,
				// the first two hit different slots and the third draws from a fresh pool.
				if (targetIds.Count == 0)
				{
					for (int id = 0; id < targetCount; id++)
					{
						int item = id;
						targetIds.Add(item);
					}
				}
				int order = i;
				int targetNum = targetIds[Random.Range(0, targetIds.Count)];
				targetIds.Remove(targetNum);
				// Recorded before re-parenting, and used as the local position to return to under
				// `spriteBack`.
				Vector3 original = unitTransforms[order].localPosition;
				float moveTime = 0.1f;
				if (target.unit.Team)
				{
					if (!target.teamHurts.Contains(targetNum))
					{
						target.teamHurts.Add(targetNum);
					}
					// The attacker is parented to the chosen target sprite, keeping its world
					// position, so the approach offset below is local to that sprite.
					unitTransforms[order].SetParent(target.unitTransforms[targetNum], worldPositionStays: true);
					Vector3 vector = new Vector3(0f, 0f, 0f);
					// Approach point = the target's first hurt point for the target's facing, plus
					// this troop's combat distance for its own facing.
					switch (target.dir)
					{
					case Directions.South:
						vector = targetAnim.hurtPointS[0];
						break;
					case Directions.East:
						vector = targetAnim.hurtPointE[0];
						break;
					case Directions.North:
						vector = targetAnim.hurtPointN[0];
						break;
					case Directions.West:
						vector = targetAnim.hurtPointW[0];
						break;
					}
					switch (dir)
					{
					case Directions.South:
						vector += anim.combatDistanceS;
						break;
					case Directions.East:
						vector += anim.combatDistanceE;
						break;
					case Directions.North:
						vector += anim.combatDistanceN;
						break;
					case Directions.West:
						vector += anim.combatDistanceW;
						break;
					}
					// The lunge moves at 2 local units per second. For example, 0.5 units takes
					// 0.25 s, and the same time is reused for the return trip.
					moveTime = Vector2.Distance(unitTransforms[order].transform.localPosition, vector) / 2f;
					unitTransforms[order].transform.MoveToLocal(vector, moveTime);
					yield return new WaitForSeconds(moveTime);
					// The weapon swing is started without being waited on, so it plays over the
					// hit flash.
					StartCoroutine(ITeamCombatWeapon(order));
					if (hitCounts[i] == 1)
					{
						// Shield id 45 plays the target's shield effect alongside the hit.
						if (targetShield == 45)
						{
							StartCoroutine(target.IShieldShow(point));
						}
						hurtTrue = true;
						GameObject hit = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
						hit.transform.SetParent(target.unitTransforms[targetNum], worldPositionStays: false);
						// The hit effect's position is chosen by the attacker's facing, while the
						// approach above used the target's facing.
						switch (dir)
						{
						case Directions.South:
							hit.transform.localPosition = targetAnim.hurtPointS[0];
							break;
						case Directions.East:
							hit.transform.localPosition = targetAnim.hurtPointE[0];
							break;
						case Directions.North:
							hit.transform.localPosition = targetAnim.hurtPointN[0];
							break;
						case Directions.West:
							hit.transform.localPosition = targetAnim.hurtPointW[0];
							break;
						}
						if (target.unit.Organism > 0)
						{
							hit.GetComponent<Animator>().Play("hitP");
						}
						else
						{
							hit.GetComponent<Animator>().Play("hitS");
						}
						yield return StartCoroutine(target.unitSprites[targetNum].ShowWhite(target.dir));
						if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
						{
							GameObject shell = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/MapEffect/shell"));
							shell.transform.SetParent(target.unitTransforms[targetNum], worldPositionStays: false);
							shell.transform.localPosition = hit.transform.localPosition;
						}
					}
					else if (hitCounts[i] == 3)
					{
						StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(9).name, 0));
						yield return StartCoroutine(target.unitSprites[targetNum].ShowHiden(target.dir));
					}
				}
				else
				{
					// A single-sprite target has only sprite 0 as parent, so the drawn slot
					// indexes its hurt-point list instead of its sprites.
					unitTransforms[order].SetParent(target.unitTransforms[0], worldPositionStays: true);
					Vector3 vector2 = new Vector3(0f, 0f, 0f);
					switch (target.dir)
					{
					case Directions.South:
						vector2 = targetAnim.hurtPointS[targetNum];
						break;
					case Directions.East:
						vector2 = targetAnim.hurtPointE[targetNum];
						break;
					case Directions.North:
						vector2 = targetAnim.hurtPointN[targetNum];
						break;
					case Directions.West:
						vector2 = targetAnim.hurtPointW[targetNum];
						break;
					}
					switch (dir)
					{
					case Directions.South:
						vector2 += anim.combatDistanceS;
						break;
					case Directions.East:
						vector2 += anim.combatDistanceE;
						break;
					case Directions.North:
						vector2 += anim.combatDistanceN;
						break;
					case Directions.West:
						vector2 += anim.combatDistanceW;
						break;
					}
					moveTime = Vector2.Distance(unitTransforms[order].transform.localPosition, vector2) / 2f;
					unitTransforms[order].transform.MoveToLocal(vector2, moveTime);
					yield return new WaitForSeconds(moveTime);
					StartCoroutine(ITeamCombatWeapon(order));
					if (hitCounts[i] == 1)
					{
						hurtTrue = true;
						if (targetShield == 45)
						{
							StartCoroutine(target.IShieldShow(point));
						}
						GameObject hit = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
						hit.transform.SetParent(target.unitTransforms[0], worldPositionStays: false);
						switch (dir)
						{
						case Directions.South:
							hit.transform.localPosition = targetAnim.hurtPointS[targetNum];
							break;
						case Directions.East:
							hit.transform.localPosition = targetAnim.hurtPointE[targetNum];
							break;
						case Directions.North:
							hit.transform.localPosition = targetAnim.hurtPointN[targetNum];
							break;
						case Directions.West:
							hit.transform.localPosition = targetAnim.hurtPointW[targetNum];
							break;
						}
						if (target.unit.Organism > 0)
						{
							hit.GetComponent<Animator>().Play("hitP");
						}
						else
						{
							hit.GetComponent<Animator>().Play("hitS");
						}
						yield return StartCoroutine(target.unitSprites[0].ShowWhite(target.dir));
						if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
						{
							GameObject shell = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/MapEffect/shell"));
							shell.transform.SetParent(target.unitTransforms[0], worldPositionStays: false);
							shell.transform.localPosition = hit.transform.localPosition;
						}
					}
					else if (hitCounts[i] == 3)
					{
						StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(9).name, 0));
						yield return StartCoroutine(target.unitSprites[0].ShowHiden(target.dir));
					}
				}
				// Holds 0.3 s after the strike, then returns the attacker to `spriteBack` and its
				// recorded position.
				yield return new WaitForSeconds(0.3f);
				unitTransforms[order].SetParent(spriteBack.transform, worldPositionStays: true);
				unitTransforms[order].transform.MoveToLocal(original, moveTime);
				yield return new WaitForSeconds(moveTime);
				i++;
			}
			// Sorting orders are reset once, after every attacker has returned.
			SortingOrder();
			if (hurtTrue)
			{
				yield return StartCoroutine(target.HurtAnim());
			}
		}
	}

	/// <summary>
	/// Spawns and sounds this troop's melee weapon effect on sprite `order`, then waits 0.1 s.
	/// `Weapons` must have at least two slots, because slot 1 is inspected.
	/// </summary>
	private IEnumerator ITeamCombatWeapon(int order)
	{
		TroopAnimPoint anim = Informations.Instance.GetTroopAnim(unit.Model);
		int weaponIndex = 0;
		// The second weapon is used only when it exists and has `damageType` 1; otherwise slot 0
		// is used.
		if (Weapons[1] != null && Weapons[1].ability.damageType == 1)
		{
			weaponIndex = 1;
		}
		string weaponName = "";
		// Ability ids 19–24 and 31 map to prefab names. Any other id leaves the name empty.
		switch (Weapons[weaponIndex].ability.id)
		{
		case 19:
			weaponName = "powerBlade";
			break;
		case 20:
			weaponName = "powerAxe";
			break;
		case 21:
			weaponName = "powerSpear";
			break;
		case 22:
			weaponName = "powerSword";
			break;
		case 23:
			weaponName = "lightSpear";
			break;
		case 24:
			weaponName = "lightSword";
			break;
		case 31:
			weaponName = "claw";
			break;
		}
		GameObject weapon = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/" + weaponName));
		weapon.transform.SetParent(unitTransforms[order], worldPositionStays: false);
		switch (dir)
		{
		case Directions.South:
			if (weaponIndex == 0)
			{
				weapon.transform.localPosition = anim.weapon1PointS[0];
			}
			else
			{
				weapon.transform.localPosition = anim.weapon2PointS[0];
			}
			// Ids 21 and 23 play no animation and only flip the sprite, with a vertical flip when
			// facing north or west. The other listed ids play "down" facing south or east and "up"
			// facing north or west.
			switch (Weapons[weaponIndex].ability.id)
			{
			case 19:
			case 20:
			case 22:
			case 24:
			case 31:
				weapon.GetComponent<Animator>().Play("down");
				weapon.transform.localScale = new Vector3(1f, 1f);
				break;
			case 21:
			case 23:
				weapon.transform.localScale = new Vector3(1f, 1f);
				break;
			}
			break;
		case Directions.East:
			if (weaponIndex == 0)
			{
				weapon.transform.localPosition = anim.weapon1PointE[0];
			}
			else
			{
				weapon.transform.localPosition = anim.weapon2PointE[0];
			}
			switch (Weapons[weaponIndex].ability.id)
			{
			case 19:
			case 20:
			case 22:
			case 24:
			case 31:
				weapon.GetComponent<Animator>().Play("down");
				weapon.transform.localScale = new Vector3(-1f, 1f);
				break;
			case 21:
			case 23:
				weapon.transform.localScale = new Vector3(-1f, 1f);
				break;
			}
			break;
		case Directions.North:
			if (weaponIndex == 0)
			{
				weapon.transform.localPosition = anim.weapon1PointN[0];
			}
			else
			{
				weapon.transform.localPosition = anim.weapon2PointN[0];
			}
			switch (Weapons[weaponIndex].ability.id)
			{
			case 19:
			case 20:
			case 22:
			case 24:
			case 31:
				weapon.GetComponent<Animator>().Play("up");
				weapon.transform.localScale = new Vector3(-1f, 1f);
				break;
			case 21:
			case 23:
				weapon.transform.localScale = new Vector3(-1f, -1f);
				break;
			}
			break;
		case Directions.West:
			if (weaponIndex == 0)
			{
				weapon.transform.localPosition = anim.weapon1PointW[0];
			}
			else
			{
				weapon.transform.localPosition = anim.weapon2PointW[0];
			}
			switch (Weapons[weaponIndex].ability.id)
			{
			case 19:
			case 20:
			case 22:
			case 24:
			case 31:
				weapon.GetComponent<Animator>().Play("up");
				weapon.transform.localScale = new Vector3(1f, 1f);
				break;
			case 21:
			case 23:
				weapon.transform.localScale = new Vector3(1f, -1f);
				break;
			}
			break;
		}
		// Each listed id plays its own sound; ids not listed play none.
		switch (Weapons[weaponIndex].ability.id)
		{
		case 19:
			SoundController.Instance.PlaySound("Effect/Map/blade");
			break;
		case 20:
			SoundController.Instance.PlaySound("Effect/Map/axe");
			break;
		case 21:
			SoundController.Instance.PlaySound("Effect/Map/spear");
			break;
		case 22:
			SoundController.Instance.PlaySound("Effect/Map/sword");
			break;
		case 23:
			SoundController.Instance.PlaySound("Effect/Map/thunderSpear");
			break;
		case 24:
			SoundController.Instance.PlaySound("Effect/Map/lightSword");
			break;
		case 31:
			SoundController.Instance.PlaySound("Effect/Map/claw");
			break;
		}
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// A single melee strike by a large unit: one random target slot is chosen, the weapon is
	/// swung, and `hitCount` selects hit (1) or evade (3) as in the squad version.
	/// </summary>
	private IEnumerator IBigCombatShow(Troop target, int weaponOrder, int targetShield, int hitCount)
	{
		if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(target.point).discover)
		{
			TroopAnimPoint anim = Informations.Instance.GetTroopAnim(unit.Model);
			TroopAnimPoint targetAnim = Informations.Instance.GetTroopAnim(target.unit.Model);
			bool hurtTrue = false;
			int targetCount = 1;
			if (target.unit.Team)
			{
				targetCount = target.GetNumber();
			}
			else
			{
				targetCount = targetAnim.hurtPointS.Count;
			}
			List<int> targetIds = new List<int>();
			for (int i = 0; i < targetCount; i++)
			{
				int item = i;
				targetIds.Add(item);
			}
			target.teamHurts = new List<int>();
			// Drawn uniformly from all slots. For a squad target this is a sprite index, and for a
			// single-sprite target it is a hurt-point index.
			int targetNum = targetIds[Random.Range(0, targetIds.Count)];
			if (target.unit.Team)
			{
				target.teamHurts.Add(targetNum);
				// The swing is not waited on; the hit follows after a fixed 0.1 s.
				StartCoroutine(IBigCombatWeapon());
				yield return new WaitForSeconds(0.1f);
				if (hitCount == 1)
				{
					hurtTrue = true;
					if (targetShield == 45)
					{
						StartCoroutine(target.IShieldShow(point));
					}
					GameObject hit = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
					hit.transform.SetParent(target.unitTransforms[targetNum], worldPositionStays: false);
					// As in the squad version, the hit position is chosen by the attacker's facing
					// and uses the target sprite's first hurt point.
					switch (dir)
					{
					case Directions.South:
						hit.transform.localPosition = targetAnim.hurtPointS[0];
						break;
					case Directions.East:
						hit.transform.localPosition = targetAnim.hurtPointE[0];
						break;
					case Directions.North:
						hit.transform.localPosition = targetAnim.hurtPointN[0];
						break;
					case Directions.West:
						hit.transform.localPosition = targetAnim.hurtPointW[0];
						break;
					}
					if (target.unit.Organism > 0)
					{
						hit.GetComponent<Animator>().Play("hitP");
					}
					else
					{
						hit.GetComponent<Animator>().Play("hitS");
					}
					yield return StartCoroutine(target.unitSprites[targetNum].ShowWhite(target.dir));
					if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
					{
						GameObject shell = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/MapEffect/shell"));
						shell.transform.SetParent(target.unitTransforms[targetNum], worldPositionStays: false);
						shell.transform.localPosition = hit.transform.localPosition;
					}
				}
				else if (hitCount == 3)
				{
					StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(9).name, 0));
					yield return StartCoroutine(target.unitSprites[targetNum].ShowHiden(target.dir));
				}
			}
			else
			{
				StartCoroutine(IBigCombatWeapon());
				yield return new WaitForSeconds(0.1f);
				if (hitCount == 1)
				{
					hurtTrue = true;
					if (targetShield == 45)
					{
						StartCoroutine(target.IShieldShow(point));
					}
					GameObject hit = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
					// A single-sprite target is hit on sprite 0 at the drawn hurt point.
					hit.transform.SetParent(target.unitTransforms[0], worldPositionStays: false);
					switch (dir)
					{
					case Directions.South:
						hit.transform.localPosition = targetAnim.hurtPointS[targetNum];
						break;
					case Directions.East:
						hit.transform.localPosition = targetAnim.hurtPointE[targetNum];
						break;
					case Directions.North:
						hit.transform.localPosition = targetAnim.hurtPointN[targetNum];
						break;
					case Directions.West:
						hit.transform.localPosition = targetAnim.hurtPointW[targetNum];
						break;
					}
					if (target.unit.Organism > 0)
					{
						hit.GetComponent<Animator>().Play("hitP");
					}
					else
					{
						hit.GetComponent<Animator>().Play("hitS");
					}
					yield return StartCoroutine(target.unitSprites[0].ShowWhite(target.dir));
					if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
					{
						GameObject shell = Object.Instantiate((GameObject)Resources.Load("Prefabs/Battle/MapEffect/shell"));
						shell.transform.SetParent(target.unitTransforms[0], worldPositionStays: false);
						shell.transform.localPosition = hit.transform.localPosition;
					}
				}
				else if (hitCount == 3)
				{
					StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(9).name, 0));
					yield return StartCoroutine(target.unitSprites[0].ShowHiden(target.dir));
				}
			}
			// `HurtAnim` is awaited only on a hit, then a 0.3 s pause ends the exchange.
			if (hurtTrue)
			{
				yield return StartCoroutine(target.HurtAnim());
			}
			yield return new WaitForSeconds(0.3f);
		}
	}
}
