// Stand-in for the sprite-manager UI library: the extra atlas areas of a button sprite.
using UnityEngine;

public class _SpriteButton
{
	public _Sprite sprite;
	public Vector2 mouseOverUV;
	public Vector2 mouseOverUVDimensions;
	public Vector2 deactivateUV;
	public Vector2 deactivateUVDimensions;

	public _SpriteButton(_Sprite sprite)
	{
		this.sprite = sprite;
		mouseOverUV = deactivateUV = sprite.uv;
		mouseOverUVDimensions = deactivateUVDimensions = sprite.uvDimensions;
	}
}
