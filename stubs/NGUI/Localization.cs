// Stand-in for NGUI's Localization: the text asset "Localization" is a CSV table whose first line is
// KEY followed by the language names and whose other lines are a key and its text in each language;
// the chosen language is kept in PlayerPrefs under "Language", as NGUI keeps it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages = new string[0];
	static Dictionary<string, string[]> mDictionary;
	static string mLanguage;
	static int mLanguageIndex = -1;
	// The prefs folder the choice was read from, so a host that changes it reads both again.
	static string mLoadedPrefs;

	public static string[] knownLanguages
	{
		get
		{
			Load();
			return mLanguages;
		}
	}

	/// <summary>Each key's texts, one for each of the known languages in their order.</summary>
	public static Dictionary<string, string[]> dictionary
	{
		get
		{
			Load();
			return mDictionary;
		}
	}

	/// <summary>The current language: the one kept in PlayerPrefs, else the first known one. An unknown one is not taken.</summary>
	public static string language
	{
		get
		{
			Load();
			return mLanguage;
		}
		set
		{
			Load();
			int index = System.Array.IndexOf(mLanguages, value);
			if (index < 0 || value == mLanguage) return;
			mLanguage = value;
			mLanguageIndex = index;
			PlayerPrefs.SetString("Language", value);
			Broadcast("OnLocalize");
		}
	}

	/// <summary>The key's text in the current language (the first language's when it has none there); the key itself when it is not known.</summary>
	public static string Get(string key)
	{
		Load();
		if (key == null || !mDictionary.TryGetValue(key, out string[] values)) return key;
		if (mLanguageIndex >= 0 && mLanguageIndex < values.Length && values[mLanguageIndex].Length > 0) return values[mLanguageIndex];
		return values.Length > 0 && values[0].Length > 0 ? values[0] : key;
	}

	static void Load()
	{
		if (mDictionary != null && mLoadedPrefs == PlayerPrefs.folder) return;
		mLoadedPrefs = PlayerPrefs.folder;
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset != null)
		{
			List<List<string>> rows = ParseCsv(asset.text);
			for (int r = 0; r < rows.Count; r++)
			{
				List<string> row = rows[r];
				if (r == 0)
				{
					mLanguages = row.GetRange(1, row.Count - 1).ToArray();
					continue;
				}
				if (row[0].Length == 0) continue;
				string[] values = new string[row.Count - 1];
				for (int i = 1; i < row.Count; i++) values[i - 1] = row[i].Replace("\\n", "\n");
				mDictionary[row[0]] = values;
			}
		}
		string saved = PlayerPrefs.GetString("Language", string.Empty);
		mLanguageIndex = System.Array.IndexOf(mLanguages, saved);
		if (mLanguageIndex < 0 && mLanguages.Length > 0) mLanguageIndex = 0;
		mLanguage = mLanguageIndex >= 0 ? mLanguages[mLanguageIndex] : string.Empty;
	}

	/// <summary>Rows of fields: commas separate them, "..." quotes a field (a doubled quote inside is one quote).</summary>
	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		text = text.Replace("\r\n", "\n");
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Clear();
			}
			else if (c == '\n')
			{
				row.Add(field.ToString());
				field.Clear();
				rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>Sends the message to every active object in the scene, as NGUI tells its UI of a new language.</summary>
	static void Broadcast(string message)
	{
		foreach (GameObject root in new List<GameObject>(Engine.roots))
			Broadcast(root, message);
	}

	static void Broadcast(GameObject go, string message)
	{
		if (!go || !go.activeInHierarchy) return;
		go.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
		foreach (Transform child in go.transform)
			Broadcast(child.gameObject, message);
	}
}
