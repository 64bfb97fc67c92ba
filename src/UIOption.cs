/*
 * Options panel. While open it pauses time and the player's sound, and closing resumes both.
 * Opening registers the panel as UIManager.option, so instance resolves to it. Each toggle changes
 * a SoundManager or LocalizationManager setting, then calls RefreshOptions. RefreshOptions redraws
 * the labels and also refreshes the intro menu, so the Continue text follows a language change.
 */
using static Commons;
using UnityEngine;
using UnityEngine.UI;

public class UIOption : UIBase {
	public Text soundText;

	public Text vibrationText;

	public Text languageText;

	private Color onColor = Color.white;

	private Color offColor = new Color32(42, 44, 72, 255);

	/// <summary>
	/// Returns null when there is no UIManager or no options panel is registered.
	/// </summary>
	public static UIOption instance {
		get {
			if(UIManager.instance != null) {
				return UIManager.instance.option;
			}
			return null;
		}
	}

	protected override bool OnOpen() {
		base.OnOpen();

		if (UIPlayer.instance != null) {
			UIPlayer.instance.PauseSound();
		}
		UIManager.instance.option = this;
		// PauseHard is matched by PlayHard in OnClose, so time stays paused until this panel
		// closes.
		TimeManager.instance.PauseHard();
		RefreshOptions();
		AdsManager.instance.ShowOptionBanner();
		return true;
	}

	protected override void OnClose() {
		base.OnClose();

		if(UIPlayer.instance != null) {
			UIPlayer.instance.ResumeSound();
		}

		UIManager.instance.option = null;
		TimeManager.instance.PlayHard();
		AdsManager.instance.HideBanner();
	}

	private void RefreshOptions() {
		if(soundText != null) {
			if (SoundManager.instance.soundMute) {
				soundText.text = "off";
				soundText.color = offColor;
			} else {
				soundText.text = "on";
				soundText.color = onColor;
			}
		}
		if (vibrationText != null) {
			if (SoundManager.instance.vibrationMute) {
				vibrationText.text = "off";
				vibrationText.color = offColor;
			} else {
				vibrationText.text = "on";
				vibrationText.color = onColor;
			}
		}
		if(languageText != null) {
			languageText.text = LocalizationManager.instance.GetLanguage();
			languageText.font = LocalizationManager.instance.GetProperFont();
		}
		if(UIIntro.instance != null) {
			UIIntro.instance.RefreshMenu();
		}
	}

	public void ToggleSound() {
		SoundManager.instance.soundMute = !SoundManager.instance.soundMute;
		RefreshOptions();
	}

	public void ToggleVibration() {
		SoundManager.instance.vibrationMute = !SoundManager.instance.vibrationMute;
		RefreshOptions();
	}

	public void ChangeNextLanguage() {
		LocalizationManager.instance.ChangeLanguage();
		RefreshOptions();
	}

	public void ChangePrevLanguage() {
		LocalizationManager.instance.ChangeLanguage(false);
		RefreshOptions();
	}

	public void GoToMain() {
		GAMEManager.instance.BackToMenu();
	}
}
