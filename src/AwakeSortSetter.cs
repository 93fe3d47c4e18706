/// <summary>
/// Awake the sort setter. Sets the sorting order of the particle system renderer to sort_value.
/// </summary>
using UnityEngine;

public class AwakeSortSetter : MonoBehaviour {
	public int m_sort_value;
	
	void Awake () {
		// Runs once when the object wakes, so changing m_sort_value afterwards does not update the
		// particle renderer's sorting order.
		particleSystem.renderer.sortingOrder = m_sort_value;
	}
}
