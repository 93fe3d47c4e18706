/*
 * Lays out the horizontal zone: odd positive spawns at 3, 9, 15 get a moving horizontal platform
 * that may carry a scarab, the other odd spawns come from the base Zone, and even spawns get a
 * static standard platform.
 */
using UnityEngine;
using NordeVex.Encryption;

public class HorizontalZone : Zone
{
    public HorizontalZone(GameManager manager) : base(manager)
    {

    }

    public override GameObject spawnMapElement(int spawn_count, ref float y_offset, ref ProtectedInt scarab_countdown)
    {
        GameObject map_element;

        if (spawn_count > 0 && spawn_count % 2 == 1)
        {
            // Odd counts divisible by 3 are 3, 9, 15, so every third odd slot becomes a horizontal
            // platform.
            if(spawn_count % 3 == 0)
            {
                map_element = m_manager.m_horizontal_platform_pool.getObject();
                attachScarab(map_element, ref scarab_countdown);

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
            // Even counts, zero included, always get a static standard platform here.
            map_element = m_manager.m_platform_pool.getObject();
            attachScarab(map_element, ref scarab_countdown);

            PoolableMapObjectController controller = map_element.GetComponent<PoolableMapObjectController>();
            controller.setMoving(false);
            controller.generate(spawn_count, y_offset);
        }
        return map_element;
    }
}
