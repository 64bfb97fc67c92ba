/*
 * Keeps one persistent game object that owns the sub-managers, the game state and the values saved
 * between runs, and drives startup and scene changes. Each sub-manager is looked up among this
 * object's children on first access and then cached, so other classes reach them through these
 * properties. Awake configures the app and runs OnInit. OnInit first brings the stored data
 * version up to dataVersion, then stops at the privacy popup on a first login, and otherwise
 * initializes quests and has the intro wait for a tap. StartStage and BackToMenu open the loading
 * screen first and switch scenes only in its callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GAMEManager : MonoBehaviour
{
    #region singleton
    /// <summary>
    /// Found by a scene search on first use and then cached; OnApplicationQuit clears it, so the
    /// next access searches again.
    /// </summary>
    static GAMEManager _instance = null;
    public static GAMEManager instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType<GAMEManager>();
            }
            return _instance;
        }
    }
    #endregion

    private DataManager _dataMgr;
    private StatisticsManager _statMgr;
    private AdsManager _adsMgr;
    private SocialManager _socialMgr;
    private UIManager _uiMgr;
    private EventManager _evtMgr;
    private TimeManager _timeMgr;
    private SoundManager _soundMgr;
    private QuestManager _questMgr;
    private LocalizationManager _locMgr;
    private NetworkManager _netMgr;
    
    public DataManager dataMgr
    {
        get
        {
            // The child search runs once and its result is cached; if no child holds the
            // component, the field stays null and every access searches again.
            if(_dataMgr == null) _dataMgr = GetComponentInChildren<DataManager>();
            return _dataMgr;
        }
    }

    public StatisticsManager statMgr
    {
        get
        {
            if(_statMgr == null) _statMgr = GetComponentInChildren<StatisticsManager>();
            return _statMgr;
        }
    }

    public AdsManager adsMgr
    {
        get
        {
            if(_adsMgr == null) _adsMgr = GetComponentInChildren<AdsManager>();
            return _adsMgr;
        }
    }

    public SocialManager socialMgr
    {
        get
        {
            if(_socialMgr == null) _socialMgr = GetComponentInChildren<SocialManager>();
            return _socialMgr;
        }
    }

    public UIManager uiMgr
    {
        // Unlike the other managers, this one is searched for across the whole scene rather than
        // only among this object's children, and it can also be assigned from outside.
        get { if(_uiMgr == null) _uiMgr = FindObjectOfType<UIManager>(); return _uiMgr; }
        set { _uiMgr = value; }
    }

    public EventManager evtMgr
    {
        get
        {
            if(_evtMgr == null) _evtMgr = GetComponentInChildren<EventManager>();
            return _evtMgr;
        }
    }

    public TimeManager timeMgr
    {
        get
        {
            if(_timeMgr == null) _timeMgr = GetComponentInChildren<TimeManager>();
            return _timeMgr;
        }
    }

    public SoundManager soundMgr
    {
        get
        {
            if(_soundMgr == null) _soundMgr = GetComponentInChildren<SoundManager>();
            return _soundMgr;
        }
    }

    public QuestManager questMgr
    {
        get
        {
            if(_questMgr == null) _questMgr = GetComponentInChildren<QuestManager>();
            return _questMgr;
        }
    }

    public LocalizationManager locMgr
    {
        get
        {
            if(_locMgr == null) _locMgr = GetComponentInChildren<LocalizationManager>();
            return _locMgr;
        }
    }

    public NetworkManager netMgr
    {
        get
        {
            if(_netMgr == null) _netMgr = GetComponentInChildren<NetworkManager>();
            return _netMgr;
        }
    }

    // 게임상태
    public GameState gameState;

    /// <summary>
    /// Compared with the version stored in player prefs. OnInit rewrites the stored value when it
    /// is older, and DataManager rejects saved players and statistics written under a different
    /// version.
    /// </summary>
    public string dataVersion = "1.0";

    // 현재 게임 클리어 횟수
    public int gameCount
    {
        // Reads and writes encrypted prefs on every access, so the count survives restarts and is
        // never cached here.
        set { CryptedPlayerPrefs.SetInt("GameCount", value); }
        get { return CryptedPlayerPrefs.GetInt("GameCount", 0); }
    }

    // 최종 점수
    public int totalScore = 0;

    // 첫 접속 확인
    public bool isFirstLogin
    {
        get {
            // A missing key reads as 0, so a fresh install counts as a first login; setting false
            // writes 1, and setting true writes 0 again.
            return CryptedPlayerPrefs.GetInt("IsFirst", 0) == 0;
        }
        set {
            if(value)
                CryptedPlayerPrefs.SetInt("IsFirst", 0);
            else
                CryptedPlayerPrefs.SetInt("IsFirst", 1);
        }                                                            
    }

    // 스테이지
    public int stageIndex
    {
        get { return _stageIndex; }
        set
        {
            _stageIndex = value;
        }
    }
    /// <summary>
    /// DataManager sets this to 0 for a new game or restores it from prefs. SavePlayer uses it as
    /// an index into the stage prefabs, so it must stay within that array.
    /// </summary>
    int _stageIndex;
    public bool isFirstScene = true;

    #region statistics
    public bool newGame = true;
    [HideInInspector]
    public int fullGameCount = 5;
    public int finalStageIndex = 4;
    [HideInInspector]
    public string currPlayId = "Current";
    public string userId = string.Empty;
    public string userEMail = string.Empty;
    #endregion

    private void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Keeps this object and its child managers alive across the loads of the Play and Main
        // scenes.
        DontDestroyOnLoad(gameObject);

        // 게임 미실행 시 소리 중지
        Application.runInBackground = false;

        // 언어 초기화
        LocalizationManager.instance.Init();

        // FrameRate 설정
        Application.targetFrameRate = 60;

        // 게임 인트로 시작
        OnInit();
    }

    private void OnApplicationQuit()
    {
        _dataMgr = null;
        _statMgr = null;
        _adsMgr = null;
        _uiMgr = null;
        _evtMgr = null;
        _timeMgr = null;
        _soundMgr = null;
        _questMgr = null;
        _locMgr = null;
        _instance = null;
    }

    /// <summary>
    /// 메인 메뉴
    /// </summary>
    public void OnInit()
    {
        // 인트로 화면 설정
        if(UIIntro.instance != null)
            EventManager.instance.AriseEvent(GameEvent.Create(UIIntro.instance, UIIntro.instance.Open));

        // 저장된 데이터와 현재 플레이중인 데이터가 다르면
        // 데이터 업데이트
        if(Commons.CompareVersion(DataManager.instance.GetDataVersion(), dataVersion) < 0)
        {
            // UpdateData stores dataVersion and then calls FinishUpdate, which reruns OnInit. On
            // that pass the stored version equals dataVersion, so startup goes on past this check.
            DataManager.instance.UpdateData(dataVersion, FinishUpdate);
            return;
        }

        // 첫 접속자면
        if(UIIntro.instance != null && isFirstLogin)
        {
            // 개인 정보 관련 팝업 오픈
            UIIntro.instance.OpenPrivacyPopup();
            // Returns before InitManagers and the tap prompt, so both are skipped on this pass.
            return;
        }

        InitManagers();

        // 업데이트 완료~
        if(UIIntro.instance != null)
            EventManager.instance.AriseEvent(GameEvent.Create(UIIntro.instance, UIIntro.instance.WaitTap));
    }

    /// <summary>
    /// 업데이트 완료
    /// </summary>
    public void FinishUpdate()
    {
        OnInit();
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void InitManagers()
    {
        // 퀘스트 초기화
        QuestManager.instance.InitQuests();
    }

    /// <summary>
    /// 레벨 시작
    /// </summary>
    public void StartStage()
    {
        SoundManager.instance.StopBGSound();

        // The scene switch is deferred to OnStartStage, which is handed to the loading screen as
        // its callback.
        UIManager.instance.OpenFinishLoading(OnStartStage);
    }

    /// <summary>
    /// Calls TimeManager.PlayHard and clears all queued events before the Play scene is loaded.
    /// </summary>
    private void OnStartStage()
    {
        // 시간을 진정으로 흘러가게 함
        TimeManager.instance.PlayHard();

        // 예약 이벤트 제거
        EventManager.instance.RemoveAllEvent();

        // 첫 시작 여부
        isFirstScene = false;

        // 게임 상태 설정
        gameState = GameState.Play;

        // 씬 로드
        SceneManager.LoadScene("Play");
    }

    public void BackToMenu()
    {
        SoundManager.instance.StopBGSound();

        UIManager.instance.OpenFinishLoading(OnBackToMenu);
    }

    /// <summary>
    /// Follows the same steps as OnStartStage, but sets the Main state and loads the Main scene.
    /// </summary>
    private void OnBackToMenu()
    {
        // 시간을 진정으로 흘러가게 함
        TimeManager.instance.PlayHard();

        // 예약 이벤트 제거
        EventManager.instance.RemoveAllEvent();

        // 첫 시작 여부
        isFirstScene = false;

        // 게임 상태 설정
        gameState = GameState.Main;

        // 씬 로드
        SceneManager.LoadScene("Main");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// 마켓 리뷰
    /// </summary>
    public void GoToReviewLink()
    {
        // Opens the store page for this app, built from the app's own identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
