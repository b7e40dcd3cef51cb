// Stand-in for NGUI 3.x's UILabel: text with a size estimated from its length and font size; nothing is drawn (see README).
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	// NGUI's inline markup: colours [rrggbb], [rrggbbaa] and [-], and the style tags.
	static readonly Regex mSymbols = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	[SerializeField] Object mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] int mSpacingY = 0;

	Vector2 mPrinted;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			ProcessText();
		}
	}

	// The font: a UIFont or a dynamic Font.
	public Object ambigiousFont { get { return mFont; } set { mFont = value; } }

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Clamp(value, 0, 256); ProcessText(); }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; ProcessText(); }
	}

	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	// Size of the text as it would print, in local units.
	public Vector2 printedSize { get { ProcessText(); return mPrinted; } }

	protected override void OnResize ()
	{
		ProcessText();
	}

	protected override void OnInit ()
	{
		base.OnInit();
		ProcessText();
	}

	// Estimates the printed size: half the font size per narrow character, the full size per wide
	// (CJK) one, one font size per line; lines wrap at the width unless the label resizes freely.
	// ResizeFreely then fits both sides to the text and ResizeHeight fits the height.
	void ProcessText ()
	{
		string plain = mSymbols.Replace(mText, "");
		string[] lines = plain.Split('\n');
		bool wrap = mOverflow != Overflow.ResizeFreely;
		float maxWidth = 0f;
		int lineCount = 0;

		for (int i = 0; i < lines.Length; ++i)
		{
			float w = 0f;
			foreach (char c in lines[i]) w += (c >= 0x2E80) ? mFontSize : mFontSize * 0.5f;
			int count = 1;
			if (wrap && w > mWidth && mWidth > 0)
			{
				count = Mathf.CeilToInt(w / mWidth);
				w = mWidth;
			}
			lineCount += count;
			maxWidth = Mathf.Max(maxWidth, w);
		}
		mPrinted = new Vector2(maxWidth, lineCount * mFontSize + (lineCount - 1) * mSpacingY);

		if (mOverflow == Overflow.ResizeFreely)
		{
			mWidth = Mathf.Max(minWidth, Mathf.CeilToInt(mPrinted.x));
			mHeight = Mathf.Max(minHeight, Mathf.CeilToInt(mPrinted.y));
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			mHeight = Mathf.Max(minHeight, Mathf.CeilToInt(mPrinted.y));
		}
	}
}
