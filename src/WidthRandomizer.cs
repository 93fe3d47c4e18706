/*
 * On each pooled setup, sets a random x scale between the minimum and maximum width, then rebuilds
 * BorderedSpriteClipRenderer if present.
 */
using UnityEngine;

public class WidthRandomizer : BouncePoolableChild
{
	public float m_min_width = 5;
	public float m_max_width = 10;

	public override void setup ()
	{
		transform.localScale = new Vector3 (Random.Range (m_min_width, m_max_width), transform.localScale.y, transform.localScale.z);
	
		if (GetComponent<BorderedSpriteClipRenderer>() != null) {
			GetComponent<BorderedSpriteClipRenderer>().regenerate();
		}
	}
}
