using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button that plays its click sound.
/// </summary>
public class UISoundButton : Button
{
	public string clickSound = "click";

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (IsActive() && IsInteractable())
			SoundManager.instance.Play(clickSound);
		base.OnPointerClick(eventData);
	}
}
