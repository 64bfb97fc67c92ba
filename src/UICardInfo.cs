using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one card enlarged, with an OK button, or with a Remove button while a card is being replaced.
/// </summary>
public class UICardInfo : UIBase
{
	public UICard card
	{
		// Setting this destroys the previous clone and shows a fresh clone of the given card;
		// setting null only destroys, and _card still points at the destroyed object.
		private get { return _card; }
		set
		{
			if (_card != null)
				_card.DestroyCard();
			if (value != null)
			{
				_card = value.Clone();
				_card.isSelected = true;
				_card.transform.SetParent(cardView, false);
			}
		}
	}
	private UICard _card;
	public Transform cardView;

	public GameObject okBtn;
	public GameObject removeBtn;

	public bool isRemove
	{
		set
		{
			if (value)
			{ // remove card
				okBtn.SetActive(false);
				removeBtn.SetActive(true);
			}
			else
			{ // general
				okBtn.SetActive(true);
				removeBtn.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Unity flow; Enable Event
	/// </summary>
	private void OnEnable()
	{
		// Reads card on enable, so a card must be assigned before the panel opens.
		card.mode = OpenMode.Show;
	}

	protected override void OnClose()
	{
		card = null;
		base.OnClose();
	}

	public void RemoveCard()
	{
		List<UICard> cards = UIPlayer.instance.haveCardList;
		// remove select card name same card
		for (int i = 0; i < cards.Count; i++)
		{
			if (cards[i].name == card.name)
			{
				cards[i].DestroyCard();
				Close();
				UICardList.instance.Close();
				// After removal the flow resumes: during play the pending appended card is
				// selected, otherwise the win screen finishes selection.
				if (GAMEManager.instance.gameState == GameState.Play)
				{ // play stage tutorial
					EventManager.instance.AriseEvent(GameEvent.Create(StageManager.instance.appendedCard, StageManager.instance.appendedCard.Select, 0, 1.0f, 0.0f));
				}
				else
				{ // win stage
					EventManager.instance.AriseEvent(GameEvent.Create(UIWin.instance, UIWin.instance.FinishSelectCard, 0, 1.0f, 0.0f));
				}
				break;
			}
		}
	}
}
