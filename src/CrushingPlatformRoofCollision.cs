/*
 * Reports a roof completion to the achievement manager for each contact whose normal points mostly
 * upward, so a single collision can report more than once.
 */
using UnityEngine;

public class CrushingPlatformRoofCollision : MonoBehaviour
{
	private BounceAchievementManager m_achievements;

	// Use this for initialization
	void Start()
	{
		m_achievements = GameManager.Instance.gameObject.GetComponent<BounceAchievementManager>();
	}

	protected void OnCollisionEnter2D(Collision2D other)
	{
		foreach (ContactPoint2D c in other.contacts)
		{
			if (Vector2.Dot(c.normal, Vector2.up) > 0.6)
			{
				m_achievements.reportRoofComplete();
			}
		}
	}
}
