using System.Collections.Generic;
using System.IO;
using Game.Extension.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The shared helpers under the screens: GeneralUtils' file, time, random and cipher helpers, and
	/// ImageGrouper's rows of sprites.
	/// </summary>
	[Collection("Game")]
	public class UtilsTests
	{
		[Fact]
		public void GeneralUtilsHelpersTakeTheirEdgeInputs()
		{
			// DeleteFile takes a plain file name inside the folder.
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
			File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
			GeneralUtils.DeleteFile(folder, "a.txt");
			Assert.False(File.Exists(Path.Combine(folder, "a.txt")));
			Assert.True(File.Exists(Path.Combine(folder, "b.txt")));
			Directory.Delete(folder, true);

			// A whole day keeps its hours; an empty list gives 0, as an empty array does.
			Assert.Equal("24:00:00", GeneralUtils.Sec2Hour24Format(86400));
			Assert.Equal(0, GeneralUtils.GetRandom(new List<object>()));

			// An empty text encrypts to one padded block and back.
			string key = "0123456789abcdef";
			Assert.Equal(string.Empty, GeneralUtils.Decrypt(GeneralUtils.Encrypt(string.Empty, key), key));
		}

		[Fact]
		public void RightAlignedSpritesRunLeftwardFromZero()
		{
			GameObject row = new GameObject("Grade");
			for (int i = 1; i <= 3; i++)
			{
				GameObject star = new GameObject("Star" + i);
				star.AddComponent<UISprite>();
				star.transform.parent = row.transform;
			}
			ImageGrouper grouper = row.AddComponent<ImageGrouper>();
			grouper.alignment = ImageGrouper.ALIGNMENT.RIGHT;
			grouper.offset = 2f;

			// Each step is the sprite's scale (1) plus the offset.
			grouper.SetEnabledCount(3);
			Assert.Equal(0f, row.transform.Find("Star1").localPosition.x);
			Assert.Equal(-3f, row.transform.Find("Star2").localPosition.x);
			Assert.Equal(-6f, row.transform.Find("Star3").localPosition.x);
			Object.DestroyImmediate(row);
		}
	}
}
