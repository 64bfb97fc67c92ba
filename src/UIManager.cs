/*
 * Tracks open UI panels on a stack and creates popups and loading screens from prefabs under the
 * root canvas. Panels are pushed with PushUIStack, which first closes open panels at the same or
 * higher uiLevel; PopUIStack, CloseUIAll and CloseByLevel close panels and remove them from the
 * top down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    public static UIManager instance
    {
        get
        {
            return GAMEManager.instance.uiMgr;
        }
    }

    public Vector2 screenSize { get { return new Vector2(root.rect.width, root.rect.height); } }

    public InputEventHandler inputHandler = null;

    /// <summary>
    /// The top is the newest panel; entries may already be closed, so pops check isOpened before
    /// calling Close.
    /// </summary>
    Stack<UIBase> uiStack = new Stack<UIBase>();
    /// <summary>
    /// Set during PopUIStack so a call arriving while a pop runs returns at once instead of popping
    /// further.
    /// </summary>
    bool uiIsPopping = false;
    
    // prefab
    public RectTransform root = null;

    [HideInInspector]
    public UIOption option = null;

    [SerializeField] GameObject prefOption = null;
    [SerializeField] GameObject prefStartLoading = null;
    [SerializeField] GameObject prefFinishLoading = null;
    [SerializeField] GameObject prefOKPopup = null;
    [SerializeField] GameObject prefReviewPopup = null;
    [SerializeField] GameObject prefMessagePopup = null;

    public Text debugText;

    /// <summary>
    /// Clears the shared reference so GAMEManager does not keep a destroyed manager.
    /// </summary>
    void OnDestroy()
    {
        if (GAMEManager.instance != null) GAMEManager.instance.uiMgr = null;
    }
    protected void OpenUI(UIBase ui)
    {
        if (ui != null)
        {
            ui.Open();
        }
    }
    
    public UIBase GetTopUI()
    {
        if (uiStack.Count > 0)
        {
            return uiStack.Peek();
        }

        return null;
    }

    public void PushUIStack(UIBase ui)
    {
        // e.g. with stack A(1), B(2), C(3), pushing D(2) closes and pops C and B while A stays.
        // The loop stops at the first closed top.
        while (uiStack.Count > 0 && uiStack.Peek().uiLevel >= ui.uiLevel && uiStack.Peek().isOpened == true)
        {
            PopUIStack();
        }

        uiStack.Push(ui);
    }

    public void PopUIStack(UIBase ui = null)
    {
        if (uiIsPopping == true)
        {
            return;
        }

        // A panel not in the stack is ignored, so nothing above it is touched.
        if (ui != null && uiStack.Contains(ui) == false)
        {
            return;
        }

        uiIsPopping = true;

        if (ui != null)
        {
            // Everything above the given panel is removed first, then the block below removes the
            // panel itself; with no panel given, only the top is removed.
            while (uiStack.Count > 0 && uiStack.Peek() != ui)
            {
                if (uiStack.Peek().isOpened)
                    uiStack.Peek().Close();
                uiStack.Pop();
            }
        }

        if (uiStack.Count > 0)
        {
            if (uiStack.Peek().isOpened)
                uiStack.Peek().Close();
            uiStack.Pop();
        }

        uiIsPopping = false;
    }

    /// <summary>
    /// Options are not opened in the Intro state. Each call makes a new instance.
    /// </summary>
    public void OpenOption()
    {
        if (GAMEManager.instance.gameState != GameState.Intro)
        {
            Instantiate(prefOption, root);
        }
    }

    public void OpenStartLoading(Commons.SimpleDelegate onFinish)
    {
        UILoading ui = Instantiate(prefStartLoading, root).GetComponent<UILoading>();
        ui.onFinish = onFinish;
    }

    public void OpenFinishLoading(Commons.SimpleDelegate onFinish)
    {
        UILoading ui = Instantiate(prefFinishLoading, root).GetComponent<UILoading>();
        ui.onFinish = onFinish;
    }

    public UIMessagePopup OpenOKPopup(string msg, Commons.SimpleDelegate callback)
    {
        UIMessagePopup ok = Instantiate(prefOKPopup, root).GetComponent<UIMessagePopup>();
        ok.message = msg;
        ok.SetOnOK(callback);
        return ok;
    }

    public UIMessagePopup OpenMessagePopup(string msg)
    {
        UIMessagePopup mp = Instantiate(prefMessagePopup, root).GetComponent<UIMessagePopup>();
        mp.message = msg;
        return mp;
    }

    public UIMessagePopup OpenReviewPopup()
    {
        UIMessagePopup rp = Instantiate(prefReviewPopup, root).GetComponent<UIMessagePopup>();
        rp.SetOnOK(GAMEManager.instance.GoToReviewLink);

        return rp;
    }

    public void CloseUIAll()
    {
        while (uiStack.Count > 0)
        {
            PopUIStack();
        }
    }

    public void CloseByLevel(int level)
    {
        // Pops by level regardless of isOpened, unlike PushUIStack; e.g. level 2 removes tops at
        // level 2 or 3 until one below 2 is reached.
        while (uiStack.Count > 0 && uiStack.Peek().uiLevel >= level)
        {
            PopUIStack();
        }
    }
}
