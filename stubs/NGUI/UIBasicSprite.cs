// Stand-in for NGUI 3.x's UIBasicSprite: the sprite type and fill amount shared by UISprite and UITexture (see README).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;

	public virtual Type type { get { return mType; } set { mType = value; } }

	// How much of a Filled sprite shows, from 0 to 1.
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	// Left, bottom, right and top border widths of a sliced sprite.
	public virtual Vector4 border { get { return Vector4.zero; } }
}
