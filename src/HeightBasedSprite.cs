/*
 * Picks a sprite for a pooled object from its viewport height. It uses the first threshold at or
 * below that height; if none matches, the sprite is left unchanged.
 */
using UnityEngine;

[RequireComponent (typeof(SpriteRenderer))]
public class HeightBasedSprite : BouncePoolableChild
{
	public Sprite[] m_sprites;
	public float[] m_screen_heights;

	public override void setup() {
		Vector2 screen_position = Camera.main.WorldToViewportPoint(transform.position);

		for (int i = 0; i < m_screen_heights.Length; i++) {
			if (m_screen_heights[i] <= screen_position.y) {
				GetComponent<SpriteRenderer>().sprite = m_sprites[i];
				break;
			}
		}
	}
}
