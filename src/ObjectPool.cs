/*
 * Keeps a list of prefab instances and treats any instance that is inactive in the hierarchy as
 * free. Instances are created inactive in Awake, getObject hands out the next free one, and
 * callers activate it to use it and deactivate it to give it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

	public int m_pool_amount = 20;
	public bool m_grows = true;
	public GameObject m_object;
	public Transform m_object_parent;

	/// <summary>
	/// Holds every instance ever created, including active ones.
	/// </summary>
	private List<GameObject> m_pool;
	/// <summary>
	/// The index where the next search starts, so free objects are handed out in turn rather than
	/// always from the front.
	/// </summary>
	private int m_pool_pos;

	private void Awake()
	{
		m_pool = new List<GameObject>();
		for (int i = 0; i < m_pool_amount; ++i)
		{
			spawnObject();
		}
	}

	public GameObject getObject()
	{
		// The search wraps around the list. For example, with 20 objects and m_pool_pos at 18, it
		// checks 18, 19, 0, 1 and so on.
		for (int i = 0; i < m_pool.Count; ++i)
		{
			if (!m_pool[(m_pool_pos + i) % m_pool.Count].activeInHierarchy)
			{
				// The returned object stays inactive until the caller activates it, so if the
				// caller never does, the next call returns the same object again.
				m_pool_pos = (m_pool_pos + i) % m_pool.Count;
				return m_pool[m_pool_pos];
			}
		}

		if (m_grows)
		{
			// The new instance goes on the end of the list and m_pool_pos does not change.
			return spawnObject();
		}

		// A pool that cannot grow returns null when every object is in use.
		return null;
	}

	private GameObject spawnObject()
	{
		GameObject new_object = (GameObject)Instantiate(m_object);
		// Created inactive so that it counts as free.
		new_object.SetActive(false);
		m_pool.Add(new_object);
		if (m_object_parent != null)
		{
			// When a parent is set, the prefab must have a PoolableObject component.
			new_object.GetComponent<PoolableObject>().setSpawnParent(m_object_parent.transform);
		}
		return new_object;
	}
}
