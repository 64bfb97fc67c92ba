using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Lists the held cards on the map, or the hand and deck with open-count marks in battle.
/// </summary>
public class UICardList : UIBase
{
  /// <summary>
  /// Stays null until StageManager exists; the list view belongs to it.
  /// </summary>
  public static UICardList instance
	{
		get
		{
			if (StageManager.instance != null)
				return StageManager.instance.cardListView;
			else
				return null;
		}
	}

	public ScrollRect scrollView;
	public RectTransform grid;
	public Text totalCount;
	public Text atkCount;
	public Text skillCount;
	public UICardInfo cardInfo;
	public bool selectRemoveCard;

	[SerializeField]
	private float cardHeight;

	private List<UICard> cards = new List<UICard>();

	/// <summary>
	/// Opens CardList UI.
	/// </summary>
	protected override bool OnOpen()
	{
		base.OnOpen();
		
		// set stage to stop
		StageManager.instance.PauseStage();
		
		// clear cards
		cards.Clear();

		if (GAMEManager.instance.gameState == GameState.Battle)
		{
			int initOffset = 0;

			// get cards from selection
			if (UICardSelection.instance.isOpened && !UICardSelection.instance.isUsing)
			{
				initOffset = UICardSelection.instance.cards.Count;
				for (int i = 0; i < initOffset; i++)
				{
					UICard card = UICardSelection.instance.cards[i].Clone();
					card.state = 4;
					cards.Add(card);
				}
			}
			// get battle cards
			for (int i = 0; i < UIPlayer.instance.battleCards.Count; i++)
			{
				UICard card = UIPlayer.instance.battleCards[i].Clone();
				cards.Add(card);
			}

			// B-version of sort
			int atkCardCount = 0;
			int skillCardCount = 0;
			// Finds the lowest openCount and how many cards share it; if fewer than 3 do, the
			// other cards are marked yellow rather than red.
			if (cards.Count > 0)
			{
				// set minimum openCount
				int openMin = cards[0].openCount;
				int openMinCount = 1;
				for (int i = 1; i < cards.Count; i++)
				{
					if (cards[i].openCount < openMin)
					{
						openMin = cards[i].openCount;
						openMinCount = 1;
					}
					else if (cards[i].openCount == openMin)
						openMinCount++;
				}
				// sort each card
				int minState = 0;
				int elseState = 2;
				if (openMinCount < 3)
					elseState = 1;
				
				// This partial insertion moves lowest count cards forward past higher ones.
				// Example counts [2,0,1,0] after the hand become [0,0,2,1]. Each move raises
				// initOffset so later lowest cards go after earlier ones.
				for (int i = initOffset + 1; i < cards.Count; i++)
				{
					// skip if this is min openCount
					if (cards[i].openCount > openMin)
						continue;
					
					for (int j = initOffset; j < i; j++)
					{
						// put misplaced min card value ahead
						if (cards[j].openCount > cards[i].openCount)
						{
							UICard c = cards[i];
							cards.RemoveAt(i);
							cards.Insert(j, c);
							initOffset = j + 1; // already placed min values, not for sort
							break;
						}
					}
				}
				// set and place state images
				for (int i = 0; i < cards.Count; i++)
				{
					if (cards[i].openCount == openMin)
						cards[i].SetOpenState(minState);
					else
						cards[i].SetOpenState(elseState);

					// Grid로 카드 정렬 이후 코드
					cards[i].transform.SetParent(grid, false);

					if (cards[i].cardType == CardType.Attack) atkCardCount++;
					else if (cards[i].cardType == CardType.Skill) skillCardCount++;
				}
			}

			// Set counts
			totalCount.text = cards.Count.ToString() + "/" + UIPlayer.instance.currCardCount;
			atkCount.text = "x" + atkCardCount.ToString();
			skillCount.text = "x" + skillCardCount.ToString();
		}
		else
		{
			// Get player's cards
			List<UICard> currCards = UIPlayer.instance.haveCardList;
			for (int i = 0; i < currCards.Count; i++)
			{
				// clone card from origin
				UICard card = currCards[i].Clone();
				
				cards.Add(card);

				// Grid 정렬 이후 코드
				card.transform.SetParent(grid, false);
			}

			// Set counts
			totalCount.text = UIPlayer.instance.currCardCount.ToString() + "/" + UIPlayer.instance.maxCardCount;
			atkCount.text = "x" + UIPlayer.instance.currAtkCardCount.ToString();
			skillCount.text = "x" + UIPlayer.instance.currSkillCardCount.ToString();
		}

		// initial scroll position
		scrollView.verticalNormalizedPosition = 1;

		if (selectRemoveCard)
		{
			StageManager.instance.OpenTutorial(2);
		}
		return true;
	}

	/// <summary>
	/// Closes CardList UI.
	/// </summary>
	protected override void OnClose()
	{
		// Clear cards
		for (int i = 0; i < cards.Count; i++)
		{
			// Destroy cards
			cards[i].DestroyCard();
		}
		cards.Clear();

		// restart stage
		StageManager.instance.ResumeStage();

		base.OnClose();
	}

	public void ShowCardInfo(UICard card)
	{
		// Set CardInfo UI Open
		cardInfo.card = card;
		cardInfo.isRemove = selectRemoveCard;
		cardInfo.Open();
	}
}
