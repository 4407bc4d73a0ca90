using System.Collections.Generic;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// The game's texts, from NGUI's localization table (Resources/Localization).
	/// </summary>
	public class IServiceLocalization_Local
	{
		private static IServiceLocalization_Local _instance;

		public static IServiceLocalization_Local instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new IServiceLocalization_Local();
				}
				return _instance;
			}
		}

		/// <summary>The text of the key in the current language; the key itself when it has none.</summary>
		public string Get(string key)
		{
			return Localization.Get(key);
		}

		/// <summary>The text of the key in the language of that index in Localization.knownLanguages.</summary>
		public string Get(int languageIndex, string key)
		{
			string[] values;
			if (Localization.dictionary.TryGetValue(key, out values) && languageIndex >= 0 && languageIndex < values.Length)
			{
				return values[languageIndex];
			}
			return key;
		}

		public string GetFlagIconName(string language)
		{
			return "Flag_" + language;
		}

		public void SetLang(string language)
		{
			Localization.language = language;
		}
	}
}
