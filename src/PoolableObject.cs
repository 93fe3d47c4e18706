/*
 * Base for pooled objects. Activation runs setup through OnEnable, and remove deactivates the
 * object so ObjectPool sees it as free again. Renderers are found once and cached for the
 * visibility and bounds checks.
 */
using UnityEngine;

public class PoolableObject : MonoBehaviour {

	public bool m_ignore_disabled_bounds = true;

	/// <summary>
	/// Filled on first use by isVisible or getRendererBounds, whichever runs first; subclasses may
	/// fill it themselves.
	/// </summary>
	protected Renderer[] m_renderers;
	protected Transform m_spawn_parent;

	public virtual void Awake()
	{
	}

	private void OnEnable()
	{
		// Every activation by a pool user resets the object this way.
		setup();
	}

	public void setSpawnParent(Transform parent)
	{
		m_spawn_parent = parent;
		transform.SetParent(parent.transform);
	}

	public virtual void setup()
	{
	}

	public bool isVisible()
	{
		if (m_renderers == null)
		{
			m_renderers = gameObject.GetComponentsInChildren<Renderer>();
		}

		foreach (Renderer child_renderer in m_renderers)
		{
			if (child_renderer.isVisible)
			{
				return true;
			}
		}

		return false;
	}

	public virtual Bounds getRendererBounds()
	{
		if (m_renderers == null)
		{
			m_renderers = gameObject.GetComponentsInChildren<Renderer>();
		}

		// The bounds start as a zero-size box at the pivot, so the result always includes the
		// object's position.
		Bounds combined_bounds = new Bounds(transform.position, Vector2.zero);
		foreach (Renderer child_renderer in m_renderers)
		{
			if (m_ignore_disabled_bounds)
			{
				// Disabled renderers are switched on just long enough to measure them, then put
				// back to their earlier state.
				bool current_state = child_renderer.enabled;
				child_renderer.enabled = true;
				combined_bounds.Encapsulate(child_renderer.bounds);
				child_renderer.enabled = current_state;
			}
			else if (child_renderer.enabled)
			{
				combined_bounds.Encapsulate(child_renderer.bounds);
			}
		}

		return combined_bounds;
	}

	public virtual void remove()
	{
		// Deactivating the object is what returns it to ObjectPool.
		gameObject.SetActive(false);
	}
}
