/*
 * Loads one table of localized strings and answers lookups by key. The static constructor runs
 * LoadData once, on first use of the class; LoadData picks a JSON resource from the current
 * culture's two-letter language, reads it through the IMvxResourceLoader that Mvx.Resolve
 * supplies, and deserializes it into LanguageData, which GetString then searches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace AmbrosiaCharacterSheets.Core.Helpers
{
	public static class MultiLanguage
	{
		/// <summary>
		/// Mirrors the JSON shape: an object with a Data array of Key and Value entries.
		/// </summary>
		private class LanguageData
        {
            public List<LanguageDataValue> Data { get; set; }

            public class LanguageDataValue
            {
                public string Key { get; set; }
                public string Value { get; set; }
            }
        }

		private static LanguageData _data;
        private static bool _isDataLoaded = false;

        static MultiLanguage()
        {
            LoadData();
		}

        public static string GetString (string key)
		{
            if (_isDataLoaded)
                if (_data != null && _data.Data != null)
                {
                    // Linear scan in which the first entry wins when keys repeat; a missing key or
                    // unloaded data gives null.
                    var value = _data.Data.FirstOrDefault(s => s.Key == key);
                    if (value != null)
                        return value.Value;
                }
			return null;
		}

        private static void LoadData()
        {
            // defaults to English
            string defaultfile = "Resources/defaultstrings.en.json";
            // Read only once, so a culture change after first use does not switch the strings.
            var culture = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();
            // Dutch text is used for "nl"; every other language gets English.
            switch (culture)
            {
                case "nl":
                    defaultfile = "Resources/defaultstrings.nl.json";
                    break;
            }
            _data =
                JsonConvert.DeserializeObject<LanguageData>(
                    Mvx.Resolve<IMvxResourceLoader>().GetTextResource(defaultfile));
            _isDataLoaded = true;
        }

        private static void LoadDataAsync()
        {
            Task.Run(() => LoadData());
        }
    }
}
