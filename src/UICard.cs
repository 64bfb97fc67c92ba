/*
 * Drives one card on screen through the Animator "State" and "Mode" integers, with timed
 * follow-ups queued on EventManager. Open reveals the card and schedules Deselect. Select either
 * hands the card to the player after a room check or, outside play, leaves it as the only selected
 * win-screen card. In battle, dragging a Use-mode card out of the hand area targets the nearest
 * monster, and releasing it calls Use, which reserves the card, repacks the other hand cards and
 * schedules the battle action. Show-mode cards pass drags to the card list's scroll view and open
 * card info on a short tap, while fader tweens end in HideCard, AddAndHideCard or DestroyCard
 * through onFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A card on screen: opened, chosen, dragged onto a target and used in battle, or shown in the card lists.
/// </summary>
public class UICard : MonoBehaviour,
	IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	/// <summary>
	/// A null card from StageManager is returned as is; otherwise owner and mode are set, and the
	/// object starts inactive unless hide is false.
	/// </summary>
	public static UICard Create(UIUnit owner, string cardId, OpenMode m, bool hide = true)
	{
		UICard card = StageManager.instance.CreateCard(cardId);
		if (card != null)
		{
			card.ownerUnit = owner;
			card.mode = m;
			card.gameObject.SetActive(!hide);
		}
		return card;
	}

	/// <summary>
	/// Creates a new card from this object's name and makes it a display copy: no owner, Show mode,
	/// state mark hidden, unselected, same openCount.
	/// </summary>
	public UICard Clone()
	{
		UICard card = StageManager.instance.CreateCard(this.name);
		if (card != null)
		{
			card.ownerUnit = null;
			card.stateImg.gameObject.SetActive(false);
			card.mode = OpenMode.Show;
			card.openCount = openCount;
			card.isSelected = false;
		}
		return card;
	}

	// CARD
	public CardRank cardRank;
	public CardType cardType;

	// ANIMATION
	private OpenMode _mode = OpenMode.Use;
	/// <summary>
	/// Setting mode also writes the Animator "Mode" integer, so anim must be assigned before the
	/// first set.
	/// </summary>
	public OpenMode mode
	{
		get{ return _mode; }
		set
		{
			_mode = value;
			anim.SetInteger("Mode", (int)_mode);
		}
	}
	public Animator anim;
	/// <summary>
	/// Values written in this class: 1 on Open, 2 on Select, 3 on Get and Use, 5 on Show, 0
	/// otherwise; setting 0 in Use mode also restarts CardIdle from its start on layer 0.
	/// </summary>
	public int state
	{
		get{ return anim.GetInteger("State"); }
		set
		{
			anim.SetInteger("State", value);
			if (value == 0 && mode == OpenMode.Use)
			{
				anim.Play("CardIdle", 0, 0.0f);
			}
		}
	}
	
	// ACTION
	private Dictionary<int, CardAction> actionList = new Dictionary<int, CardAction>();
	/// <summary>
	/// Parsed in Awake into actionList keyed by each action's time, so two actions with the same
	/// time make Dictionary.Add throw.
	/// </summary>
	[SerializeField]
	private string[] actions;

	// OPTIONS
	public bool isUsable = true;
	public bool isSelected;
	public int value;
	/// <summary>
	/// When true, PlayAction does nothing without ownerUnit.targetUnit, and dragging searches for
	/// the nearest monster.
	/// </summary>
	public bool needTarget = true;

	// DYNAMIC OPTIONS
	public Transform parent
	{
		get{ return _parent; }
		// Records the slot's current localPosition as originPos, which a cancelled drag and
		// RemoveInBattle restore; Show-mode drags reuse originPos for the last pointer position.
		set
		{
			_parent = value;
			originPos = _parent.localPosition;
		}
	}
	private Transform _parent;
	public UIUnit ownerUnit;

	[SerializeField]
	private UITweenAlpha fader;
	private bool isDragging;
	/// <summary>
	/// Vertical pointer travel summed over a Show-mode drag; OnPointerUp treats less than 10 as a
	/// tap.
	/// </summary>
	private float movement;
	private Vector3 originPos;

	public Image stateImg;
	/// <summary>
	/// Grows on each Open outside Use mode and is copied by Clone.
	/// </summary>
	public int openCount;

	/// <summary>
	/// Unity flow; Wake Up Event
	/// </summary>
	private void Awake()
	{
		InitActions();
	}

	/// <summary>
	/// Initialize actions
	/// </summary>
	private void InitActions()
	{
		// Initialize action setting
		isUsable = true;

		// Null or empty entries are skipped.
		for (int i = 0; i < actions.Length; i++)
		{
			if (!string.IsNullOrEmpty(actions[i]))
			{
				CardAction cardAction = CardAction.Create(this, actions[i]);
				actionList.Add(cardAction.time, cardAction);
			}
		}
	}

	/// <summary>
	/// Values other than 0, 1 or 2 still show the image but keep its previous color.
	/// </summary>
	public void SetOpenState(int opState)
	{
		stateImg.gameObject.SetActive(true);
		switch(opState)
		{
			case 0: stateImg.color = Color.green; break;
			case 1: stateImg.color = Color.yellow; break;
			case 2: stateImg.color = Color.red; break;
		}
	}

	public void OnTab()
	{
		if (isUsable == false)
			return;
		
		if (mode != OpenMode.Show)
		{
			if (isSelected)
				Deselect();
			else
				Select();
		}
	}

	/// <summary>
	/// Shows the card at state 1 and locks it until the queued Deselect restores isUsable, with a
	/// delay of 1.0 in Use mode and 0.7 otherwise, when openCount also grows.
	/// </summary>
	public void Open(OpenMode m)
	{
		if (GAMEManager.instance.gameState == GameState.GameOver)
			return;

		gameObject.SetActive(true);
		mode = m;
		// Resets the fade tween so that a card faded out earlier is visible again.
		fader.ResetToBeginning(true);
		state = 1;
		isUsable = false;
		if (mode == OpenMode.Use)
		{
			EventManager.instance.AriseEvent(GameEvent.Create(gameObject, Deselect, 0, 1.0f, 0.0f));
		}
		// when get card
		else
		{
			openCount++;
			// auto deselect at second
			EventManager.instance.AriseEvent(GameEvent.Create(gameObject, Deselect, 0, 0.7f, 0.0f));
		}
	}

	/// <summary>
	/// Deselects this card.
	/// </summary>
	public void Deselect()
	{
		if (GAMEManager.instance.gameState == GameState.GameOver)
			return;

		// Restores usability, which Open, Use and RepackCard clear.
		isUsable = true;
		isSelected = false;
		state = 0; // normal state
	}

	public void Select()
	{
		if (GAMEManager.instance.gameState == GameState.GameOver)
			return;

		// A repeated select returns here, so Get and Run are not queued twice for one card.
		if (isSelected)
			return;

		// In Use or Get mode during play, the card is taken when the player has room; otherwise
		// the full-hand alert opens and the card is released after 0.5s.
		isSelected = true;
		state = 2; // get state
		if (mode != OpenMode.Show)
		{
			if (GAMEManager.instance.gameState == GameState.Play)
			{
				// If there is room, Get runs after 0.5 and the player's Run resumes after 1.5; if
				// not, the full-hand alert opens.
				if (UIPlayer.instance.CheckAddCard(this))
				{
					EventManager.instance.AriseEvent(GameEvent.Create(gameObject, Get, 0, 0.5f, 0.0f));
					EventManager.instance.AriseEvent(GameEvent.Create(UIPlayer.instance, UIPlayer.instance.Run, 0, 1.5f, 0.0f));
				}
				else
				{
					StageManager.instance.OpenAlertFullCard(this);
					EventManager.instance.AriseEvent(GameEvent.Create(gameObject, Deselect, 0, 0.5f, 0.0f));
				}
			}
			else
			{
				// Outside Play, any other selected win-screen card is deselected, so only this one
				// stays chosen.
				for (int i = 0; i < UIWin.instance.cards.Count; i++)
				{
					UICard card = UIWin.instance.cards[i];
					// if other targets selected, deselect
					if (card != this && card.isSelected)
						card.Deselect();
				}
			}
		}
		else if (ownerUnit is UIPlayer && mode == OpenMode.Use)
		{
			for (int i = 0; i < UICardSelection.instance.cards.Count; i++)
			{
				UICard card = UICardSelection.instance.cards[i];
				// if other targets selected, deselect
				if (card != this && card.isSelected)
					card.Deselect();
			}
		}
	}

	/// <summary>
	/// Outside Play, every other win-screen card is discarded, and this card's motion plays by
	/// matching index into cardMotions; in any state PackCard follows after 1.0 and the card moves
	/// to state 3.
	/// </summary>
	public void Get()
	{
		if (GAMEManager.instance.gameState != GameState.Play)
		{ // when win or inventory, repack origin card
			for (int i = 0; i < UIWin.instance.cards.Count; i++)
			{
				UICard card = UIWin.instance.cards[i];
				if (card != this)
					card.Discard();
				else
					UIWin.instance.cardMotions[i].PlayForward();
			}
		}
		EventManager.instance.AriseEvent(GameEvent.Create(gameObject, PackCard, 0, 1.0f, 0.0f));

		state = 3;
	}

	/// <summary>
	/// Only for cards not owned by the player; a null owner also passes the check. The card plays
	/// CardEnemyUse and hides after 2.0.
	/// </summary>
	public void Show()
	{
		if (ownerUnit is UIPlayer == false)
		{
			gameObject.SetActive(true);
			mode = OpenMode.Use;
			state = 5;
			anim.Play("CardEnemyUse", 0, 0.0f);
			EventManager.instance.AriseEvent(GameEvent.Create(gameObject, HideCard, 0, 2.0f, 0.0f));
		}
	}

  /// <summary>
  /// Runs once until isUsable is restored. For a player card, RemoveInBattle runs at 2.0, before
  /// the battle action scheduled for every owner at 2.2.
  /// </summary>
  public void Use()
	{
		if (isUsable == false)
			return;

		isUsable = false;
		if (ownerUnit is UIPlayer)
		{
			// roll selected card
			SoundManager.instance.Play("dune_selectcard");
			StatisticsManager.instance.AddStatistics("UseCard", cardType.ToString(), 1);
			if (cardRank == CardRank.Rare)
				StatisticsManager.instance.AddStatistics("UseRareCard", string.Empty, 1);

			state = 3;
			EventManager.instance.AriseEvent(GameEvent.Create(gameObject, RemoveInBattle, 0, 2.0f, 0.0f));

			// Every other hand card goes back to battleCards, leaving this card as the reserved
			// one.
			List<UICard> handCards = UICardSelection.instance.cards;
			for (int i = 0; i < handCards.Count; i++)
			{
				if (handCards[i] != this) // to other cards
         {
					handCards[i].RepackCard(); // return to deck
				}
			}
			ownerUnit.ReserveCard(this);
			UICardSelection.instance.isUsing = true;
		}

		EventManager.instance.AriseEvent(GameEvent.Create(UIBattle.instance, UIBattle.instance.PlayAction, 0, 2.2f, 0.0f));
	}

	/// <summary>
	/// Returns the registered action's own result; it returns false when a required target is
	/// missing or no action has this actionTime.
	/// </summary>
	public bool PlayAction(int actionTime)
	{
		if (needTarget && ownerUnit.targetUnit == null)
			return false;

		if (actionList.ContainsKey(actionTime))
		{
			CardAction action = actionList[actionTime];
			return action.Play(ownerUnit);
		}
		return false;
	}

	/// <summary>
	/// Puts the hand slot back at originPos, hides the card and moves it under bgRoot with a reset
	/// fader, ready for reuse.
	/// </summary>
	public void RemoveInBattle()
	{
		if (parent != null)
			parent.localPosition = originPos;
		state = 0; // normal state
		gameObject.SetActive(false);
		transform.SetParent(StageManager.instance.bgRoot, false);
		fader.ResetToBeginning(true);
	}

	/// <summary>
	/// Locks the card so it cannot be used while fading back into the deck; HideCard runs when the
	/// fade finishes.
	/// </summary>
	private void RepackCard()
	{
		UIPlayer.instance.battleCards.Add(this);
		isUsable = false;

		// hide after play motion
		fader.PlayForward();
		fader.onFinish = HideCard;
	}

	/// <summary>
	/// After the fade, AddAndHideCard gives the card to the player and records the pickup.
	/// </summary>
	public void PackCard()
	{
		fader.PlayForward();
		fader.onFinish = AddAndHideCard;
	}

	public void AddAndHideCard()
	{
		UIPlayer.instance.AddCard(this);
		StatisticsManager.instance.AddStatistics("GetCard", cardType.ToString(), 1);
		if (cardRank == CardRank.Rare)
			StatisticsManager.instance.AddStatistics("GetRareCard", string.Empty, 1);
		HideCard();
	}

 	/// <summary>
 	/// Only player cards go back to state 0 under bgRoot; onFinish is cleared so that a later fade
 	/// runs no stale callback.
 	/// </summary>
 	public void HideCard()
	{
		gameObject.SetActive(false);
		if (ownerUnit is UIPlayer)
		{
			state = 0; // normal state
			transform.SetParent(StageManager.instance.bgRoot, false);
		}
		fader.ResetToBeginning(true);
		fader.onFinish = null;
	}
	
	/// <summary>
	/// The card fades out, and DestroyCard runs when the tween finishes.
	/// </summary>
	public void Discard()
	{
		fader.onFinish = DestroyCard;
		fader.PlayForward();
	}

	/// <summary>
	/// Removes the card from its owner's list when it has one; UICardList and UICardInfo call this
	/// to dispose of their clones.
	/// </summary>
	public void DestroyCard()
	{
		StopAllCoroutines();
		if (ownerUnit != null)
			ownerUnit.RemoveCard(this);
		
		Destroy(gameObject);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (mode != OpenMode.Show && isUsable)
			Select();
	}

	/// <summary>
	/// In Use mode, a release without a drag deselects. In Show mode, an unselected card counts a
	/// release as a tap when movement is under 10, opening card info and, in battle, showing the
	/// state mark.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		if (mode == OpenMode.Use && !isDragging) {
			Deselect();
		}
		else if (mode == OpenMode.Show && !isSelected)
		{
			if (movement < 10)
			{
				UICardList.instance.ShowCardInfo(this);
				if (GAMEManager.instance.gameState == GameState.Battle)
					stateImg.gameObject.SetActive(true);
			}
			movement = 0;
		}
	}

	/// <summary>
	/// In Use mode, setting isDragging stops OnPointerUp from deselecting mid-drag. In Show mode,
	/// the pointer position is kept for measuring travel, and the drag is handed to the scroll
	/// view.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (mode == OpenMode.Use && isUsable) {
			isDragging = true;
		}
		else if (mode == OpenMode.Show && !isSelected)
		{
			// prepare drag
			originPos = eventData.position;
			movement = 0;

			// if any directions used, give control to parent
			// can't know propper direction before drag, so always give control to parent
			UICardList.instance.scrollView.SendMessage("OnBeginDrag", eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (mode == OpenMode.Use && isUsable)
		{
			// apply drag visuals
			Rect area = UICardSelection.instance.cardArea;
			// A viewport point such as (0.5, 0.2) on a 1080x1920 screenSize becomes (540, 384),
			// the units cardArea is tested in.
			Vector2 touchPos = Camera.main.ScreenToViewportPoint(eventData.position);
			touchPos = new Vector2(touchPos.x * UIManager.instance.screenSize.x, touchPos.y * UIManager.instance.screenSize.y);
			// Inside the hand area the card is selected, snapped back to its slot and any target
			// is cleared; outside it is deselected and follows the pointer.
			if (area.Contains(touchPos)) {
				if (!isSelected) {
					Select();
					parent.localPosition = originPos;
					UIPlayer.instance.targetUnit = null;
					EffectManager.instance.SetVisualTarget(null, false);
				}
			} else {
				if (isSelected)
					Deselect();
				parent.localPosition = touchPos;

				// switch target
				if (needTarget) {
					// The touch point is shifted so the screen center is the origin, which matches
					// monster plus panel localPositions; the nearest monster closer than the
					// screen height becomes the target, otherwise the target is null.
					Vector3 pos = (touchPos - UIManager.instance.screenSize * 0.5f);
					UIUnit minTarget = null;
					float minDist = UIManager.instance.screenSize.y;
					List<UIUnit> monsters = UIBattle.instance.GetMonsters();
					for (int i = 0; i < monsters.Count; i++) {
						UIUnit monster = monsters[i];
						Vector3 origin = monster.thisTransform.localPosition + UIBattle.instance.monsterPanel.transform.localPosition;
						float dist = Vector3.Distance(origin, pos);
						if (dist < minDist) {
							minTarget = monsters[i];
							minDist = dist;
						}
					}
					
					UIPlayer.instance.targetUnit = minTarget;
					EffectManager.instance.SetVisualTarget(minTarget, true);
				}
			}
		}
		else if (mode == OpenMode.Show && !isSelected)
		{
			// calculate for scroll deadzone
			movement += Mathf.Abs(originPos.y - eventData.position.y);
			// For example, pointer y 300 then 296 adds 4, and two such steps total 8, still a tap.
			originPos = eventData.position;
			// send drag message to parent scroll
			UICardList.instance.scrollView.SendMessage("OnDrag", eventData);
		}
	}

	/// <summary>
	/// Releasing outside the hand area uses the card if it needs no target or has found one; any
	/// other release deselects it and returns the slot to originPos.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		isDragging = false;
		
		if (mode == OpenMode.Use && isUsable)
		{
			// apply end drag visuals
			if (!isSelected)
			{
				if (needTarget)
				{
					if (UIPlayer.instance.targetUnit != null)
					{
						// use
						EffectManager.instance.SetVisualTarget(UIPlayer.instance.targetUnit, false);
						Use();
						return;
					}
				}
				else
				{
					// use
					Use();
					return;
				}
			}
			// reset
			Deselect();
			parent.localPosition = originPos;
		}
		else if (mode == OpenMode.Show && !isSelected)
		{
			// if any directions used, give control to parent
			UICardList.instance.scrollView.SendMessage("OnEndDrag", eventData);
		}
	}
}
