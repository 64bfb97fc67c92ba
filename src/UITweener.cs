/*
 * Base for tweens. PlayForward or PlayReverse stops the running coroutine, clears isFinished and
 * starts DelayWaiter. DelayWaiter resets to the start value, waits delay, runs the subclass Tween,
 * then calls FinishTween. FinishTween sets the end value, sets isFinished and calls onFinish. It
 * then repeats the same direction for Loop, flips direction for PingPong, and stops for Once and
 * any other mode.
 */
using System.Collections;
using UnityEngine;
using static Commons;

public abstract class UITweener : MonoBehaviour {
	[Header(" Commons")]
	public WrapMode mode = WrapMode.Once;
	public AnimationCurve tweenCurve = AnimationCurve.Linear(0, 0, 1, 1);

	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	public bool playOnActive = false;

	public SimpleDelegate onFinish;

	[HideInInspector]
	public bool isFinished = false;

	private IEnumerator tweener;

	void OnEnable() {
		if (playOnActive) {
			PlayForward();
		}
	}

	public abstract void ResetToBeginning(bool isForward = true);

	public abstract void ResetToFinishing(bool isForward = true);

	public void PlayForward() {
		if(tweener != null) {
			StopCoroutine(tweener);
		}
		isFinished = false;
		tweener = DelayWaiter();
		StartCoroutine(tweener);
	}

	public void PlayReverse() {
		if (tweener != null) {
			StopCoroutine(tweener);
		}
		isFinished = false;
		tweener = DelayWaiter(false);
		StartCoroutine(tweener);
	}
	
	protected abstract IEnumerator Tween(bool isForward = true);

	protected void FinishTween(bool isForward = true) {
		// Cleared before onFinish and the mode switch run, so a replay they start does not stop
		// the coroutine that is finishing.
		tweener = null;
		ResetToFinishing(isForward);
		isFinished = true;
		if(onFinish != null) {
			onFinish();
		}

		switch (mode) {
			case WrapMode.Loop: {
				if (isForward) {
					PlayForward();
				} else {
					PlayReverse();
				}
				break;
			}
			case WrapMode.PingPong: {
				if (isForward) {
						PlayReverse();
				} else {
						PlayForward();
				}
				break;
			}
			case WrapMode.Once:
			default: {
				break;
			}
		}
	}

	private IEnumerator DelayWaiter(bool isForward = true) {
		ResetToBeginning(isForward);
		if (ignoreTimeScale) {
			yield return new WaitForSecondsRealtime(delay);
		} else {
			yield return new WaitForSeconds(delay);
		}
		yield return Tween(isForward);
		FinishTween(isForward);
	}

}
