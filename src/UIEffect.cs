/*
 * A short-lived visual effect that moves its child renderers onto the Effect sorting layer and
 * starts its text tween. It destroys itself after duration seconds; a duration of zero or less
 * keeps it alive.
 */
using UnityEngine;
using System.Collections;

public class UIEffect : MonoBehaviour {

	[HideInInspector]
	public UIUnit targetUnit;

	public UITweener textTweener;
	public UnityEngine.UI.Text valueText;
	public string valuePrefix = string.Empty;
	public bool isGlobal = true;
	public float duration = 2;

	void Start()
	{
		var childs = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < childs.Length; ++i)
		{
			childs[i].sortingLayerName = "Effect";
		}

		if (duration > 0)
		{
			StartCoroutine(EffectRemover());
		}

		if (textTweener != null)
		{
			textTweener.PlayForward();
		}
	}
	IEnumerator EffectRemover()
	{
		yield return new WaitForSeconds(duration);

		Destroy(gameObject);
	}
	/// <summary>
	/// With a prefix, the value goes on the line below it, e.g. prefix HP and value 5 shows HP
	/// above 5.
	/// </summary>
	public void SetValue(int value)
	{
		if (valueText != null)
		{
			if (string.IsNullOrEmpty(valuePrefix))
			{
				valueText.text = value.ToString();
			}
			else
			{
				valueText.text = valuePrefix + "\n" + value;
			}
		}
	}
    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
