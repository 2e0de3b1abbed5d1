// Stand-in for I2 Localization: no language data ships, so a term translates to itself; the current language (English or Arabic) can be changed and is kept for the next start.
using System;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static readonly (string name, string code)[] languages = { ("English", "en"), ("Arabic", "ar") };
        /// <summary>The chosen language, kept in PlayerPrefs, so a later start begins in it.</summary>
        static int current => Math.Max(0, Array.FindIndex(languages, l => l.name == UnityEngine.PlayerPrefs.GetString("Language")));

        public static event Action OnLocalizeEvent;

        public static string CurrentLanguage
        {
            get => languages[current].name;
            set => Select(Array.FindIndex(languages, l => l.name == value));
        }

        public static string CurrentLanguageCode
        {
            get => languages[current].code;
            set => Select(Array.FindIndex(languages, l => l.code == value));
        }

        static void Select(int index)
        {
            if (index < 0 || index == current) return;
            UnityEngine.PlayerPrefs.SetString("Language", languages[index].name);
            OnLocalizeEvent?.Invoke();
        }

        public static string GetTermTranslation(string Term) => Term;
        public static string ApplyRTLfix(string line) => line;
        public static string ApplyRTLfix(string line, int maxCharacters, bool ignoreNumbers) => line;
        public static string FixRTL_IfNeeded(string text, int maxCharacters = 0, bool ignoreNumber = false) => text;
    }

    public static class TermExtensions
    {
        public static string GetTermTranslation(this string term) => LocalizationManager.GetTermTranslation(term);
    }
}
