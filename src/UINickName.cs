/*
 * Asks for a nickname. Opening shows the total score and clears the field. OK needs at least three
 * characters, registers the user, fetches the top ten ranking, then closes and opens the credits.
 * Each network call gets the same method as both callbacks.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class UINickName : UIBase {
	public InputField nickNameText;
	public Text myScoreText;

	public void ValidateNickName(string str) {
		// Removes every character that is not a word character.
		nickNameText.text = Regex.Replace(str, @"[^\w0-9]", string.Empty);
	}

	protected override bool OnOpen() {
		base.OnOpen();
		myScoreText.text = GAMEManager.instance.totalScore.ToString();
		nickNameText.text = string.Empty;
		return true;
	}

	public void OnOK() {
		if(nickNameText.text.Length < 3) {
			UIManager.instance.OpenMessagePopup(LocalizationManager.instance.GetText("NameDesc"));
			return;
		}
		NetworkManager.instance.AddUser(nickNameText.text, GetRankings, GetRankings);
	}

	private void GetRankings() {
		NetworkManager.instance.GetUserRanking(0, 10, OpenCredit, OpenCredit);
	}

	private void OpenCredit() {
		Close();
		StageManager.instance.OpenCredit();
	}
}
