// Stand-in for NGUI 3.x's UIBasicSprite: the sprite type and fill settings shared by UISprite and UITexture (see README).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mInvert = false;

	public virtual Type type { get { return mType; } set { mType = value; } }

	public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }

	// How much of a Filled sprite shows, from 0 to 1.
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	public bool invert { get { return mInvert; } set { mInvert = value; } }

	// Left, bottom, right and top border widths of a sliced sprite.
	public virtual Vector4 border { get { return Vector4.zero; } }
}
