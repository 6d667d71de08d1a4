/*
 * Looks up display strings by key in a key=value text resource, which is loaded on first use and
 * kept in a static field; a missing key throws KeyNotFoundException. FirstLetterToUpper
 * capitalises only the first character.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// English strings, read from Resources/Strings as key=value lines.
	/// </summary>
	public static class Localizator
	{
		static Dictionary<string, string> _strings;

		public static string s(string key)
		{
			if (_strings == null)
			{
				_strings = Resources.Load<TextAsset>("Strings").text.Split('\n')
					.Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());
			}
			return _strings[key];
		}
	}

	public static class LocalizeText
	{
		public static string FirstLetterToUpper(string text)
		{
			return string.IsNullOrEmpty(text) ? text : char.ToUpper(text[0]) + text.Substring(1);
		}
	}
}
