using System;
using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Words a role name may not hold (Resources text Data/Localization/BanWords, mapped by LitJson
	/// onto the public field).
	/// </summary>
	public class DataSet_BanWords
	{
		public List<string> words;

		/// <summary>
		/// True when the text holds a ban word, whatever its case.
		/// </summary>
		public bool Contain(string s)
		{
			if (string.IsNullOrEmpty(s) || null == words)
				return false;

			return words.Exists(word => !string.IsNullOrEmpty(word) && s.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
		}
	}
}
