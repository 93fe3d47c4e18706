/*
 * Base class for components under a BouncePoolableObject, which calls setup, remove and
 * addRenderers on each of them; remove and addRenderers do nothing unless overridden.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BouncePoolableChild : MonoBehaviour {
	public abstract void setup();

	public virtual void remove()
	{
	}

	public virtual void addRenderers(List<Renderer> renderer_list)
	{
	}
}
