using UnityEngine;
using System.Collections;

/// <summary>
/// Turns button presses and the back key into queued game events.
/// </summary>
public class InputEventHandler : MonoBehaviour
{
	public static InputEventHandler instance
	{
		get
		{
			if (UIManager.instance != null)
				return UIManager.instance.inputHandler;
			else
				return null;
		}
	}

	private IEnumerator listener;

	/// <summary>
	/// Unity flow; Start Event
	/// </summary>
	private void Start()
	{
		// Start Input Listener if none
		if (listener == null)
		{
			listener = KeyListener();
			StartCoroutine(listener);
		}
	}

	public void OnTouchToStart()
	{
		// Show Menu
		EventManager.instance.AriseEvent(GameEvent.Create(UIIntro.instance, UIIntro.instance.ShowMenu, 0, 0.0f, 0.0f));
	}

	public void OnNewGame()
	{
		// Start new game
		EventManager.instance.AriseEvent(GameEvent.Create(UIIntro.instance, UIIntro.instance.StartGame, 0, 0.0f, 0.0f));
	}

	public void OnContinue()
	{
		// Continue game
		EventManager.instance.AriseEvent(GameEvent.Create(UIIntro.instance, UIIntro.instance.ContinueGame, 0, 0.0f, 0.0f));
	}

	public void OnOption()
	{
		// Open Option
		EventManager.instance.AriseEvent(GameEvent.Create(UIManager.instance, UIManager.instance.OpenOption, 0, 0.0f, 0.0f));
	}
	public void OnCloseOption()
	{
		// Close Option
		EventManager.instance.AriseEvent(GameEvent.Create(UIOption.instance, UIOption.instance.Close, 0, 0.0f, 0.0f));
	}

	public void OnToggleSound()
	{
		// Toggle Sound
		EventManager.instance.AriseEvent(GameEvent.Create(UIOption.instance, UIOption.instance.ToggleSound, 0, 0.0f, 0.0f));
	}

	public void OnToggleVibration()
	{
		// Toggle Vibration
		EventManager.instance.AriseEvent(GameEvent.Create(UIOption.instance, UIOption.instance.ToggleVibration, 0, 0.0f, 0.0f));
	}
	public void OnGoToMain()
	{
		// Reset Game
		EventManager.instance.AriseEvent(GameEvent.Create(UIOption.instance, UIOption.instance.GoToMain, 0, 0.0f, 0.0f));
	}

	public void GoLeft()
	{
		EventManager.instance.AriseEvent(GameEvent.Create(UIPlayer.instance, UIPlayer.instance.MoveLeft, 0, 0.0f, 0.0f));
	}
	public void GoRight()
	{
		EventManager.instance.AriseEvent(GameEvent.Create(UIPlayer.instance, UIPlayer.instance.MoveRight, 0, 0.0f, 0.0f));
	}

	//	Input Listener
	private IEnumerator KeyListener()
	{
		while (true)
		{
			// BackButton
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Back to previous UI
				UIBase ui = UIManager.instance.GetTopUI();
				// With no UI open, or on a UI flagged for quit, back asks to quit the game.
				if (ui == null)
				{
					UIManager.instance.OpenOKPopup("QuitGame", GAMEManager.instance.ExitGame);
				}
				else if (ui.doQuit)
				{
					UIManager.instance.OpenOKPopup("QuitGame", GAMEManager.instance.ExitGame);
				}
				else if (ui.doBack)
				{
					// Back handlers replace the close action; when the list has entries, every
					// entry runs and the UI is not closed.
					if (ui.onBack.Count > 0)
					{
						for (int i = 0; i < ui.onBack.Count; i++)
						{
							ui.onBack[i]();
						}
					}
					else
					{
						ui.Close();
					}
				}
			}

			// Waiting one frame is needed because GetKeyDown is true for only one frame.
			yield return null;
		}
	}
}
