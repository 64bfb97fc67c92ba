/*
 * Shows a loading animation after opening. It plays each loading tweener in turn, one per
 * rotationInterval of real time, until minDuration has passed and any asyncCoroutine has finished.
 * Then it calls onFinish and closes if closeOnFinish is set. The loading banner shows while the
 * panel is open and is hidden on close.
 */
using System.Collections;
using static Commons;
using UnityEngine;

public class UILoading : UIBase {
	public SimpleDelegate onFinish;
	public UITweener[] loadingTweeners;
	public float minDuration = 1f;
	public float rotationInterval = 0.5f;
	public bool closeOnFinish = true;
	public IEnumerator asyncCoroutine;

	private IEnumerator loading;
	private bool asyncFinish = true;

	protected override bool OnOpen() {
		base.OnOpen();

		// Keeps a reopen from starting a second loop while one is running; Loading clears the
		// field when it ends.
		if (loading == null) {
			loading = Loading();
			StartCoroutine(loading);
		}
		AdsManager.instance.ShowLoadingBanner();

		return true;
	}

	protected override void OnClose() {
		base.OnClose();
		AdsManager.instance.HideBanner();
	}
		
	private IEnumerator Loading() {
		float delta = 0;
		int rotateIdx = 0;
		asyncFinish = true;

		if(asyncCoroutine != null) {
			StartCoroutine(FinishChecker(asyncCoroutine));
		}

		if(loadingTweeners.Length > 0) {
			// Example: minDuration 1 and interval 0.5 give two steps, and the loop runs longer
			// while asyncFinish is false.
			while(!asyncFinish || delta < minDuration) {
				for (int i = 0; i < loadingTweeners.Length; i++) {
					if (rotateIdx == i) {
						loadingTweeners[i].PlayForward();
					} else if (rotateIdx < i) {
						loadingTweeners[i].ResetToBeginning();
					}
				}
				rotateIdx = (rotateIdx + 1) % loadingTweeners.Length;
				yield return new WaitForSecondsRealtime(rotationInterval);
				delta += rotationInterval;
			}
		} else {
			while(!asyncFinish || delta < minDuration) {
				yield return new WaitForSecondsRealtime(rotationInterval);
				delta += rotationInterval;
			}
		}

		loading = null;
		if(onFinish != null) {
			onFinish();
		}
		if (closeOnFinish) {
			Close();
		}
	}

	private IEnumerator FinishChecker(IEnumerator asyncFunc) {
		asyncFinish = false;
		yield return StartCoroutine(asyncFunc);
		asyncFinish = true;
	}
}
