/*
 * Panel shown when the player's hand is full. It displays the current and maximum card counts and
 * offers to discard or replace a card.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFullCard : UIBase {

	public Text cardCount;

	protected override bool OnOpen()
	{
		base.OnOpen();

		this.cardCount.text = 
			UIPlayer.instance.currCardCount.ToString() + 
				"/" + UIPlayer.instance.maxCardCount.ToString();
		return true;
	}

	public void Discard()
	{
        // During map play it discards the newly appended card and queues the player to resume
        // running; in other states it discards through the win panel.
        if (GAMEManager.instance.gameState == GameState.Play)
        {
            StageManager.instance.appendedCard.Discard();
            Close();
            EventManager.instance.AriseEvent(
            GameEvent.Create(UIPlayer.instance, UIPlayer.instance.Run, 0, 1f, 0));
        }
        else
        {
            Close();
            UIWin.instance.DiscardAll();
        }
	}

	public void Replace()
	{
		Close();
		StageManager.instance.OpenCardListView(true);
	}
}
