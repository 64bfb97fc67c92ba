// Working replacement for SmartLocalization's LanguageManager: the texts come from the language files shipped
// with the game (Languages/<code>.txt beside the program, one key=value a line).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string nativeName;

        public SmartCultureInfo(string languageCode, string nativeName)
        {
            this.languageCode = languageCode;
            this.nativeName = nativeName;
        }
    }

    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                return instance;
            }
        }

        static string Folder { get { return Path.Combine(System.AppContext.BaseDirectory, "Languages"); } }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return Directory.GetFiles(Folder, "*.txt").Select(Path.GetFileNameWithoutExtension).OrderBy(c => c)
                .Select(c => new SmartCultureInfo(c, new CultureInfo(c).NativeName)).ToList();
        }

        public bool IsCultureSupported(string languageCode) { return File.Exists(Path.Combine(Folder, languageCode + ".txt")); }

        public SmartCultureInfo GetCultureInfo(string languageCode)
        {
            return GetSupportedLanguages().FirstOrDefault(c => c.languageCode == languageCode);
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo) { ChangeLanguage(cultureInfo.languageCode); }

        public void ChangeLanguage(string languageCode)
        {
            if (!IsCultureSupported(languageCode)) return;
            texts.Clear();
            foreach (var line in File.ReadAllLines(Path.Combine(Folder, languageCode + ".txt")))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            if (OnChangeLanguage != null) OnChangeLanguage(this);
        }

        public string GetTextValue(string key) { return texts.TryGetValue(key, out string v) ? v : null; }
    }
}
