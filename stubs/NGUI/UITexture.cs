// Stand-in for NGUI 3.x's UITexture: a widget that shows a whole texture (see README).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return (mMat != null) ? mMat.mainTexture : null;
		}
		set { mTexture = value; }
	}

	public override Material material { get { return mMat; } set { mMat = value; } }

	// The material's shader, else the one set here, else NGUI's default shader.
	public override Shader shader
	{
		get
		{
			if (mMat != null) return mMat.shader;
			if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored");
			return mShader;
		}
		set { mShader = value; }
	}
}
