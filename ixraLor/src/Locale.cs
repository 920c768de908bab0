/*
 * The text table of one language, read from the resource locale/<Language> as records
 * index "text"; English is loaded when the language has no file.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ixraLor
{
	public static class Locale
	{
		private static Dictionary<int, string> _strings = new Dictionary<int, string>();

		public static SystemLanguage Language { get; private set; }

		/// <summary>
		/// A null language means the device's language.
		/// </summary>
		public static void Initialise(SystemLanguage? language)
		{
			Language = language ?? Application.systemLanguage;
			string text = Loader.LoadText("locale/" + Language);
			if (text == null)
			{
				Language = SystemLanguage.English;
				text = Loader.LoadText("locale/English");
			}

			_strings.Clear();
			string[] tokens = Text.GetTokens(text);
			for (int i = 0; i + 1 < tokens.Length; i += 2)
			{
				_strings[System.Convert.ToInt32(tokens[i])] = tokens[i + 1];
			}
		}

		/// <summary>
		/// Null for an index the table lacks.
		/// </summary>
		public static string GetString(int index)
		{
			string text;
			_strings.TryGetValue(index, out text);
			return text;
		}
	}
}
