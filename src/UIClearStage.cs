/*
 * Offers a choice of HP or attack reward after a stage and applies the current stage's value to
 * the player. It then advances the stage index, saves, and starts the next stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClearStage : UIBase {

	public Text hpBonus;
	public Text atkBonus;

	protected override bool OnOpen()
	{
		UIWin.instance.Close();

		base.OnOpen();

		this.hpBonus.text = "HP\n+" + StageManager.instance.currStage.hpReward;
		this.atkBonus.text = "ATK\n+" + StageManager.instance.currStage.atkReward;

		return true;
	}

	public void SelectHpUp()
	{
		UIPlayer.instance.UpgradeHP( StageManager.instance.currStage.hpReward);
		this.ClearStage();
	}

	public void SelectAtkUp()
	{
		UIPlayer.instance.UpgradeDamage(StageManager.instance.currStage.atkReward);
		this.ClearStage();
	}

	private void ClearStage()
	{
		GAMEManager.instance.newGame = false;
		// The index is raised before saving, so both saves run with the next stage index.
		GAMEManager.instance.stageIndex ++;

		UIPlayer.instance.SavePlayerData ();
		DataManager.instance.SaveUserData ();
		GAMEManager.instance.StartStage ();
	}
}
