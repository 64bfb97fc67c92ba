/*
 * Game-over panel that offers a continue while revives remain and shows ads. On continue it
 * resumes whichever phase was active. The revive count is cached in a field and stored through
 * CryptedPlayerPrefs.
 */
using UnityEngine;

public class UIGameOver : UIBase
{
    [SerializeField]
    private GameObject continueBtn;

    private static int defaultReviveCount = 1;
    public int remainCount
    {
        get
        {
            // -1 marks the cache as not yet loaded; the first read fetches the saved count, which
            // defaults to 1.
            if (this._remainCount < 0)
            {
                this._remainCount = CryptedPlayerPrefs.GetInt("ReviveCount", defaultReviveCount);
            }
            return _remainCount;
        }
        set
        {
            this._remainCount = value;
            // Every write is saved immediately.
            CryptedPlayerPrefs.SetInt("ReviveCount", _remainCount);
        }
    }
    private int _remainCount = -1;

    protected override bool OnOpen()
    {
        base.OnOpen();

        if (remainCount > 0)
        {
            continueBtn.SetActive(true);
        }
        else
        {
            continueBtn.SetActive(false);
        }

        // An interstitial is shown once gameCount reaches fullGameCount, and the counter restarts
        // at zero.
        if (GAMEManager.instance.gameCount >= GAMEManager.instance.fullGameCount)
        {
            GAMEManager.instance.gameCount = 0;
            AdsManager.instance.ShowInterstitialAds();
        }
        AdsManager.instance.ShowGameOverBanner();

        return true;
    }
    protected override void OnClose()
    {
        base.OnClose();

        AdsManager.instance.HideBanner();
    }

    public void InitReviveCount()
    {
        remainCount = defaultReviveCount;
    }
    public void OnContinue()
    {
        // Continue runs as the callback passed to the revive ad.
        AdsManager.instance.ShowReviveAds(Continue);
    }
    private void Continue()
    {
        // One revive is spent before resuming.
        --remainCount;
        Close();
        DataManager.instance.ReactiveSavedPlayer();

        TimeManager.instance.PlayHard();
        // Resumes the phase that was open. The reward screen revives the player at once. A battle
        // clears queued events and coroutines, queues the next turn, and reserves the revive for
        // ToNextTurn. Otherwise map play resumes with a revive.
        if (UIWin.instance.isOpened)
        {
            GAMEManager.instance.gameState = GameState.Reward;
            UIPlayer.instance.Revive();
        }
        else if (UIBattle.instance.isOpened)
        {
            GAMEManager.instance.gameState = GameState.Battle;
            EventManager.instance.RemoveAllEvent();
            UIBattle.instance.StopAllCoroutines();
            EventManager.instance.AriseEvent(
            GameEvent.Create(UIBattle.instance, UIBattle.instance.ToNextTurn, 0, 2, 0));
            UIPlayer.instance.reserveRevive = true;
        }
        else
        {
            GAMEManager.instance.gameState = GameState.Play;
            UIPlayer.instance.Revive();
        }
    }

    public void OnFinish()
    {
        StageManager.instance.OpenScoreBoard();
    }
}
