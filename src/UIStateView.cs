using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a unit's health above it in battle.
/// </summary>
public class UIStateView : MonoBehaviour
{
	public Text hpText;
	[HideInInspector]
	public UIUnit unit;

	void Update()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (unit != null)
			hpText.text = unit.currHealthPoint + "/" + unit.maxHealthPoint;
	}
}
