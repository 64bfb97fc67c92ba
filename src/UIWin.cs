/*
 * Victory panel. Opening gets the boss or monster reward cards, puts card i under cardRoots[i] and
 * opens each card for taking. The player either selects a card, which needs room in the player's
 * hand, or discards all. Either choice sets isClosed so it runs only once, then queues GoToFinish.
 * GoToFinish finishes the battle or, after a boss, clears the stage. Closing resets the card
 * motions and destroys the cards that remain.
 */
using static Commons;
using System.Collections.Generic;
using UnityEngine;

public class UIWin : UIBase {
	public List<UICard> cards = new List<UICard>();

	public Transform[] cardRoots;
	public UITweener[] cardMotions;

	public bool isClosed = false;
	public bool winBoss = false;

	public static UIWin instance {
		get {
			if (UIBattle.instance != null) {
				return UIBattle.instance.winPanel;
			}
			return null;
		}
	}

	public UICard selectedCard {
		get {
			for (int i = 0; i < cards.Count; i++) {
				if (cards[i].isSelected) {
					return cards[i];
				}
			}
			return null;
		}
	}

	protected override bool OnOpen() {
		base.OnOpen();

		isClosed = false;
		if(winBoss) {
			SetCards(StageManager.instance.GetBossRewards());
		} else {
			SetCards(StageManager.instance.GetMonsterRewards());
		}

		for (int i = 0; i < cards.Count; i++) {
			cards[i].Open(OpenMode.Get);
		}

		StageManager.instance.InitPlayer();
		
		return true;
	}

	protected override void OnClose() {
		base.OnClose();

		ClearCards();
	}

	public void SetCards(List<UICard> rewards) {
		cards = rewards;

		if(cards != null) {
			for (int i = 0; i < cards.Count; i++) {
				// cardRoots needs at least as many entries as there are cards.
				cards[i].transform.SetParent(cardRoots[i], false);
			}
		}
	}

	public void ClearCards() {
		for (int i = 0; i < cardMotions.Length; i++) {
			cardMotions[i].ResetToBeginning();
		}
		// The selected card is hidden and removed from the list first, so the destroy loop below
		// skips it.
		if(selectedCard != null) {
			selectedCard.HideCard();
			cards.Remove(selectedCard);
		}
		for (int i = 0; i < cards.Count; i++) {
			if(cards[i] != null) {
				cards[i].DestroyCard();
			}
		}
		cards.Clear();
	}

	public void FinishSelectCard() {
		if(isClosed) {
			return;
		}

		if(selectedCard == null) {
			return;
		}

		if(UIPlayer.instance.CheckAddCard(selectedCard)) {
			isClosed = true;
			selectedCard.Get();
			EventManager.instance.AriseEvent(GameEvent.Create(this, GoToFinish, 0, 2f));
		} else {
			StageManager.instance.OpenAlertFullCard();
		}
	}

	public void DiscardAll() {
		if(isClosed) {
			return;
		}
		isClosed = true;
		for (int i = 0; i < cards.Count; i++) {
			cards[i].Discard();
		}
		EventManager.instance.AriseEvent(GameEvent.Create(this, GoToFinish, 0, 2f));
	}

	private void GoToFinish() {
		if(!winBoss) {
			EventManager.instance.AriseEvent(GameEvent.Create(StageManager.instance, StageManager.instance.FinishBattle));
		} else {
			EventManager.instance.AriseEvent(GameEvent.Create(StageManager.instance, StageManager.instance.ClearStage));
		}
	}

}
