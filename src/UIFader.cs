/*
 * Fades in over startDuration on open. If autoFadeOut is set, it waits for the fade-in to end,
 * calls onFadeIn, waits autoFadeInterval, then closes with a fade over finishDuration.
 */
using System.Collections;
using static Commons;
using UnityEngine;

public class UIFader : UIBase {
	public bool autoFadeOut = true;
	public float startDuration = 1f;
	public float finishDuration = 1f;
	public float autoFadeInterval = 0f;

	public SimpleDelegate onFadeIn;

	protected override bool OnOpen() {
		followTweener.duration = startDuration;
		base.OnOpen();

		if (autoFadeOut) {
			StartCoroutine(AutoFader());
		}

		return true;
	}
	
	private IEnumerator AutoFader() {
		// Open calls PlayForward, which clears isFinished, only after OnOpen returns, so this wait
		// keeps the check below from reading the previous finished state.
		yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
		while (!followTweener.isFinished) {
			yield return new WaitForSecondsRealtime(0.2f);
		}

		if(onFadeIn != null) {
			onFadeIn();			
		}

		yield return new WaitForSecondsRealtime(autoFadeInterval);
		followTweener.duration = finishDuration;
		Close();
	}
}
