/*
 * Confirmation popup. OnOK or OnCancel records the choice and closes, and OnClose calls the
 * matching callback before the base close.
 */
using static Commons;
using UnityEngine;
using UnityEngine.UI;

public class UIMessagePopup : UIBase {
	public string message {
		set {
			messageText.text = value;
			messageText.font = LocalizationManager.instance.GetProperFont();
		}
	}
	
	[SerializeField]
	private Text messageText;
	private SimpleDelegate onOK;
	private SimpleDelegate onCancel;
	private bool isOK;

	public Text[] buttonLabels;
	
	public void SetOnOK(SimpleDelegate callback) {
		onOK = callback;
	}
	
	public void SetOnCancel(SimpleDelegate callback) {
		onCancel = callback;
	}

	public void OnOK() {
		isOK = true;
		Close();
	}
	
	public void OnCancel() {
		isOK = false;
		Close();
	}
	
	protected override void OnClose() {
		// Closing by another path, such as DoBack, uses whatever isOK last held, which is false on
		// a new popup.
		if (isOK) {
			if (onOK != null) {
				onOK();
			}
		} else {
			if (onCancel != null) {
				onCancel();
			}
		}
		base.OnClose();
	}
	
}
