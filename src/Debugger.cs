using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class Debugger: MonoBehaviour
{
    #region singleton
    /// <summary>
    /// Found in the scene on first use and then cached.
    /// </summary>
    static Debugger _instance = null;
    public static Debugger instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType<Debugger>();
            }
            return _instance;
        }
    }
    #endregion

    static bool containsFrame = false;

    // 로깅하려는 태그 목록
    static List<string> _tagList = new List<string> {
        // 유닛 관련
        "Unit",
        // 영역 관련
        "Area",
        // 적 관련
        "Enemy",
        // UI 관련
        "UI",
        // 이벤트 관련
        "Event",
        // 통계 관련
        "Statistics",
        // 전투 관련
        "Battle"
    };

    // 게임 상태 UI에 출력하려는 태그 목록
    static List<string> _labelList = new List<string> {
        "GameState",
        "Social"
    };

    static List<string> _analyticsList = new List<string> {
    };
    /// <summary>
    /// 로그 함수
    /// </summary>
    /// <param name="tag">로그 태그</param>
    /// <param name="message">로그 내용</param>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Log(string tag, string message)
    {
        // Because of the Conditional attribute, calls and their argument evaluation exist only in
        // editor builds. Only the latest message for a label tag stays on screen.
        if(_labelList.Contains(tag) && UIManager.instance.debugText != null)
        {
            UIManager.instance.debugText.text = "[" + tag + "] " + message;
        }
        // With this list empty, no custom analytics event is sent.
        if(_analyticsList.Contains(tag))
        {
            Analytics.CustomEvent(tag, new Dictionary<string, object>
            {
                { "Message", message }
            });
        }
    }

    private void OnApplicationQuit()
    {
        // Clears the cached reference so a later lookup searches the scene again instead of
        // returning a destroyed object.
        _instance = null;
    }
}
