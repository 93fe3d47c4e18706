/*
 * Builds the fireball zone: odd positive spawns take the base Zone element and turn its spikes'
 * fireballs on or off by position, and even spawns get a static standard platform that may carry a
 * scarab.
 */
using UnityEngine;
using NordeVex.Encryption;

public class FireballZone : Zone
{
    public FireballZone(GameManager manager) : base(manager)
    {

    }

    public override GameObject spawnMapElement(int spawn_count, ref float y_offset, ref ProtectedInt scarab_countdown)
    {
        if (spawn_count > 0 && spawn_count % 2 == 1)
        {
            GameObject spike = base.spawnMapElement(spawn_count, ref y_offset, ref scarab_countdown);

            // Passing true includes inactive children, so every spike under the element gets the
            // flag.
            SpikeController[] fireball_spikes = spike.GetComponentsInChildren<SpikeController>(true);
            foreach (SpikeController spike_controller in fireball_spikes)
            {
                // Among odd counts, % 4 == 1 holds for 1, 5, 9 but not 3, 7, 11, so spike rows
                // alternate between launching fireballs and staying quiet.
                spike_controller.m_spawn_fireball = (spawn_count % 4 == 1);
            }

            return spike;
        }
        else
        {
            GameObject map_element = m_manager.m_platform_pool.getObject();
            attachScarab(map_element, ref scarab_countdown);

            PoolableMapObjectController controller = map_element.GetComponent<PoolableMapObjectController>();
            controller.setMoving(false);
            controller.generate(spawn_count, y_offset);

            return map_element;
        }
    }
}
