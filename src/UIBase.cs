/*
 * Base open/close lifecycle for a panel. Open activates the object, runs OnOpen and plays
 * followTweener forward. OnOpen marks the panel opened and pushes it on the UIManager stack when
 * uiLevel is zero or more. Close, unless uiLock is set, plays the tweener in reverse and runs
 * again from onFinish to deactivate the object and call OnClose. Subclasses override OnOpen and
 * OnClose and must call the base to keep the stack in step.
 */
using System.Collections.Generic;
using UnityEngine;
using static Commons;

public class UIBase : MonoBehaviour {
	public int uiLevel = 0;

	public bool isInstant = false;

	public bool doBack = false;
	public bool doQuit = false;

	[HideInInspector]
	public bool isOpened = false;

	public bool uiLock = false;

	public List<SimpleDelegate> onBack = new List<SimpleDelegate>();

	public bool openTween = true;
	public bool closeTween = true;
	public UITweener followTweener;

	private bool isClosing = false;
	
	void Start() {
		if (isInstant) {
			isOpened = false;
			Open();
		}
	}

	public void Open() {
		if (!isOpened) {
			gameObject.SetActive(true);

			if (OnOpen()) {
				if (openTween && followTweener != null) {
					followTweener.PlayForward();
				}
			}
		}
	}

	protected virtual bool OnOpen() {
		isOpened = true;

		if (uiLevel >= 0) {
			UIManager.instance.PushUIStack(this);
		}
		return true;
	}

	/// <summary>
	/// Returns true if doBack closed the panel or any non-null onBack handler ran; a locked panel
	/// returns false.
	/// </summary>
	public bool DoBack() {
		if (uiLock) {
			return false;
		}
		bool hasDepthBack = doBack;
		if (doBack) {
			Close();
		}

		for (int i = 0; i < onBack.Count; i++) {
			if(onBack[i] != null) {
				onBack[i]();
				hasDepthBack = true;
			}
		}

		return hasDepthBack;
	}

	public void Close() {
		if (uiLock) {
			return;
		}
		if (isOpened) {
			if(closeTween && followTweener != null) {
				// On the first call isClosing is false, so the reverse tween starts; onFinish then
				// calls Close again, which takes the else branch and finishes closing.
				if(!isClosing) {
					isClosing = true;
					followTweener.onFinish = Close;
					followTweener.PlayReverse();
					return;
				} else {
					isClosing = false;
					followTweener.onFinish = null;
				}
			}

			gameObject.SetActive(false);

			OnClose();
		}
	}

	protected virtual void OnClose() {
		isOpened = false;

		if (uiLevel >= 0) {
			UIManager.instance.PopUIStack(this);
		}

		if (isInstant) {
			GameObject.Destroy(gameObject);
		}
	}
}
