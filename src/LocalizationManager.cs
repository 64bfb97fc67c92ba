using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// Wraps the SmartLocalization LanguageManager and keeps the chosen language code in
/// CryptedPlayerPrefs.
/// </summary>
public class LocalizationManager:MonoBehaviour
{
    public static LocalizationManager instance
    {
        get{ return GAMEManager.instance.locMgr; }
    }

    private static Dictionary<string, int> languageMapFirst;
    private static Dictionary<string, int> languageMapSecond;

    private string _selectedLanguage = string.Empty;

    public string selectedLanguage
    {
        get
        {
            if(string.IsNullOrEmpty(_selectedLanguage))
            {
                // With nothing stored, the system language mapped by GetLanguageCode is the
                // fallback. It is not written until the setter runs.
                _selectedLanguage = CryptedPlayerPrefs.GetString("Language", GetLanguageCode(Application.systemLanguage.ToString()));
            }
            return _selectedLanguage;
        }
        set
        {
            _selectedLanguage = value;
            CryptedPlayerPrefs.SetString("Language", value);
        }
    }

    public Font defaultFont;
    
    SmartLocalization.LanguageManager langMgr;

    public void Init()
    {
        langMgr = LanguageManager.Instance;

        // The LanguageManager object is kept across scene loads along with this manager.
        DontDestroyOnLoad(langMgr.gameObject);

        langMgr.ChangeLanguage(selectedLanguage);

        // Assigned after the first ChangeLanguage, so on the first Init that initial switch does
        // not reach OnChangeLanguage.
        langMgr.OnChangeLanguage = OnChangeLanguage;
    }

    public void OnChangeLanguage(LanguageManager lMgr)
    {
        // LocalizationMain 객체를 전부 검색
        LocalizationMain[] locMains = FindObjectsOfType<LocalizationMain>();

        // 갱신 명령 호출
        for(int i = 0; i < locMains.Length; i++)
        {
            // FindObjectsOfType skips inactive objects, so those keep their old text until Refresh
            // runs again.
            locMains[i].Refresh();
        }
    }

    /// <summary>
    /// 현재 언어로 번역된 텍스트를 반환
    /// </summary>
    /// <param name="textKey">GAME_TEXT.txt에 입력한 Key</param>
    public string GetText(string textKey)
    {
        // Keys are looked up with this fixed prefix; callers pass the bare key.
        return langMgr.GetTextValue("DUNEWarrior." + textKey);
    }

    public string GetLanguage()
    {
        return langMgr.GetCultureInfo(selectedLanguage).nativeName; 
    }
    
    // 언어 변경 함수
    public string ChangeLanguage(string language = "")
    {
        // 설정한 언어 값이 없으면 들어왔으면 다음 언어로 변경
        if(string.IsNullOrEmpty(language))
        {
            // Empty input moves to the next supported language and wraps around: with en, ko, ja
            // and ja selected, the result is en. If the current code is not in the list, nothing
            // changes.
            List<SmartCultureInfo> infolist = langMgr.GetSupportedLanguages();
            // 현재 언어 선택 값을 기준으로
            // 리스트를 순회
            for(int i = 0; i < infolist.Count; i++)
            {
                // 만약 글로벌 코드가 일치하는 인덱스를 찾으면
                if(infolist[i].languageCode == selectedLanguage)
                {
                    // 다음 인덱스 접근, 보유 언어 리스트의 유효 접근 인덱스를 벗어나면
                    // 원상 복구
                    int idx = 0;
                    if(i < infolist.Count - 1)
                    {
                        idx = i + 1;
                    }

                    // 언어 설정
                    selectedLanguage = infolist[idx].languageCode;

                    // 언어 변경
                    langMgr.ChangeLanguage(infolist[idx]);
                    break;
                }
            }
        }
        else
        {
            // An unsupported code is ignored, and the current code is returned unchanged.
            if(langMgr.IsCultureSupported(language))
            {
                // 설정한 언어 코드로 변경
                selectedLanguage = language;

                // 언어 변경
                langMgr.ChangeLanguage(language);
            }
        }
        return selectedLanguage;
    }
    // toNext가 true : 다음 언어 / false : 이전 언어 (순환형)
    public string ChangeLanguage(bool toNext)
    {
        // 다음 언어로 변경
        if(toNext)
        {
            List<SmartCultureInfo> infolist = langMgr.GetSupportedLanguages();

            // 현재 언어 선택 값을 기준으로
            // 리스트를 순회
            for(int i = 0; i < infolist.Count; i++)
            {
                // 만약 글로벌 코드가 일치하는 인덱스를 찾으면
                if(infolist[i].languageCode == selectedLanguage)
                {
                    // 다음 인덱스 접근, 보유 언어 리스트의 유효 접근 인덱스를 벗어나면
                    // 원상 복구
                    int idx = 0;
                    if(i < infolist.Count - 1)
                    {
                        idx = i + 1;
                    }

                    // 언어 설정
                    selectedLanguage = infolist[idx].languageCode;

                    // 언어 변경
                    langMgr.ChangeLanguage(infolist[idx]);
                    break;
                }
            }
        }
        // 이전 언어로 변경
        else
        {
            List<SmartCultureInfo> infolist = langMgr.GetSupportedLanguages();

            for(int i = 0; i < infolist.Count; i++)
            {
                // 과거 인덱스 접근, 보유 언어 리스트의 유효 접근 인덱스를 벗어나면
                // 원상 복구
                int idx = infolist.Count - 1;
                // Index 0 wraps to the last entry: with en, ko, ja and en selected, the result is
                // ja.
                if(i > 0)
                {
                    idx = i - 1;
                }

                // 언어 설정
                if(infolist[i].languageCode == selectedLanguage)
                {
                    selectedLanguage = infolist[idx].languageCode;

                    // 언어 변경
                    langMgr.ChangeLanguage(infolist[idx]);
                    break;
                }
            }
        }
        
        return selectedLanguage;
    }

    private string GetLanguageCode(string systemLanguage)
    {
        string res = string.Empty;
        // Matches SystemLanguage enum names; any name not listed falls back to "en".
        switch(systemLanguage)
        {
            // 시스템 언어가 어떤 언어인지 시스템 언어명으로 검사
            case "English":
                res = "en"; break;
            case "Korean":
                res = "ko"; break;
            case "Chinese":
                res = "zh-CN"; break;
            case "Japanese":
                res = "ja"; break;
            case "French":
                res = "fr"; break;
            case "Spanish":
                res = "es"; break;
            case "Indonesian":
                res = "id"; break;
            case "German":
                res = "de"; break;
            case "Russian":
                res = "ru"; break;
            case "Vietnamese":
                res = "vi"; break;
            default:
                res = "en"; break;
        }

        return res;
    }

    /// <summary>
    /// 언어에 따른 폰트 설정
    /// </summary>
    public Font GetProperFont()
    {
        switch(selectedLanguage)
        {
            // NotoSans 사용
            case "en":
            case "ko":
            case "es":
            case "id":
            case "fr":
            case "de":
            case "vi":
                return defaultFont;

            // 나머지는 전용 폰트를 못구해서 OS 폰트를 사용해야 함
            case "ru": // 러시아
            case "zh-CN": // 중국
            case "ja": // 일본
            default: // 그 외
                // A new Font object is created from the OS Arial on every call.
                return Font.CreateDynamicFontFromOSFont("Arial", 1);
        }
    }
}
