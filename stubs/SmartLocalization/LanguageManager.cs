// Stand-in for the SmartLocalization package (not the package itself): a language is a
// Resources text file Localization/<code> of key=value lines.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager instance;
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get { return instance ?? (instance = new LanguageManager()); }
        }

        public string LoadedLanguage { get; private set; }

        /// <summary>Keeps the current language when the code has no file.</summary>
        public void ChangeLanguage(string languageCode)
        {
            TextAsset file = Load(languageCode);
            if (file != null)
            {
                texts = file.text.Split('\n').Where(l => l.Contains('='))
                    .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1).TrimEnd('\r'));
                LoadedLanguage = languageCode;
            }
        }

        public string GetTextValue(string key)
        {
            string value;
            return key != null && texts.TryGetValue(key, out value) ? value : null;
        }

        public bool IsLanguageSupported(string languageCode)
        {
            return Load(languageCode) != null;
        }

        /// <summary>The system's two-letter code when it is supported, else an empty string.</summary>
        public string GetSupportedSystemLanguageCode()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return IsLanguageSupported(code) ? code : string.Empty;
        }

        private static TextAsset Load(string languageCode)
        {
            return string.IsNullOrEmpty(languageCode) ? null : Resources.Load<TextAsset>("Localization/" + languageCode);
        }
    }
}
