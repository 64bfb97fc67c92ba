using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A monster on the map: meeting the player starts a battle against it, or against its children when it
/// is a group. A monster met while the player is invincible starts no battle.
/// </summary>
public class UIMonster : UIUnit
{
	public bool hasChild;
	public List<UIMonster> childMonsters = new List<UIMonster>();
	public string[] cardIds;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (StageManager.instance.isPlaying
			&& GAMEManager.instance.gameState == GameState.Play
			&& !UIPlayer.instance.isInvincibility
			&& collision.gameObject.CompareTag("Player"))
		{
			UIBattle.instance.SetMonster(this);
			if (hasChild)
			{
				for (int i = 0; i < childMonsters.Count; i++)
					childMonsters[i].ReadyBattle();
			}
			else
			{
				ReadyBattle();
			}
			StageManager.instance.StartBattle();
		}
	}

	/// <summary>
	/// A group whose last child leaves the battle is gone with it.
	/// </summary>
	public override void RemoveUnit()
	{
		base.RemoveUnit();
		UIMonster group = thisTransform.parent.GetComponent<UIMonster>();
		if (group != null && UIBattle.instance.GetMonsters().Count == 0)
			Destroy(group.gameObject, 1f);
	}

	/// <summary>
	/// The monster's cards become its reserved actions, and the player its target.
	/// </summary>
	private void ReadyBattle()
	{
		targetUnit = UIPlayer.instance;
		UICard[] cards = new UICard[cardIds.Length];
		for (int i = 0; i < cardIds.Length; i++)
		{
			cards[i] = UICard.Create(this, cardIds[i], OpenMode.Use);
			reservedCards.Enqueue(cards[i]);
		}
		UIBattle.instance.SetMonsterCards(this, cards);
		SetBattle(true);
	}
}
