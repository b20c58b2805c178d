// Stands in for the Smart Localization plug-in: texts come from Resources SmartLocalizationLanguage/Language.<code>.resx.
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
    }

    public class LanguageManager
    {
        static LanguageManager instance;
        public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }
        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>
        /// Empty in this stub; in Smart Localization it keeps the manager's game object across
        /// scene loads.
        /// </summary>
        public static void SetDontDestroyOnLoad() { }

        public void ChangeLanguage(SmartCultureInfo culture) { ChangeLanguage(culture.languageCode); }

        public void ChangeLanguage(string languageCode)
        {
            TextAsset file = Load(languageCode);
            if (file == null) return;
            texts.Clear();
            foreach (XElement data in XDocument.Parse(file.text).Root.Elements("data"))
                texts[(string)data.Attribute("name")] = (string)data.Element("value");
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
        }

        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return IsCultureSupported(code) ? new SmartCultureInfo(code) : null;
        }

        public bool IsCultureSupported(SmartCultureInfo culture) { return IsCultureSupported(culture.languageCode); }

        public bool IsCultureSupported(string languageCode) { return Load(languageCode) != null; }

        public string GetTextValue(string key)
        {
            string value;
            texts.TryGetValue(key, out value);
            return value;
        }

        static TextAsset Load(string code) { return Resources.Load<TextAsset>("SmartLocalizationLanguage/Language." + code); }
    }
}
