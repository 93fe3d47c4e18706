/*
 * Sends a pooled object's setup and remove calls on to every BouncePoolableChild beneath it,
 * builds its renderer list from those children, and removes the object once it has scrolled far
 * enough off the left edge of the screen.
 */
using UnityEngine;
using System.Collections.Generic;


public class BouncePoolableObject : PoolableObject {
	public override void setup()
	{
		// Inactive children are included, so a child that is switched off still gets reset.
		foreach (BouncePoolableChild child in gameObject.GetComponentsInChildren<BouncePoolableChild>(true))
		{
			child.setup();
		}
	}

	public override void remove()
	{
		foreach (BouncePoolableChild child in gameObject.GetComponentsInChildren<BouncePoolableChild>(true))
		{
			child.remove();
		}
		base.remove();
	}

	public override Bounds getRendererBounds()
	{
		// The list is built once and cached in m_renderers. If isVisible runs first, it fills the
		// cache with every child renderer instead, and this branch is then skipped.
		if (m_renderers == null)
		{
			List<Renderer> renderer_list = new List<Renderer>();
			foreach (BouncePoolableChild child in GetComponentsInChildren<BouncePoolableChild>(true))
			{
				child.addRenderers(renderer_list);
			}
			if (renderer != null)
			{
				renderer_list.Add(renderer);
			}
			m_renderers = renderer_list.ToArray();
		}

		return base.getRendererBounds();
	}

	protected virtual void Update()
	{
		// Viewport x of -0.5 is half a screen width past the left edge. No renderer may still be
		// visible before the object is removed.
		if (Camera.main.WorldToViewportPoint(transform.position).x <= -0.5f && !isVisible())
		{
			remove();
		}
	}
}
