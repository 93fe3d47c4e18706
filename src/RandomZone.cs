/*
 * Builds a zone from random platform kinds. Odd positive spawns at 3, 9, 15 get a moving
 * horizontal platform, and the other odd spawns come from the base Zone. Each even spawn draws
 * uniformly from six platform pools, and the pool drawn decides extra handling. Crushing platforms
 * go back to the height saved at the last odd spawn, rotating ones get no scarab, and shrinking
 * ones lower y_offset by 0.6 for what follows.
 */
using UnityEngine;
using System.Collections.Generic;
using NordeVex.Encryption;

public class RandomZone : Zone
{
    private float old_y_offset;

    /// <summary>
    /// Order matters: index 2 is the crushing pool and index 4 the rotating pool, as the checks
    /// below assume.
    /// </summary>
    private List<ObjectPool> m_platform_pools;

    public RandomZone(GameManager manager) : base(manager)
    {
        m_platform_pools = new List<ObjectPool>();
        m_platform_pools.Add(manager.m_platform_pool);
        m_platform_pools.Add(manager.m_shrinking_platform_pool);
        m_platform_pools.Add(manager.m_crushing_platform_pool);
        m_platform_pools.Add(manager.m_breaking_platform_pool);
        m_platform_pools.Add(manager.m_rotating_platform_pool);
        m_platform_pools.Add(manager.m_tiered_platform_pool);
    }

    public override GameObject spawnMapElement(int spawn_count, ref float y_offset, ref ProtectedInt scarab_countdown)
    {
        GameObject map_element;

        if (spawn_count > 0 && spawn_count % 2 == 1)
        {
            old_y_offset = y_offset;

            // This branch does not call attachScarab, so horizontal platforms here never carry a
            // scarab.
            if (spawn_count % 3 == 0)
            {
                map_element = m_manager.m_horizontal_platform_pool.getObject();
                PoolableMapObjectController horizontal_controller = map_element.GetComponent<PoolableMapObjectController>();
                horizontal_controller.setMoving(true);
                horizontal_controller.generate(spawn_count, y_offset);
            }
            else
            {
                map_element = base.spawnMapElement(spawn_count, ref y_offset, ref scarab_countdown);
            }
        }
        else
        {
            // Integer Random.Range excludes the upper bound, so the index is 0–5, each equally
            // likely.
            int picked_platform = Random.Range(0, m_platform_pools.Count);
            map_element = m_platform_pools[picked_platform].getObject();
            if (picked_platform != 4) // if this isn't the rotating platform
            {
                attachScarab(map_element, ref scarab_countdown);
            }

            // Restores the height saved at the last odd spawn, which is 0 before any odd spawn has
            // run.
            if (picked_platform == 2)
            {
                y_offset = old_y_offset;
            }

            PoolableMapObjectController controller = map_element.GetComponent<PoolableMapObjectController>();
            controller.setMoving(false);
            controller.generate(spawn_count, y_offset);

            // Detected by component rather than index. The drop happens after generate, so this
            // platform keeps its own height and later elements start 0.6 lower.
            if(map_element.GetComponentInChildren<ShrinkingPlatformController>() != null)
            {
                y_offset = y_offset - 0.6f;
            }
        }

        return map_element;
    }
}
