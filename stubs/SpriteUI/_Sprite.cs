// Stand-in for the sprite-manager UI library: one quad of the 480x320 layout, never drawn.
using UnityEngine;

public class _Sprite
{
	// Top-left corner in the 480x320 layout, y growing downward.
	public Vector2 position;
	public float width;
	public float height;
	// Smaller depth is nearer the viewer and wins a hit test.
	public float depth;
	public Vector2 uv;
	public Vector2 uvDimensions;
	public bool hidden;
	public bool isButton;

	internal bool Contains(Vector2 pos)
	{
		return pos.x >= position.x && pos.x < position.x + width && pos.y >= position.y && pos.y < position.y + height;
	}
}
