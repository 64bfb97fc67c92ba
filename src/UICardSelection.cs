/*
 * Shows the cards offered for a battle turn, one card per base, spaced horizontally and centred on
 * basePosition. When there is nothing to choose, the panel skips itself and queues
 * UIBattle.PlayAction directly, so the turn still goes ahead. selectedCard reports whichever card
 * is flagged as selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICardSelection : UIBase
{
    public static UICardSelection instance
    {
        get
        {
            if (StageManager.instance != null)
            {
                return StageManager.instance.selectCard;
            }
            return null;
        }
    }

    public Transform[] cardBases;
    public bool isUsing;

    [HideInInspector]
    public List<UICard> cards = new List<UICard>();
    public Vector3 basePosition = new Vector3(540, 500);
    public float baseOffset = 400;

    /// <summary>
    /// A screen-wide strip from the bottom up to 1.2 times basePosition.y, which is 600 with the
    /// default of 500.
    /// </summary>
    public Rect cardArea
    {
        get
        {
            return new Rect(0, 0, UIManager.instance.screenSize.x, basePosition.y * 1.2f);
        }
    }
    public UICard selectedCard
    {
        get
        {
            // Returns the first selected card in list order, or null if none is selected.
            for (int i = 0; i < cards.Count; ++i)
            {
                if (cards[i].isSelected)
                {
                    return cards[i];
                }
            }
            return null;
        }
    }
    protected override bool OnOpen()
    {
        // Outside battle the panel refuses to open and hides itself.
        if (GAMEManager.instance.gameState != GameState.Battle)
        {
            gameObject.SetActive(false);
            return false;
        }

        isUsing = false;

        int count = cards.Count;

        if (count == 0)
        {
            // With no cards, normal game speed is doubled and the turn plays without a selection;
            // any other time scale is left as it is.
            if (Time.timeScale == 1f)
            {
                Time.timeScale = 2f;
            }
            EventManager.instance.AriseEvent(
                GameEvent.Create(UIBattle.instance, UIBattle.instance.PlayAction, 0, 1, 0));

            gameObject.SetActive(false);
            return false;
        }

        base.OnOpen();

        for (int i = 0; i < cardBases.Length; ++i)
        {
            // Cards left on a base from an earlier turn are hidden first.
            var cardList = cardBases[i].GetComponentsInChildren<UICard>();
            for (int j = 0; j < cardList.Length; ++j)
            {
                cardList[j].HideCard();
            }

            if (i < count)
            {
                cards[i].transform.SetParent(cardBases[i], false);
                cards[i].parent = cardBases[i];
                cards[i].Open(OpenMode.Use);
                cardBases[i].gameObject.SetActive(true);
                // Centres the cards on basePosition: with three cards and an offset of 400, the x
                // offsets are -400, 0 and 400, so x becomes 140, 540 and 940. Bases beyond the
                // card count are hidden.
                cardBases[i].localPosition = Vector3.right * (i * baseOffset - ((count - 1) * baseOffset / 2)) + basePosition;
            }
            else
            {
                cardBases[i].gameObject.SetActive(false);
            }
        }

        StageManager.instance.OpenTutorial(1);

        return true;
    }
}
