/*
 * Runs the title screen through IntroState. In the first scene it starts in Start, and WaitTap
 * shows the touch prompt. Otherwise it waits for the start-loading panel to call ShowMenu.
 * ShowMenu fades the menus in over one second, then sets the game state to Main and the intro
 * state to Menu. StartGame and ContinueGame act only in Menu.
 */
using System.Collections;
using static Commons;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIIntro : UIBase {
	public GameObject touchToStart;
	public Text touchText;
	public UITweenAlpha menus;
	public IntroState state;
	public GameObject gameMgr;

	public UISoundButton continueBtn;
	public Text continueText;

	public GameObject prefPrivacy;

	/// <summary>
	/// Searches the scene on every access and returns null when no intro panel is loaded.
	/// </summary>
	public static UIIntro instance {
		get {
			return FindObjectOfType<UIIntro>();
		}
	}

	void Awake() {
		// Creates the game manager from its prefab only when none exists yet.
		if (GAMEManager.instance == null) {
			Instantiate(gameMgr);
		}
	}

	void Start() {
		SoundManager.instance.StopBGSound();

		touchToStart.SetActive(false);
		menus.ResetToBeginning();
		menus.gameObject.SetActive(false);

		if(GAMEManager.instance.isFirstScene) {
			state = IntroState.Start;
		} else {
			state = IntroState.Wait;
			UIManager.instance.OpenStartLoading(ShowMenu);
		}
	}

	public void OpenPrivacyPopup() {
		Instantiate(prefPrivacy, UIManager.instance.root);
	}

	public void WaitTap() {
		if(state == IntroState.Start) {
			touchToStart.SetActive(true);
			state = IntroState.Wait;
		}
	}

	public void ShowMenu() {
		if(state == IntroState.Wait) {
			StartCoroutine(ShowingMenu());
		}
	}

	private IEnumerator ShowingMenu() {
		RefreshMenu();
		menus.gameObject.SetActive(true);
		// The prompt is active only if WaitTap ran, so its text fades out only in that case.
		if(touchToStart.activeSelf) {
			touchText.CrossFadeAlpha(0f, 1f, false);
		}
		menus.PlayForward();
		state = IntroState.Fade;

		yield return new WaitForSeconds(1f);

		GAMEManager.instance.gameState = GameState.Main;
		state = IntroState.Menu;
		if(touchToStart.activeSelf) {
			touchToStart.SetActive(false);
		}
	}

	/// <summary>
	/// Continue is enabled only when saved data exists, and its label gets the saved stage name on
	/// a second, smaller line.
	/// </summary>
	public void RefreshMenu() {
		continueText.text = LocalizationManager.instance.GetText("Continue");
		continueText.font = LocalizationManager.instance.GetProperFont();
		if (DataManager.instance.ExistsSavedData()) {
			continueBtn.interactable = true;
			continueText.text += "\n<size=40>(" + DataManager.instance.GetSavedStageName() + ")</size>";
		} else {
			continueBtn.interactable = false;
		}
	}

	public void StartGame() {
		if(state == IntroState.Menu) {
			GAMEManager.instance.gameCount++;
			DataManager.instance.InitUserData(true);
			GAMEManager.instance.StartStage();
		}
	}

	public void ContinueGame() {
		if (state == IntroState.Menu) {
			DataManager.instance.InitUserData(false);
			GAMEManager.instance.StartStage();
		}
	}

	public void ShowAchievements() {
		SocialManager.instance.ShowAchievements();
	}

	public void ShowLeaderBoard() {
		SocialManager.instance.ShowLeaderBoard();
	}
}
