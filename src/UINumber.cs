/*
 * Displays an integer and animates changes to it. Setting number calls ChangeNumber, which stops
 * any running animation and shows the old value. It then counts toward the new value (Increasing),
 * slides a second text in (Rolling), or shows the new value at once. ignoreTimeScale chooses
 * scaled or unscaled time.
 */
using System.Collections;
using static Commons;
using UnityEngine;
using UnityEngine.UI;

public class UINumber : MonoBehaviour {
	public enum ChangeType {
		None,
		Increasing,
		Rolling
	}

	private int _number = 0;
	private IEnumerator changeAnimation;

	public ChangeType type;

	public bool ignoreTimeScale = false;

	[Header(" Rolling Type Properties")]
	[SerializeField]
	private Text numberText;
	[SerializeField]
	private Text hiddenNumberText;
	[SerializeField]
	private Transform roller;
	[SerializeField]
	private float textHeight;
	public float duration = 1f;
	private Vector3 rollerOrigin;

	public int number {
		get { return _number; }
		set {
			// ChangeNumber resets _number to the old value through InitNumber, so this assignment
			// must come after it.
			if(_number != value) {
				 ChangeNumber(_number, value);
			}
			_number = value;
		}
	}

	public void InitNumber(int num) {
		_number = num;
		numberText.text = num.ToString();
		if (roller != null) {
			roller.transform.localPosition = rollerOrigin;
		}
	}

	/// <summary>
	/// A positive time replaces duration for this change and for later ones.
	/// </summary>
	public void ChangeNumber(int from, int to, float time = 0) {
		if(time > 0) {
			duration = time;
		}
		if(changeAnimation != null) {
			StopCoroutine(changeAnimation);
		}
		InitNumber(from);
		switch (type) {
			case ChangeType.Increasing: {
					changeAnimation = IncreasingNumber(from, to);
					StartCoroutine(changeAnimation);
					break;
			}
			case ChangeType.Rolling: {
				changeAnimation = RollingNumber(from, to);
				StartCoroutine(changeAnimation);
				break;
			}
			default: {
					numberText.text = to.ToString();
					break;
			}
		}
	}

	private IEnumerator RollingNumber(int from, int to) {
		numberText.text = from.ToString();
		hiddenNumberText.text = to.ToString();
		// Positive when the number goes down: the new value sits one textHeight above and the
		// roller moves down; otherwise it sits below and the roller moves up.
		int rollDirection = from - to;
		if(rollDirection > 0) {
			hiddenNumberText.transform.localPosition =  numberText.transform.localPosition + Vector3.up * textHeight;
		} else {
			hiddenNumberText.transform.localPosition = numberText.transform.localPosition + Vector3.down * textHeight;
		}

		float dt = 0f;
		rollerOrigin = roller.transform.localPosition;
		while (dt < duration) {
			if(rollDirection > 0) {
				roller.transform.localPosition = rollerOrigin + Vector3.down * (textHeight * dt) / duration;
			} else {
				roller.transform.localPosition = rollerOrigin + Vector3.up * (textHeight * dt) / duration;
			}

			if (ignoreTimeScale) {
				dt += Time.unscaledDeltaTime;
				yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
			} else {
				dt += Time.deltaTime;
				yield return null;
			}
		}
		// The roller snaps back and numberText takes the final value, so the next roll starts from
		// the same layout.
		roller.transform.localPosition = rollerOrigin;
		numberText.text = to.ToString();
		hiddenNumberText.text = string.Empty;

		changeAnimation = null;
	}
	
	private IEnumerator IncreasingNumber(int from, int to) {
		numberText.text = from.ToString();
		float dt = 0f;
		int diff = to - from;
		while (dt < duration) {
			// Example: from 0 to 100 over 1 second shows 25 at dt 0.25. The loop exits before
			// showing the target, so the line after it sets the exact value.
			int currNum = from + Mathf.RoundToInt(diff * dt / duration);
			numberText.text = currNum.ToString();
			if (ignoreTimeScale) {
				dt += Time.unscaledDeltaTime;
				yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
			} else {
				dt += Time.deltaTime;
				yield return null;
			}
		}
		numberText.text = to.ToString();
		
		changeAnimation = null;
	}
}
