/*
 * Runs the turn-based battle screen. SetMonster loads the enemies before the panel opens. OnOpen
 * lays them out and queues ToNextTurn, which offers cards through the card selection panel.
 * PlayAction then runs the Playing coroutine, which plays the reserved actions of the player and
 * each monster slot by slot and queues ToNextTurn again. RemoveMonster ends this loop by queuing
 * Win when the last enemy leaves the list, and OnClose removes card objects and restores the map
 * UI. Every phase reads the monsters list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBattle : UIBase
{
	/// <summary>
	/// Resolves to the battle map held by StageManager, or null when no StageManager exists.
	/// </summary>
	public static UIBattle instance
	{
		get
		{
			if (StageManager.instance != null)
			{
				return StageManager.instance.battleMap;
			}
			return null;
		}
	}

    /// <summary>
    /// Units fought in this battle; for a monster with children it holds the children, not the
    /// parent.
    /// </summary>
    private List<UIUnit> monsters = new List<UIUnit>();
    private UIUnit originMonster;
    public Transform[] monsterCardRoots;
    public UIWin winPanel;

    [SerializeField]
    private UnityEngine.UI.Image[] rocks;
    [SerializeField]
    private Vector3 monsterPosition;
    public bool isBoss;
    public int turn;
    public static float turnMotionTime = 0.4f;
    public Transform monsterPanel;
    //================================================================
    public void SetMonster(UIMonster monster)
    {
        // Boss status comes from the concrete type, and Win uses it to choose between the score
        // board and the win panel.
        if (monster is UIBossMonster)
        {
            isBoss = true;
        }
        else
        {
            isBoss = false;
        }

        // Cleared first so units from an earlier battle don't carry over.
        monsters.Clear();

        // A grouped monster is parented at the panel origin and only its children enter the list,
        // so each child is targeted and removed on its own.
        if (monster.hasChild)
        {
            monster.thisTransform.localPosition = Vector3.zero;
            monster.thisTransform.SetParent(monsterPanel, false);
            monsters.AddRange(monster.childMonsters);
        }
        else
        {
            monster.thisTransform.SetParent(monsterPanel, false);
            monsters.Add(monster);
        }
    }
    public List<UIUnit> GetMonsters()
    {
        return monsters;
    }
    public void RemoveMonster(UIUnit monster)
    {
        // Win is queued only when the unit was actually in the list and was the last one; removing
        // an absent or already removed unit does nothing.
        if (monsters.Remove(monster))
        {
            if (monsters.Count == 0)
            {
                EventManager.instance.AriseEvent(
                    GameEvent.Create(this, Win, 0, 0.1f, 0));
            }
        }
    }
    public void Win()
    {
        // Once the game is over, a late win is ignored.
        if (GAMEManager.instance.gameState != GameState.GameOver)
        {
            GAMEManager.instance.gameState = GameState.Reward;
            StatisticsManager.instance.AddStatistics("WinBattle", string.Empty, 1);

            if (isBoss)
            {
                StatisticsManager.instance.AddStatistics("ClearStage", GAMEManager.instance.stageIndex.ToString(), 1);
            }


            // Beating the boss of the final stage goes straight to the score board; any other win
            // closes card selection if it is open and shows the win panel.
            if (isBoss && GAMEManager.instance.stageIndex == GAMEManager.instance.finalStageIndex)
            {
                StageManager.instance.OpenScoreBoard();
            }
            else
            {
                if (UICardSelection.instance.isOpened)
                {
                    UICardSelection.instance.Close();
                }
                winPanel.winBoss = isBoss;
                winPanel.Open();
            }
        }
    }

    protected override bool OnOpen()
    {
        base.OnOpen();

        SoundManager.instance.ReduceBGVolume();
        ObjectManager.instance.StartBattle();

        // turn restarts at zero so that ToNextTurn plays the battle-start sound on its first call.
        turn = 0;

        StageManager.instance.bossWarning.SetActive(false);
        StageManager.instance.arrowBtns.SetActive(false);

        // Names are joined one per line for the stage title.
        string names = string.Empty;
        for (int i = 0; i < monsters.Count; ++i)
        {
            if (i > 0)
            {
                names += "\n"; 
            }
            names += monsters[i].unitName;

            var pos = monsterPosition;
            // Spreads units 500 apart, centred on zero: with 3 units x is -500, 0 and 500; with 2
            // units it is -250 and 250; a single unit sits at 0.
            pos.x = -250 * (monsters.Count - 1) + (i * 500); //centering
            monsters[i].thisTransform.localPosition = pos;
            monsters[i].unitView.localScale *= 1.2f;

            var parent = monsters[i].thisTransform.parent;
            // A group parent is reset to the origin so its children's positions are measured from
            // the panel centre.
            if (parent.GetComponent<UIMonster>() != null)
            {
                parent.localPosition = Vector3.zero;
            }
        }
        StageManager.instance.stageName.text = names;
        StageManager.instance.stageName.font = LocalizationManager.instance.GetProperFont();

        //set rock image
        rocks[0].sprite = StageManager.instance.currStage.rockImage;
        rocks[1].sprite = StageManager.instance.currStage.rockImage;

        // The first turn is queued through EventManager rather than called directly.
        EventManager.instance.AriseEvent(
            GameEvent.Create(this, ToNextTurn, 0, 1f, 1f));

        return true;
    }

    protected override void OnClose()
    {
        base.OnClose();

        // Background volume is restored only when returning to map play, not on game over or in
        // the reward state.
        if (GAMEManager.instance.gameState == GameState.Play)
        {
            SoundManager.instance.RecoveryBGVolume();
        }

        UIWin.instance.Close();

        for (int i = 0; i < monsterCardRoots.Length; ++i)
        {
            // Destroy is deferred to the end of the frame, so DetachChildren below unparents the
            // children at once and leaves the roots empty for the next battle.
            for (int j = monsterCardRoots[i].childCount - 1; j >= 0; --j)
            {
                Destroy(monsterCardRoots[i].GetChild(j).gameObject);
            }

            monsterCardRoots[i].DetachChildren();
        }

        ObjectManager.instance.FinishBattle();

        StageManager.instance.arrowBtns.SetActive(true);
        StageManager.instance.stageName.text = StageManager.instance.currStage.stageName;
        StageManager.instance.stageName.font = LocalizationManager.instance.defaultFont;
    }
    public void ToNextTurn()
    {
        // No new turn starts while the win panel is showing.
        if (!winPanel.isOpened)
        {
            // A pending revive, set on the game-over continue path, revives the player and removes
            // monsters already at zero health; walking backward keeps indices valid if a removal
            // shrinks the list.
            if (UIPlayer.instance.reserveRevive)
            {
                UIPlayer.instance.Revive();
                for (int i = monsters.Count - 1; i >= 0; --i)
                {
                    if (monsters[i].currHealthPoint == 0)
                    {
                        monsters[i].RemoveUnit();
                    }
                }
                UIPlayer.instance.reserveRevive = false;

                // If no monsters remain, the method stops without offering cards.
                if (monsters.Count == 0)
                {
                    return;
                }
            }

            if (turn == 0)
            {
                SoundManager.instance.Play("dune_battlestart");
            }

            ++turn;
            // Each turn offers three random cards from the player.
            List<UICard> cards = UIPlayer.instance.GetRandomCards(3);
            StageManager.instance.OpenCardSelection(cards);
            StageManager.instance.RefreshPlayer();
        }
    }
    public void PlayAction()
    {
        UICardSelection.instance.Close();
        StartCoroutine(Playing());
    }
    /// <summary>
    /// Before playing, each living monster with no current card takes its next reserved card;
    /// Dequeue followed by Enqueue rotates the queue, so A,B,C yields A, then B, then C, then A
    /// again.
    /// </summary>
    IEnumerator Playing()
    {
        for (int i = 0; i < monsters.Count; ++i)
        {
            if (monsters[i] == null || monsters[i].currState == UnitMotion.Die)
            continue;

            if (monsters[i].currCard == null && monsters[i].reservedCards.Count > 0)
            {
                monsters[i].currCard = monsters[i].reservedCards.Dequeue();
                monsters[i].reservedCards.Enqueue(monsters[i].currCard);

                if (monsters[i].currCard != null)
                {
                    monsters[i].currCard.Show();
                }
            }
        }

        const float actionGap = 0.1f;
        const float playerHitGap = 1f;

        yield return new WaitForSeconds(1);
        // There are three action slots. In each one the player acts first, then every monster in
        // list order, with a 0.1s gap after each action played.
        for (int i = 0; i < 3; ++i)
        {
            var played = UIPlayer.instance.PlayReservedAction(i);
            if (played)
            {
                yield return new WaitForSeconds(actionGap);
            }
            for (int j = 0; j < monsters.Count; ++j)
            {
                if (monsters[j].PlayReservedAction(i))
                {
                    played = true;
                    yield return new WaitForSeconds(actionGap);
                }
            }

            // The pause after a slot is 1s when anything was played, and always after the middle
            // slot; otherwise it is 0.2s.
            if (played || i == 1)
            {
                yield return new WaitForSeconds(playerHitGap);
            }
            else
            {
                yield return new WaitForSeconds(0.2f);
            }
        }

        // After all slots, every unit finishes its turn and the next turn is queued, which closes
        // the loop.
        UIPlayer.instance.FinishTurn();
        for (int i = 0; i < monsters.Count; ++i)
        {
            monsters[i].FinishTurn();
        }

        EventManager.instance.AriseEvent(
            GameEvent.Create(this, ToNextTurn));
    }

    /// <summary>
    /// Moves the battle panel, and shifts the player from its default position by the same offset,
    /// so both shake together; Vector2.zero restores them.
    /// </summary>
    public void MoveField(Vector2 offset)
    {
        transform.localPosition = offset;
        UIPlayer.instance.thisTransform.localPosition = UIPlayer.instance.defaultPosition + new Vector3(offset.x, offset.y);
    }
    public void SetMonsterCards(UIUnit monster, UICard[] cardList)
    {
        // Finds the monster's place in the list to choose its card root; if the monster isn't
        // found, index stays 0 and the first root is used.
        int index = 0;
        for (int i = 0; i < monsters.Count; ++i)
        {
            if (monsters[i] == monster) 
            {
                index = i;
                break;
            }
        }

        for (int i = 0; i < cardList.Length; ++i)
        {
            cardList[i].transform.SetParent(monsterCardRoots[index], false);
            // Cards are parked 1000 units above their root.
            cardList[i].transform.localPosition = Vector3.up * 1000;
        }
    }
}
