using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace BraroLia.Localization
{
    //Тексты игры на языке, выбранном в сохранении.
    public class LANRIDORLocalization
    {
        private static LANRIDORLocalization instance;

        public static LANRIDORLocalization Instance
        {
            get { return instance ?? (instance = new LANRIDORLocalization()); }
        }

        public List<string> languages;
        private readonly Dictionary<string, string> texts;

        private LANRIDORLocalization()
        {
            string path = Path.Combine(Application.streamingAssetsPath, "Localization", "texts.json");
            Dictionary<string, Dictionary<string, string>> all = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
            languages = all.Keys.ToList();
            texts = all[languages[SaveManager.Instance.saveData.campainSaver[0].languageId]];
        }

        /// <summary>
        /// A key with no text comes back as it is.
        /// </summary>
        public string GetText(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }

        /// <summary>
        /// textCase 0 gives the text as written; any other value gives it in capitals.
        /// </summary>
        public string GetText(string key, int textCase)
        {
            return textCase == 0 ? GetText(key) : GetText(key).ToUpper();
        }
    }
}
