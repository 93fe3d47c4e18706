/*
 * A platform that slides left and right instead of up and down. It is always moving, and its speed
 * and travel range come from its width.
 */
using UnityEngine;

public class HorizontalPlatformController : PlatformController
{
	public override void setup()
	{
		m_dir = Vector3.right;
		m_moving = true;
		m_player_touches = 0;
		m_used = false;
	}

	public override void setWidth(float width)
	{
		transform.localScale = new Vector3(width, transform.localScale.y, transform.localScale.z);
		// A width of 3 gives a speed of 2 and travel from -1.5 to 1.5. Because m_dir is
		// horizontal, the base leaves y_offset out of this range.
		m_speed = width / 1.5f;
		m_min_offset = -width / 2;
		m_max_offset = width / 2;
		GetComponent<BorderedSpriteClipRenderer>().regenerate();
	}

	public override void setYPosition(float y_offset)
	{
		base.setYPosition(y_offset + 2);
	}

	public override void setMoving(bool is_moving)
	{
		base.setMoving(true);
	}

	public override void setScarab(ForegroundScarab scarab)
	{
		base.setScarab(scarab);
		if (m_scarab != null)
		{
			m_scarab.transform.localPosition = Vector3.zero;
		}
	}

	public override void OnGameResume()
	{

	}
}
