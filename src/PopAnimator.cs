/*
 * Each pop call restarts an animation that grows the object from its normal scale to the pop scale
 * and back over m_pop_time seconds.
 */
using UnityEngine;

public class PopAnimator : MonoBehaviour
{
    public float m_pop_time = 0.5f;
    public Vector3 m_normal_scale = Vector3.one;
    public Vector3 m_pop_scale = Vector3.one;

    private bool m_animating = false;
    private float m_time = 0.0f;

    public void pop()
    {
        m_animating = true;
        m_time = 0.0f;
    }

    void Update()
    {
        if (m_animating)
        {
            m_time += Time.deltaTime;
            // Past the duration it stops without a final assignment, so the last interpolated
            // scale, near normal, remains.
            if(m_time > m_pop_time)
            {
                m_animating = false;
                return;
            }

            if(m_time < m_pop_time / 2.0f)
            {
                transform.localScale = Vector3.Lerp(m_normal_scale, m_pop_scale, m_time / (m_pop_time * 0.5f));
            }
            else
            {
                transform.localScale = Vector3.Lerp(m_pop_scale, m_normal_scale, (m_time - m_pop_time * 0.5f) / (m_pop_time * 0.5f));
            }
        }
    }
}
