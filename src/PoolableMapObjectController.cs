/*
 * Sizes and places a pooled map element. The generate overloads take a fixed width, a random width
 * in this component's range, or a random width in a range the caller narrows, and all end in the
 * explicit-width overload. That overload activates the object and passes the width and height on
 * to each child platform and spike. setMoving forwards a moving flag to every child platform,
 * inactive ones included.
 */
using UnityEngine;

public class PoolableMapObjectController : BouncePoolableObject
{
    public float m_min_width = 1.4f;
    public float m_max_width = 4.5f;

    protected int m_spawn_number;

    public virtual void generate(int spawn_count, float spawn_y_offset, float width)
    {
        m_spawn_number = spawn_count;

        // Activated before the child searches, because GetComponentsInChildren without
        // includeInactive skips inactive objects.
        gameObject.SetActive(true);

        PlatformController[] platforms = this.GetComponentsInChildren<PlatformController>();
        foreach (var platform in platforms)
        {
            platform.setWidth(width);
            platform.setYPosition(spawn_y_offset);
        }

        SpikeController[] spikes = this.GetComponentsInChildren<SpikeController>();
        foreach (var spike in spikes)
        {
            spike.setWidth(width);
            // Spikes get a platform height 2 above the spawn offset; an offset of -0.5 gives 1.5.
            spike.setPlatformHeight(spawn_y_offset + 2);
        }
    }

    public virtual void generate(int spawn_count, float spawn_y_offset)
    {
        float width = Random.Range(m_min_width, m_max_width);
        generate(spawn_count, spawn_y_offset, width);
    }

    public virtual void generate(int spawn_count, float spawn_y_offset, float forced_min_width, float forced_max_width)
    {
        // Intersects the caller's range with the component's range: with the defaults 1.4–4.5 and
        // a forced 2–4, the width is drawn from 2 to 4.
        float width = Random.Range(Mathf.Max(forced_min_width, m_min_width), Mathf.Min(forced_max_width, m_max_width));
        generate(spawn_count, spawn_y_offset, width);
    }

    public virtual void setMoving(bool moving)
    {
        PlatformController[] platforms = this.GetComponentsInChildren<PlatformController>(true);
        foreach (var p in platforms)
        {
            p.setMoving(moving);
        }
    }
}
