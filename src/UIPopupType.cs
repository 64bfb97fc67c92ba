/*
 * Lists three popup kinds: message, alert, and OK/Cancel prompt.
 */
using UnityEngine;

public enum UIPopupType { Message, Alert, OKCancel }
