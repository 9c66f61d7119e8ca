using SelbeRio.SimpleJSON;
using UnityEngine;

namespace SelbeRio.Data
{
    public static class LanguageProvider
    {
        private static Language language;

        /// <summary>
        /// The program's Romanian texts, from the resource "Language_ro".
        /// </summary>
        public static Language currentLanguage
        {
            get
            {
                if (language == null)
                    language = new Language(JSONNode.Parse(Resources.Load<TextAsset>("Language_ro").text));

                return language;
            }
        }
    }

    public class Language
    {
        private readonly JSONNode texts;

        public Language(JSONNode texts)
        {
            this.texts = texts;
        }

        /// <summary>
        /// The text for the key; an unknown key gives the key back.
        /// </summary>
        public string getText(string key)
        {
            return texts.HasKey(key) ? texts[key].Value : key;
        }
    }
}
