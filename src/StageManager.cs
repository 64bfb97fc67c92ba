/*
 * Runs the exploration stage scene and its HUD. Awake hands the loading screen a coroutine that
 * spawns the player and the stage map, and ReadyStage runs when loading finishes, starting music,
 * movement and a queued PlayStage. Battles and stage clears go through GAMEManager.gameState and
 * the fader, whose fade-in callback opens or closes the next screen. It also builds cards from
 * prefabs, picks rewards, refreshes the player's health, attack and card counts, and raises the
 * boss warning once the player passes the last section.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Found in the scene on first access when unset; Awake then assigns it and OnDestroy clears
    /// it.
    /// </summary>
    private static StageManager _instance = null;
    public static StageManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<StageManager>();
            }
            return _instance;
        }
        private set { _instance = value; }
    }

    private ObjectManager _objMgr = null;

    /// <summary>
    /// Looked up among child objects on first use and cached.
    /// </summary>
    public ObjectManager objMgr
    {
        get
        {
            if (_objMgr == null)
            {
                _objMgr = GetComponentInChildren<ObjectManager>();
            }
            return _objMgr;
        }
    }

    private EffectManager _effMgr = null;

    public EffectManager effMgr
    {
        get
        {
            if (_effMgr == null)
            {
                _effMgr = GetComponentInChildren<EffectManager>();
            }
            return _effMgr;
        }
    }

    public UILoading startLoading;

    public UIStage currStage = null;
    public UIPlayer player = null;
    public UIFocusCamera mapCamera = null;

    public Text stageName = null;
    public Image stageBackground = null;
    public Image stageLayer = null;
    public Text playerHP = null;
    public Text playerAtk = null;

    public UINumber haveCardCount = null;
    public Text haveAtkCardCount = null;
    public Text haveSkillCardCount = null;

    public int blockCount = 3;
    public Vector2 currPlayerPosition;
    public UIFader fader = null;
    public UIBattle battleMap = null;
    public UIGameOver gameOver = null;
    public UICardSelection selectCard = null;
    public UIClearStage clearStage = null;
    public UICardList cardListView = null;
    public UIFullCard alertFullCard = null;
    public UIScoreBoard scoreBoard = null;
    public UITutorial tutorial = null;
    public UINickName nickNameInput = null;
    public UIRankingCredit rankingCredit = null;

    public GameObject arrowBtns = null;
    public GameObject bossWarning = null;
    public GameObject prefStateView = null;
    public GameObject[] prefCards = null;

    public GameObject gameMgr = null;
    public GameObject prefPlayer = null;
    public GameObject[] prefStages = null;

    public bool isPlaying = false;

    public Transform objectRoot = null;
    public Transform bgRoot = null;
    public Transform appendRoot = null;
    public UICard appendedCard = null;
    
    public int sectionBlock = 60;
    public float maxOffset = 1572f;
    public Vector2 blockSize = new Vector2(524, 200);

    /// <summary>
    /// Once true, CheckPlayerPosition returns early, so the boss warning fires only once per scene.
    /// </summary>
    public bool meetBoss = false;

    /// <summary>
    /// When no GAMEManager exists yet, one is made from the gameMgr prefab and put into Play state;
    /// the state line needs GAMEManager.instance to be set by then.
    /// </summary>
    void Awake()
    {
        if (GAMEManager.instance == null)
        {
            Instantiate(gameMgr);
            GAMEManager.instance.gameState = GameState.Play;
        }

        // The loading screen runs StageInitializer and then calls ReadyStage, so stage setup
        // finishes before play starts.
        startLoading.asyncCoroutine = StageInitializer();
        startLoading.onFinish = ReadyStage;

        instance = this;
        isPlaying = false;
    }

    void Start()
    {
        // TimeManager calls onResume when the app returns from the background, so resuming opens
        // the options screen through OnPause.
        TimeManager.instance.onResume = OnPause;
    }

    void OnPause()
    {
        // Options open only while time runs and the game is in Play, not during battle, reward or
        // game over.
        if (TimeManager.timeState == TimeState.Play && GAMEManager.instance.gameState == GameState.Play)
        {
            UIManager.instance.OpenOption();
        }
    }

    void OnDestroy()
    {
        // Both the static reference and the TimeManager callback are cleared so neither points at
        // this destroyed object.
        instance = null;

        if (TimeManager.instance != null)
        {
            TimeManager.instance.onResume = null;
        }
    }
    
    IEnumerator StageInitializer()
    {
        yield return StartCoroutine(InitStageBackground());
    }

    public void ReadyStage()
    {
        SoundManager.instance.RecoveryBGVolume();
        SoundManager.instance.PlayBGSound("dune_bgm");

        player.isBlocked = false;
        player.Run();

        // The revive count resets only for a new game, so continued runs keep theirs.
        if (GAMEManager.instance.newGame)
        {
            gameOver.InitReviveCount();
        }

        // Tutorial 0 opens only if it has not been shown yet.
        OpenTutorial(0);

        // isPlaying stays false until this queued event runs PlayStage.
        EventManager.instance.AriseEvent(GameEvent.Create(this, PlayStage, 0, 1.0f,0));
    }

    public void PlayStage()
    {
        isPlaying = true;
    }

    public void PauseStage()
    {
        player.PauseSound();
        // A soft pause: the TimeManager flag changes but Time.timeScale does not, unlike the
        // PauseHard in OnGameOver.
        TimeManager.instance.Pause();// 타이머 멈춰주고
    }

    public void ResumeStage()
    {
        player.ResumeSound();
        TimeManager.instance.Play();
    }

    public IEnumerator InitStageBackground()
    {
        // create player
        player = Instantiate(prefPlayer, objectRoot).GetComponent<UIPlayer>();
        // The player is created first because the camera focus and InitPlayer below both read it.
        player.InitPlayer(GAMEManager.instance.newGame);

        mapCamera.focusObject = player;

        // create stage
        currStage = Instantiate(prefStages[GAMEManager.instance.stageIndex], bgRoot).GetComponent<UIStage>();
        // stageIndex must be a valid index into prefStages; the stage's name, color and image are
        // read only after its map setup coroutine finishes.
        yield return StartCoroutine(currStage.InitStageMap());

        stageName.text = currStage.stageName;
        stageName.font = LocalizationManager.instance.defaultFont;
        stageBackground.color = currStage.stageColor;
        stageLayer.sprite = currStage.stageImage;

        InitPlayer();
        // Later health or card changes update the HUD through RefreshPlayer.
        player.onUpdateLife = RefreshPlayer;
    }

    public void InitPlayer()
    {
        playerHP.text = player.currHealthPoint + "/" + player.maxHealthPoint;
        playerAtk.text = player.minAttackDamage + "~" + player.maxAttackDamage;

        if (GAMEManager.instance.gameState == GameState.Battle)
        {
            // sum cards
            List<UICard> cards = new List<UICard>();
            // In battle the total counts the player's battle cards plus the cards in an open
            // selection, e.g. 4 battle and 3 offered give 7; cards of other types count in the
            // total but in neither x count.
            for (int i = 0; i < player.battleCards.Count; i++)
            {
                cards.Add(player.battleCards[i]);
            }
            if (UICardSelection.instance.isOpened)
            {
                cards.AddRange(UICardSelection.instance.cards);
            }

            int atkCardCount = 0;
            int skillCardCount = 0;
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i].cardType == CardType.Attack) atkCardCount++;
                else if (cards[i].cardType == CardType.Skill) skillCardCount++;
            }
            // The count is set while type is None and switched to Rolling after, so this first
            // value is written under None and later writes from RefreshPlayer happen under
            // Rolling.
            haveCardCount.type = UINumber.ChangeType.None;
            haveCardCount.number = cards.Count;
            haveCardCount.type = UINumber.ChangeType.Rolling;
            haveAtkCardCount.text = "x" + atkCardCount;
            haveSkillCardCount.text = "x" + skillCardCount;
        }
        else
        {
            haveCardCount.type = UINumber.ChangeType.None;
            haveCardCount.number = player.currCardCount;
            haveCardCount.type = UINumber.ChangeType.Rolling;
            haveAtkCardCount.text = "x" + player.currAtkCardCount;
            haveSkillCardCount.text = "x" + player.currSkillCardCount;
        }
    }

    /// <summary>
    /// Only enables or disables the arrow buttons; it does not change player.isRooted.
    /// </summary>
    public void SetRootedPlayer(bool isRooted)
    {
        UISoundButton[] btns = arrowBtns.GetComponentsInChildren<UISoundButton>();
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].interactable = !isRooted;
        }
    }

    /// <summary>
    /// Same counting as InitPlayer, but the number is written under the current type without
    /// switching it.
    /// </summary>
    public void RefreshPlayer()
    {
        playerHP.text = player.currHealthPoint + "/" + player.maxHealthPoint;
        playerAtk.text = player.minAttackDamage + "~" + player.maxAttackDamage;

        if (GAMEManager.instance.gameState == GameState.Battle)
        {
            // sum cards
            List<UICard> cards = new List<UICard>();
            for (int i = 0; i < player.battleCards.Count; i++)
            {
                cards.Add(player.battleCards[i]);
            }
            if (UICardSelection.instance.isOpened)
            {
                cards.AddRange(UICardSelection.instance.cards);
            }

            int atkCardCount = 0;
            int skillCardCount = 0;

            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i].cardType == CardType.Attack) atkCardCount++;
                else if (cards[i].cardType == CardType.Skill) skillCardCount++;
            }

            haveCardCount.number = cards.Count;
            haveAtkCardCount.text = "x" + atkCardCount;
            haveSkillCardCount.text = "x" + skillCardCount;
        }
        else
        {
            haveCardCount.number = player.currCardCount;
            haveAtkCardCount.text = "x" + player.currAtkCardCount;
            haveSkillCardCount.text = "x" + player.currSkillCardCount;
        }
    }

    public void OpenCardSelection(List<UICard> cards)
    {
        // An already open selection is closed first so Open runs again with the new list.
        if (selectCard.isOpened)
        {
            selectCard.Close();
        }

        selectCard.cards = cards;
        selectCard.Open();
    }

    public void OnGameOver()
    {
        GAMEManager.instance.gameState = GameState.GameOver;
        // The saved player is deactivated and time hard-paused with timeScale 0 before the game
        // over screen opens.
        DataManager.instance.DeactiveSavedPlayer();

        TimeManager.instance.PauseHard();

        gameOver.Open();
    }

    public void StartBattle()
    {
        GAMEManager.instance.gameState = GameState.Battle;
        player.ReadyBattle();
        fader.Open();
        // The callback is set after Open, so the battle map opens only if the fader reads onFadeIn
        // after Open returns.
        fader.onFadeIn = battleMap.Open;
    }

    public void FinishBattle()
    {
        // Skipped after game over so that state is not overwritten by Play.
        if (GAMEManager.instance.gameState != GameState.GameOver)
        {
            GAMEManager.instance.gameState = GameState.Play;
            player.FinishBattle();
            fader.Open();
            fader.onFadeIn = battleMap.Close;
        }
    }

    public void ClearStage()
    {
        if (GAMEManager.instance.gameState != GameState.GameOver)
        {
            // Like FinishBattle, but moves to Reward and opens the clear-stage screen after the
            // fade.
            GAMEManager.instance.gameState = GameState.Reward;
            player.FinishBattle();
            fader.Open();
            fader.onFadeIn = clearStage.Open;
        }
    }

    /// <summary>
    /// Linear search for a prefab named cardId; the instance is renamed to cardId, every renderer
    /// in it is moved to the Overlay sorting layer, and null comes back when no prefab matches.
    /// </summary>
    public UICard CreateCard(string cardId)
    {
        for (int i = 0; i < prefCards.Length; i++)
        {
            if (prefCards[i].name == cardId)
            {
                GameObject card = Instantiate(prefCards[i], this.transform);
                card.name = cardId;

                Renderer[] sprs = card.GetComponentsInChildren<Renderer>();
                for (int k = 0; k < sprs.Length; k++)
                {
                    sprs[k].sortingLayerName = "Overlay";
                }

                return card.GetComponent<UICard>();
            }
        }

        return null;
    }

    /// <summary>
    /// Picks uniformly among prefabs of the given rank; null when none has that rank.
    /// </summary>
    public UICard CreateRandomCard(CardRank rank)
    {
        List<GameObject> cardlist = new List<GameObject>();
        for (int i = 0; i < prefCards.Length; i++)
        {
            if (prefCards[i].GetComponent<UICard>().cardRank == rank)
            {
                cardlist.Add(prefCards[i]);
            }
        }

        if(cardlist.Count == 0)
        {
            return null;
        }

        int idx = Random.Range(0, cardlist.Count);
        GameObject obj = Instantiate(cardlist[idx], this.transform);
        obj.name = cardlist[idx].name;

        Renderer[] sprs = obj.GetComponentsInChildren<Renderer>();
        for (int k = 0; k < sprs.Length; k++)
        {
            sprs[k].sortingLayerName = "Overlay";
        }

        return obj.GetComponent<UICard>();
    }

    public UIStateView CreateStateView(UIUnit unit)
    {
        return Instantiate(prefStateView, unit.thisTransform).GetComponent<UIStateView>();
    }

    /// <summary>
    /// Rewards are cut to at most three by removing random entries; e.g. five ids lose two, and the
    /// survivors keep their stage order. Fewer than three are all kept.
    /// </summary>
    public List<UICard> GetMonsterRewards()
    {
        List<string> rewards = new List<string>();
        for (int i = 0; i < currStage.monsterRewards.Length; i++)
        {
            rewards.Add(currStage.monsterRewards[i]);
        }
        while (rewards.Count > 3)
        {
            rewards.RemoveAt(Random.Range(0, rewards.Count));
        }

        List<UICard> cards = new List<UICard>();
        for (int i = 0; i < rewards.Count; i++)
        {
            // Monster reward cards get the player as owner, while boss reward cards get null.
            cards.Add(UICard.Create(player, rewards[i], OpenMode.Get));
        }

        return cards;
    }

    public List<UICard> GetBossRewards()
    {
        List<string> rewards = new List<string>();
        for (int i = 0; i < currStage.bossRewards.Length; i++)
        {
            rewards.Add(currStage.bossRewards[i]);
        }
        while (rewards.Count > 3)
        {
            rewards.RemoveAt(Random.Range(0, rewards.Count));
        }

        List<UICard> cards = new List<UICard>();
        for (int i = 0; i < rewards.Count; i++)
        {
            cards.Add(UICard.Create(null, rewards[i], OpenMode.Get));
        }

        return cards;
    }

    public void CheckPlayerPosition()
    {
        if (meetBoss)
        {
            return;
        }

        // e.g. sectionBlock 60 and maxSection 3 trigger once blockPositionY exceeds 180; the
        // player is rooted, the alert plays and the warning shows.
        if (player.blockPositionY > sectionBlock * currStage.maxSection)
        {
            player.isRooted = true;
            SoundManager.instance.Play("dune_alert");
            bossWarning.SetActive(true);
            meetBoss = true;
        }
    }

    // card list
    public void OpenCardListView()
    {
        cardListView.selectRemoveCard = false;
        cardListView.Open();
    }

    public void OpenCardListView(bool removeCard)
    {
        cardListView.selectRemoveCard = removeCard;
        cardListView.Open();
    }

    // total score
    public void OpenScoreBoard()
    {
        scoreBoard.Open();
    }

    // full card alert
    public UIFullCard OpenAlertFullCard(UICard addCard = null)
    {
        alertFullCard.Open();
        return alertFullCard;
    }

    public void CloseAlertFullCard()
    {
        if (alertFullCard.isOpened)
        {
            alertFullCard.Close();
        }
    }

    // tutorial
    public void OpenTutorial(int idx = -1)
    {
        // The default -1 skips the shown check, so it always reaches Open; an index of 0 or more
        // opens only while that tutorial is unshown.
        if (idx >= 0 && tutorial.IsShown(idx))
        {
            return;
        }

        tutorial.tutorialIndex = idx;
        tutorial.Open();
    }

    public void OpenNickName()
    {
        nickNameInput.Open();
    }

    public void OpenCredit()
    {
        rankingCredit.Open();
    }
}
