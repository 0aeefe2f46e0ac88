/*
 * Loads a country table from the "NationList" text resource into a string grid, once, in Init(),
 * and answers lookups between country names and ISO codes over that grid. Instance stays null
 * until Init() runs, so NationalitiesManager and any other caller depend on that call happening
 * first. Column 0 of the grid holds country names, and FindISOCode and FindNation read the codes
 * in columns 1 and 2. A separate built-in DefaultGuestData table maps the system language to a
 * default city, country and nation. The nested serializable structs give field names matching the
 * keys of a GeoIP JSON payload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Util
{
    /// <summary>
    /// Help get Country from user's language. Also query city, country according to User language
    /// for simple fetching.
    /// </summary>
    public class NationUtil
    {
        // Singleton
        private static NationUtil _instance;
        /// <summary>
        /// No lazy creation: this returns null until Init() has run.
        /// </summary>
        public static NationUtil Instance
        {
            get { return _instance; }
        }

        // Country - ISOCode - Abbv list
        private string[,] textData;
        // Country list, which also be used to create display there.
        private List<string> countryList;

        /// <summary>
        /// Singleton Constructor
        /// </summary>
        private NationUtil()
        {
        }

        /// <summary>
        /// Initialize this singleton's complex Configuration that not yet to initialize in constructor
        /// </summary>
        public static void Init()
        {
            // The guard makes Init safe to call repeatedly; later calls keep the grid from the
            // first load and do not read the resource again.
            if (_instance == null)
            {
                _instance = new NationUtil();
                // Resources.Load looks the asset up by name under a Resources folder. The cast
                // yields a TextAsset, which is parsed and then unloaded, since only the grid is
                // kept.
                TextAsset text = Resources.Load("NationList") as TextAsset;
                _instance.textData = CSVReader.SplitCsvGrid(text.text);
                Resources.UnloadAsset(text);

                // This has to come after textData is assigned, because LoadCountryList reads
                // textData.
                _instance.countryList = _instance.LoadCountryList();
            }
        }

        /// <summary>
        /// Load default country associate with User's Language and return.
        /// </summary>
        /// <returns>The current country.</returns>
        public UserGuestData GetCurrentCountry()
        {
            // This is the SystemLanguage enum name, e.g. SystemLanguage.English gives "English",
            // compared exactly against each Language string.
            string userLanguage = Application.systemLanguage.ToString();

            // This is a linear scan where the first match wins. Several entries share "English",
            // but England comes first, so an English system always gets London/England and never
            // Australia or Pakistan.
            for(int i = 0;i < DefaultGuestData.Length; i++)
            {
                if (DefaultGuestData[i].Language == userLanguage)
                {
                    return DefaultGuestData[i];
                }
            }

            Debug.Log("NationUtils: unable to find country for language: " + userLanguage + ". Default country will be use: " + DefaultGuestData[0].Country);

            // When no language matches, the first entry is returned (Hindi, New Delhi, India,
            // "IND").
            return DefaultGuestData[0];
        }

        /// <summary>
        /// Returns the default guest data of the given country, or null if there is none.
        /// </summary>
        /// <param name="country">Country.</param>
        public UserGuestData GetCountryData(string country)
        {
            // This is an exact, case-sensitive match where the first entry wins. "China" returns
            // the Chinese/Beijing entry, and "Spain" returns the Basque/Bilbao entry, since it
            // comes before Spanish/Madrid.
            for (int i = 0; i < DefaultGuestData.Length; i++)
            {
                if (DefaultGuestData[i].Country == country)
                {
                    return DefaultGuestData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Searchs for and returns the iSO code.
        /// </summary>
        /// <returns>The isO code.</returns>
        public string FindISOCode(string country , bool useTwoDigit = false)
        {
            // Column 1 is read when useTwoDigit is true, column 2 otherwise, which is the default
            // used by NationalitiesManager.
            short column = useTwoDigit ? (short)1 : (short)2;

            string[,] grid = textData;
            string result = string.Empty;
            // The grid is indexed [column, row] and is taken to have five columns, so grid.Length
            // / 5 is the row count. For example, 5 × 200 cells gives rows 0 to 199.
            for (int i = 0; i <= grid.Length / 5 - 1; i++)
            {
                // Null name cells are skipped, so rows without a country name never match.
                if (grid[0, i] == null)
                    continue;

                if (country == grid[0, i])
                {
                    // The first row whose name matches wins. If nothing matches, the result stays
                    // string.Empty and no warning is logged.
                    result = grid[column, i];
                    break;
                }
            }
            return result;
        }


        public string FindNation(string ISOCode){
            // The column is picked from the code's length: a 2-character code such as "IN" is
            // searched in column 1, and any other length, such as "IND", in column 2. A null
            // ISOCode throws here, before the scan.
            short column = ISOCode.Length == 2 ? (short)1 : (short)2;

            string[,] grid = textData;
            // Unlike FindISOCode, a miss returns the literal "Unknown" and logs a warning.
            string result = "Unknown";
			for (int i = 0; i <= grid.Length / 5 - 1; i++)
			{
				if (grid[0, i] == null)
					continue;
				// Matching is exact, so the code's case and any surrounding spaces must agree with
				// the grid cell.
				if (ISOCode == grid[column, i])
				{
                    result = grid[0, i];
					return result;
				}
			}

            Debug.LogWarning(string.Format("NationUtil: country name for ISO code {0} not found.", ISOCode));
            return result;
        }

        /// <summary>
        /// Return the country list to display to user
        /// </summary>
        /// <value>The country list.</value>
        public List<string> CountryList
        {
            get
            {
                // The same List instance is handed out on every call, and NationalitiesManager
                // passes it on as is, so a caller that edits it changes the list for everyone.
                return countryList;
            }
        }

        /// <summary>
        /// Initialize countryList.
        /// This is called from Init() to initialize the singleton's property
        /// </summary>
        /// <returns>The country list.</returns>
        private List<string> LoadCountryList()
        {
            string[,] grid = textData;
            List<string> results = new List<string>();
            // Rows are kept in grid order and duplicate names are not removed; this order is the
            // order the dropdown options are built in.
            for (int i = 0; i <= grid.Length / 5 - 1; i++)
            {
                if (grid[0, i] == null)
                    continue;

                results.Add(grid[0, i]);
            }
            return results;
        }

        /// <summary>
        /// Trims the string if it's too long with ... at the end.
        /// </summary>
        /// <returns>The name.</returns>
        /// <param name="countryName">Country name.</param>
        public string FormatName(string countryName)
        {
            // This uses trimNameIfExceed (22) with the default "..." suffix. For example, a
            // 25-character name becomes its first 19 characters plus "...", 22 in total, and names
            // of 22 characters or fewer are returned unchanged.
            return StringUtilHelper.TrimStringIfTooLong(countryName, trimNameIfExceed);
        }

        // Default Country 

        /// <summary>
        /// When server support country user, this should be remove.
        /// </summary>
        private static readonly UserGuestData[] DefaultGuestData = new UserGuestData[]
        {
            new UserGuestData() { Language = "Hindi",               City = "New Delhi",     Country = "India",              Nation = "IND" },
            new UserGuestData() { Language = "Sinhala",             City = "Colombo",       Country = "Sri Lanka",          Nation = "LKA" },
            new UserGuestData() { Language = "Afrikaans",           City = "Cape Town",     Country = "South Africa",       Nation = "ZA" },
            new UserGuestData() { Language = "Arabic",              City = "Riyadh",        Country = "Saudi Arabia",       Nation = "SA" },
            new UserGuestData() { Language = "Basque",              City = "Bilbao",        Country = "Spain",              Nation = "ES-PV" },
            new UserGuestData() { Language = "Belarusian",          City = "Minsk",         Country = "Belarus",            Nation = "BY" },
            new UserGuestData() { Language = "Bulgarian",           City = "Sofia",         Country = "Bulgaria",           Nation = "BG" },
            new UserGuestData() { Language = "Catalan",             City = "Barcelona",     Country = "Catalonia",          Nation = "ES-CT" },
            new UserGuestData() { Language = "Chinese",             City = "Beijing",       Country = "China",              Nation = "CN" },
            new UserGuestData() { Language = "ChineseSimplified",   City = "Beijing",       Country = "China",              Nation = "CN" },
            new UserGuestData() { Language = "ChineseTraditional",  City = "Taipei",        Country = "Taiwan",             Nation = "TW" },
            new UserGuestData() { Language = "Czech",               City = "Prague",        Country = "Czech Republic",     Nation = "CZ" },
            new UserGuestData() { Language = "Danish",              City = "Copenhagen",    Country = "Denmark",            Nation = "DK" },
            new UserGuestData() { Language = "Dutch",               City = "Amsterdam",     Country = "Netherlands",        Nation = "NL" },
            new UserGuestData() { Language = "English",             City = "London",        Country = "England",            Nation = "GBR" },
            new UserGuestData() { Language = "English",             City = "Sydney",        Country = "Australia",          Nation = "AUS" },
            new UserGuestData() { Language = "English",             City = "Wellington",    Country = "New Zealand",        Nation = "NZL" },
            new UserGuestData() { Language = "Estonian",            City = "Tallinn",       Country = "Estonia",            Nation = "EE" },
            new UserGuestData() { Language = "Faroese",             City = "Tórshavn",      Country = "Faroe Islands",      Nation = "FO" },
            new UserGuestData() { Language = "Finnish",             City = "Helsinki",      Country = "Finland",            Nation = "FI" },
            new UserGuestData() { Language = "French",              City = "Paris",         Country = "France",             Nation = "FR" },
            new UserGuestData() { Language = "German",              City = "Berlin",        Country = "Germany",            Nation = "DE" },
            new UserGuestData() { Language = "Greek",               City = "Athens",        Country = "Greece",             Nation = "GR" },
            new UserGuestData() { Language = "Hebrew",              City = "Jerusalem",     Country = "Israel",             Nation = "IL" },
            new UserGuestData() { Language = "Hungarian",           City = "Budapest",      Country = "Hungary",            Nation = "HU" },
            new UserGuestData() { Language = "Icelandic",           City = "Reykjavík",     Country = "Iceland",            Nation = "IS" },
            new UserGuestData() { Language = "Indonesian",          City = "Jakarta",       Country = "Indonesia",          Nation = "ID" },
            new UserGuestData() { Language = "Italian",             City = "Rome",          Country = "Italy",              Nation = "IT" },
            new UserGuestData() { Language = "Japanese",            City = "Tokyo",         Country = "Japan",              Nation = "JP" },
            new UserGuestData() { Language = "Korean",              City = "Seoul",         Country = "Korea",              Nation = "KR" },
            new UserGuestData() { Language = "Latvian",             City = "Riga",          Country = "Latvia",             Nation = "LV" },
            new UserGuestData() { Language = "Lithuanian",          City = "Vilnius",       Country = "Lithuania",          Nation = "LT" },
            new UserGuestData() { Language = "Norwegian",           City = "Oslo",          Country = "Norway",             Nation = "NO" },
            new UserGuestData() { Language = "Polish",              City = "Warsaw",        Country = "Poland",             Nation = "PL" },
            new UserGuestData() { Language = "Portuguese",          City = "Lisbon",        Country = "Portugal",           Nation = "PT" },
            new UserGuestData() { Language = "Romanian",            City = "Bucharest",     Country = "Romania",            Nation = "RO" },
            new UserGuestData() { Language = "Russian",             City = "Moscow",        Country = "Russia",             Nation = "RU" },
            new UserGuestData() { Language = "SerboCroatian",       City = "Zagreb",        Country = "Croatia",            Nation = "HR" },
            new UserGuestData() { Language = "Slovak",              City = "Bratislava",    Country = "Slovakia",           Nation = "SK" },
            new UserGuestData() { Language = "Slovenian",           City = "Ljubljana",     Country = "Slovenia",           Nation = "SI" },
            new UserGuestData() { Language = "Spanish",             City = "Madrid",        Country = "Spain",              Nation = "ES" },
            new UserGuestData() { Language = "Swedish",             City = "Stockholm",     Country = "Sweden",             Nation = "SE" },
            new UserGuestData() { Language = "Thai",                City = "Bangkok",       Country = "Thailand",           Nation = "TH" },
            new UserGuestData() { Language = "Turkish",             City = "Ankara",        Country = "Turkey",             Nation = "TR" },
            new UserGuestData() { Language = "Ukrainian",           City = "Kiev",          Country = "Ukraine",            Nation = "UA" },
            new UserGuestData() { Language = "Vietnamese",          City = "Hanoi",         Country = "Vietnam",            Nation = "VN" },
            new UserGuestData() { Language = "English",             City = "Kabul",         Country = "Afghanistan",        Nation = "AFG" },
            new UserGuestData() { Language = "English",             City = "Dhaka",         Country = "Bangladesh",         Nation = "BGD" },
            new UserGuestData() { Language = "English",             City = "Dublin",        Country = "Ireland",            Nation = "IRL" },
            new UserGuestData() { Language = "English",             City = "Islamabad",     Country = "Pakistan",           Nation = "PAK  " },
            new UserGuestData() { Language = "English",             City = "Harare",        Country = "Zimbabwe",           Nation = "ZWE" },
           
        };   

		/// <summary>
		/// "GeoIP json" data:
		/// {"ip":"...","city":"Bandung","country":{"name":"Indonesia","code":"ID"},"location":{"latitude":-6.9147,"longitude":107.6098,"accuracy_radius":100,"time_zone":"Asia/Jakarta"}} 
		/// </summary>
        [Serializable]
        public struct GeoIPInfo
        {
            public string city;
            /// <summary>
            /// The nested "country" object maps to CountryInfo, so the country name and code are
            /// read as country.name and country.code.
            /// </summary>
            public CountryInfo country;
            public LocationInfo location;
            public string ip;
        }

        /// <summary>
        /// "country":{"name":"Indonesia","code":"ID"}
        /// </summary>
        [Serializable]
        public struct CountryInfo
        {
            public string name;
            public string code;
        }

        /// <summary>
        ///  "location":{"latitude":-6.9147,"longitude":107.6098,"accuracy_radius":100,"time_zone":"Asia/Jakarta"}
        /// </summary>
        [Serializable]
        public struct LocationInfo
        {
            /// <summary>
            /// The JSON value here is an integer; it is held as a float alongside the coordinates.
            /// </summary>
            public float accuracy_radius;
            public float latitude;
            public float longitude;
            /// <summary>
            /// This is the time zone name as a plain string, e.g. "Asia/Jakarta"; it is not
            /// converted to a TimeZoneInfo.
            /// </summary>
            public string time_zone;
        }

        /// <summary>
        /// This is public, static and not readonly, and FormatName reads it on every call, so a
        /// change here affects every later country-name trim.
        /// </summary>
        public static int trimNameIfExceed = 22;

    }
}
