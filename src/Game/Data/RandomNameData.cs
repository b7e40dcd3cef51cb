using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// Parts of the random role names (Resources text Data/Localization/RandomName, mapped by
	/// LitJson onto the public fields).
	/// </summary>
	public class RandomNameData
	{
		public List<string> familyNames;
		public List<string> givenNames;

		/// <summary>
		/// A family name followed by a given name, each picked at random.
		/// </summary>
		public string GetRandomName()
		{
			return Pick(familyNames) + Pick(givenNames);
		}

		private static string Pick(List<string> names)
		{
			if (null == names || 0 == names.Count)
				return string.Empty;

			return names[UnityEngine.Random.Range(0, names.Count)];
		}
	}
}
