/*
 * Tweens opacity between from and to along tweenCurve. It uses the CanvasGroup if set and
 * otherwise the alpha of the Graphic's colour. Forward adds the curve to from; reverse subtracts
 * it from to, so with a rising curve it runs from to back to from. The reset methods apply the
 * curve value at time 0 or time 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITweenAlpha : UITweener {
	[Header(" Alpha")]
	public CanvasGroup canvas;
	public Graphic gui;
	private Color guiColor;

	[Range(0f, 1f)]
	public float from;
	[Range(0f, 1f)]
	public float to;

	void Awake() {
		if(gui != null) {
			// The cached colour keeps the RGB values, because Tween writes only the alpha of
			// guiColor back.
			guiColor = gui.color;
		}
	}

	public override void ResetToBeginning(bool isForward = true) {
		if(canvas != null) {
			if (isForward) {
				// With the default linear curve this gives from when going forward and to in
				// reverse.
				canvas.alpha = from + (to - from) * tweenCurve.Evaluate(0);
			} else {
				canvas.alpha = to - (to - from) * tweenCurve.Evaluate(0);
			}
		} else if (gui != null) {
			guiColor = gui.color;
			if (isForward) {
				guiColor.a = from + (to - from) * tweenCurve.Evaluate(0);
			} else {
				guiColor.a = to - (to - from) * tweenCurve.Evaluate(0);
			}
			gui.color = guiColor;
		}
	}

	public override void ResetToFinishing(bool isForward = true) {
		if (canvas != null) {
			if (isForward) {
				canvas.alpha = from + (to - from) * tweenCurve.Evaluate(1f);
			} else {
				canvas.alpha = to - (to - from) * tweenCurve.Evaluate(1f);
			}
		} else if(gui != null) {
			guiColor = gui.color;
			if (isForward) {
				guiColor.a = from + (to - from) * tweenCurve.Evaluate(1f);
			} else {
				guiColor.a = to - (to - from) * tweenCurve.Evaluate(1f);
			}
			gui.color = guiColor;
		}
	}

	protected override IEnumerator Tween(bool isForward = true) {
		if (canvas != null) {
			float diff = to - from;
			float startTime = 0f;
			if(ignoreTimeScale) {
				startTime = Time.unscaledTime;
			} else {
				startTime = Time.time;
			}
			float dt = 0f;
			// Example: duration 1, from 0, to 1 gives alpha 0.5 at half a second in either
			// direction. The last frame before dt reaches duration is not the exact end, so
			// FinishTween sets it.
			while (dt < duration) {
				float rate = tweenCurve.Evaluate(dt / duration);
				if (isForward) {
					canvas.alpha = from + diff * rate;
				} else {
					canvas.alpha = to - diff * rate;
				}
				if(ignoreTimeScale) {
					dt = Time.unscaledTime - startTime;
					yield return new WaitForSecondsRealtime(0.01f);
				} else {
					dt = Time.time - startTime;
					yield return null;
				}
			}
		} else if(gui != null) {
			float diff = to - from;
			float startTime = 0f;
			if (ignoreTimeScale) {
				startTime = Time.unscaledTime;
			} else {
				startTime = Time.time;
			}
			float dt = 0f;
			while (dt < duration) {
				float rate = tweenCurve.Evaluate(dt / duration);
				if (isForward) {
					guiColor.a = from + diff * rate;
				} else {
					guiColor.a = to - diff * rate;
				}
				gui.color = guiColor;
				if (ignoreTimeScale) {
					dt = Time.unscaledTime - startTime;
					yield return new WaitForSecondsRealtime(0.01f);
				} else {
					dt = Time.time - startTime;
					yield return null;
				}
			}
		}
	}
}
