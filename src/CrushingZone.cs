/*
 * Places the crushing zone's elements: odd positive spawns come from the base Zone and even spawns
 * are static standard platforms, except that every tenth spawn from 8 on is a crushing platform
 * put back to the height saved before the preceding odd spawn.
 */
using UnityEngine;
using NordeVex.Encryption;

public class CrushingZone : Zone
{
    /// <summary>
    /// Height recorded at each odd spawn and reused by crushing platforms; it holds 0 until the
    /// first odd spawn.
    /// </summary>
    private float old_y_offset;

    public CrushingZone(GameManager manager) : base(manager)
    {

    }

    public override GameObject spawnMapElement(int spawn_count, ref float y_offset, ref ProtectedInt scarab_countdown)
    {
        GameObject map_element;

        if (spawn_count > 0 && spawn_count % 2 == 1)
        {
            // Saved before the base call because that call receives y_offset by reference and may
            // change it.
            old_y_offset = y_offset;
            map_element = base.spawnMapElement(spawn_count, ref y_offset, ref scarab_countdown);
        }
        else
        {
            // On this even path, count % 5 == 3 holds for 8, 18, 28, so each crushing platform
            // follows spawn 7, 17, 27.
            if(spawn_count % 5 == 3)
            {
                // Writing the ref moves this platform and later elements back to the saved height.
                y_offset = old_y_offset;
                map_element = m_manager.m_crushing_platform_pool.getObject();
            }
            else
            {
                map_element = m_manager.m_platform_pool.getObject();
            }
            attachScarab(map_element, ref scarab_countdown);

            PoolableMapObjectController controller = map_element.GetComponent<PoolableMapObjectController>();
            controller.setMoving(false);
            controller.generate(spawn_count, y_offset);
        }
        
        return map_element;
    }
}
