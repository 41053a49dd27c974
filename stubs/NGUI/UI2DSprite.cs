// Stand-in for NGUI's UI2DSprite: a widget showing a sprite.
using UnityEngine;

public class UI2DSprite : MonoBehaviour {
	public Sprite sprite2D;
}
