using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// The room scene behind event dialogues: a faction's hall with its leader and officers standing in it.
// Seats: 0 leader, 1 counsellor, 2 marshal, 3 treasurer, 4 guest.
public class EventShow : MonoBehaviour
{
	public Image room;
	public RectTransform[] seats;

	private int[] seated = new int[5];

	public IEnumerator Show(int faction, int leader, int counsellor, int marshal, int treasurer = 0, int guest = 0)
	{
		if (faction > 0)
		{
			// A faction of 0 or below keeps whatever room sprite is already shown.
			room.sprite = Resources.Load<Sprite>("UI/EventShow/Rooms/room" + Informations.Instance.GetFaction(faction).roomStyle);
		}
		int[] members = { leader, counsellor, marshal, treasurer, guest };
		for (int i = 0; i < 5; i++)
		{
			RectTransform seat = seats[i];
			// Clears models left by the previous Show so a seat never holds two.
			for (int j = seat.childCount - 1; j >= 0; j--)
			{
				Destroy(seat.GetChild(j).gameObject);
			}
			seated[i] = members[i];
			seat.gameObject.SetActive(members[i] > 0);
			if (members[i] > 0)
			{
				Commander commander = Informations.Instance.GetCommander(members[i]);
				GameObject npc = (GameObject)Instantiate(Resources.Load("Prefabs/UI/EventShow/NPCs/npcModel" + commander.npc));
				npc.transform.SetParent(seat, false);
				// Occupied seats pop in from zero width over 0.2 s; the 0.3 s wait at the end
				// covers the pop-in.
				seat.localScale = new Vector3(0f, 1f, 1f);
				seat.ScaleTo(new Vector3(1f, 1f, 1f), 0.2f);
			}
		}
		yield return new WaitForSeconds(0.3f);
	}

	// Brings the speaking commander forward; the others step back.
	public IEnumerator Speak(int commanderId)
	{
		for (int i = 0; i < 5; i++)
		{
			// seated keeps the ids from the last Show; empty seats, held as 0, are left alone.
			if (seated[i] > 0)
			{
				if (seated[i] == commanderId)
				{
					seats[i].ScaleTo(new Vector3(1.1f, 1.1f, 1f), 0.1f);
				}
				else
				{
					seats[i].ScaleTo(new Vector3(1f, 1f, 1f), 0.1f);
				}
			}
		}
		yield return new WaitForSeconds(0.1f);
	}
}
