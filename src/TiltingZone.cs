/*
 * Builds the tilting zone: odd positive spawns come from the base Zone, and even spawns get a
 * static platform that is a rotating one about 40% of the time and otherwise a standard one that
 * may carry a scarab.
 */
using UnityEngine;
using NordeVex.Encryption;

public class TiltingZone : Zone
{
    public TiltingZone(GameManager manager) : base(manager)
    {
    }

    public override GameObject spawnMapElement(int spawn_count, ref float y_offset, ref ProtectedInt scarab_countdown)
    {
        GameObject map_element;

        if (spawn_count > 0 && spawn_count % 2 == 1)
        {
            map_element = base.spawnMapElement(spawn_count, ref y_offset, ref scarab_countdown);
        }
        else
        {
            // Random.value above 0.6 gives about 40% rotating platforms, and these get no scarab.
            if (Random.value > 0.6f)
            {
                map_element = m_manager.m_rotating_platform_pool.getObject();
            }
            else
            {
                map_element = m_manager.m_platform_pool.getObject();
                attachScarab(map_element, ref scarab_countdown);
            }

            PoolableMapObjectController controller = map_element.GetComponent<PoolableMapObjectController>();
            controller.setMoving(false);
            controller.generate(spawn_count, y_offset);
        }

        return map_element;
    }
}
