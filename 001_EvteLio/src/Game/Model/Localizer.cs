using System.Collections.Generic;
using System.Xml;
using GarroTix.Core;
using UnityEngine;

namespace Game.Model
{
    /// <summary>
    /// Texts of the current language, read from Data/Texts/&lt;language&gt; (Text elements with a key
    /// attribute). A key with no text is shown as the key itself.
    /// </summary>
    public static class Localizer
    {
        private const string TextsPath = "Data/Texts/";
        private const string DefaultLanguage = "EN";

        private static string language = DefaultLanguage;
        private static Dictionary<string, string> texts;

        public static string Language
        {
            get { return language; }
        }

        /// <summary>
        /// An empty language means none was chosen yet, and the default one is used.
        /// </summary>
        public static void SetLanguage(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                lang = DefaultLanguage;
            }

            if (lang != language)
            {
                language = lang;
                texts = null;
            }
        }

        /// <summary>
        /// Takes the language stored in the settings, reads its texts again and puts them on the
        /// labels that are shown.
        /// </summary>
        public static void InvalidateTexts()
        {
            SetLanguage(SystemSettings.Instance.PreferredLanguage);
            texts = null;
            foreach (LocalizeUILabel label in Object.FindObjectsOfType<LocalizeUILabel>())
            {
                label.Invalidate();
            }
        }

        public static bool ContainsKey(string key)
        {
            return key != null && Texts.ContainsKey(key);
        }

        public static string GetText(string key)
        {
            string text;
            if (key != null && Texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        private static Dictionary<string, string> Texts
        {
            get
            {
                if (texts == null)
                {
                    texts = new Dictionary<string, string>();
                    XmlDocument doc = Storage.LoadXmlResource(TextsPath + language);
                    if (doc == null && language != DefaultLanguage)
                    {
                        doc = Storage.LoadXmlResource(TextsPath + DefaultLanguage);
                    }
                    if (doc != null)
                    {
                        foreach (XmlElement node in doc.DocumentElement.SelectNodes("Text"))
                        {
                            texts[node.GetAttribute("key")] = node.InnerText;
                        }
                    }
                }
                return texts;
            }
        }
    }
}
