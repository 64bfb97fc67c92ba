/*
 * End-of-run score board used for both a clear and a game over. It picks the background, fills six
 * category scores, and stores and reports the total. It then saves user data, calls InitUserData,
 * and counts the total up after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIScoreBoard : UIBase {

	public GameObject bgClear;
	public GameObject bgGameOver;
	public Text[] scores;
	public UINumber totalScore;

	protected override bool OnOpen()
	{
		base.OnOpen();

		if (GAMEManager.instance.gameState == GameState.GameOver)
		{
			this.bgClear.SetActive(false);
			this.bgGameOver.SetActive(true);
		}
		else
		{
			this.bgClear.SetActive(true);
			this.bgGameOver.SetActive(false);
		}

		this.scores[0].text = StatisticsManager.instance.GetDeathScore().ToString();
		this.scores[1].text = StatisticsManager.instance.GetCollisionScore().ToString();
		this.scores[2].text = StatisticsManager.instance.GetCardScore().ToString();
		this.scores[3].text = StatisticsManager.instance.GetStageScore().ToString();
		this.scores[4].text = StatisticsManager.instance.GetDamageScore().ToString();
		this.scores[5].text = StatisticsManager.instance.GetMonsterScore().ToString();

		GAMEManager.instance.totalScore = StatisticsManager.instance.GetTotalScore();
		SocialManager.instance.ReportMyScore();

        // The Ending statistic is recorded only for a cleared run.
        if (GAMEManager.instance.gameState != GameState.GameOver)
        {
            StatisticsManager.instance.AddStatistics("Ending", string.Empty, 1);
        }

		DataManager.instance.SaveUserData();

		// The count-up reads the totalScore set above; WaitForSecondsRealtime keeps the 2.5s delay
		// independent of Time.timeScale.
		StartCoroutine (this.SetTotalScore (2.5f));

		DataManager.instance.InitUserData (true);
		return true;
	}

	private IEnumerator SetTotalScore(float delay)
	{
		yield return new WaitForSecondsRealtime (delay);
		this.totalScore.ChangeNumber (0, GAMEManager.instance.totalScore, 1f);
	}

	public void OnOK()
	{
        // A cleared run goes on to nickname entry; a game over returns to the menu.
        if (GAMEManager.instance.gameState != GameState.GameOver)
        {
            StageManager.instance.OpenNickName();
        }
        else
        {
            GAMEManager.instance.BackToMenu();
        }
	}
}
