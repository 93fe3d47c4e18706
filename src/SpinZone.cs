/*
 * Builds the spin zone: odd positive spawns take the base Zone element with fireballs off on all
 * its spikes, and even spawns get a static rotating platform without a scarab.
 */
using UnityEngine;
using NordeVex.Encryption;

public class SpinZone : Zone
{
    public SpinZone(GameManager manager) : base(manager)
    {
    }

    public override GameObject spawnMapElement(int spawn_count, ref float y_offset, ref ProtectedInt scarab_countdown)
    {
        GameObject map_element;

        if (spawn_count > 0 && spawn_count % 2 == 1)
        {
            map_element = base.spawnMapElement(spawn_count, ref y_offset, ref scarab_countdown);

            SpikeController[] spike_controller = map_element.GetComponentsInChildren<SpikeController>(true);
            foreach (var sp in spike_controller)
            {
                // Passing true above includes inactive children, so every spike is silenced.
                sp.m_spawn_fireball = false;
            }
        }
        else
        {
            // attachScarab is not called for rotating platforms.
            map_element = m_manager.m_rotating_platform_pool.getObject();
            PoolableMapObjectController controller = map_element.GetComponent<PoolableMapObjectController>();
            controller.setMoving(false);
            controller.generate(spawn_count, y_offset);
        }

        return map_element;
    }
}
