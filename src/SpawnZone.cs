/*
 * Builds the opening run of a map and its plain stretches: odd spawns are spikes with fireballs
 * off, and even spawns are standard platforms that may carry a scarab. Spawns 0–3 use fixed widths
 * and platform 0 is marked used; from spawn 4 on, widths are random in 2–4. From spawn 6 on, each
 * platform's height steps up or down at random within fixed bounds through calculateVariedYOffset.
 */
using UnityEngine;
using NordeVex.Encryption;

public class SpawnZone : Zone
{
    /// <summary>
    /// Platform heights stay between -1.3 and 1.2, and each varied step moves between 0.2 and 0.4.
    /// </summary>
    private const float MAX_PLATFORM_Y = 1.2f;
    private const float MIN_PLATFORM_Y = -1.3f;
    private const float MIN_PLATFORM_Y_CHANGE = 0.2f;
    private const float MAX_PLATFORM_Y_CHANGE = 0.4f;

    public SpawnZone(GameManager manager) : base(manager)
    {
      
    }
      
    public override GameObject spawnMapElement(int spawn_count, ref float y_offset, ref ProtectedInt scarab_countdown)
    {
        GameObject map_element;

        // Mathf.Abs makes negative odd counts count as odd too; unlike the other zones there is no
        // positive-count check, so odd counts of any sign become spikes.
        if (Mathf.Abs(spawn_count) % 2 == 1)
        {
            map_element = m_manager.m_spikes_pool.getObject();
            SpikeController[] spike_controller = map_element.GetComponentsInChildren<SpikeController>(true);
            foreach (var sp in spike_controller)
            {
                sp.m_spawn_fireball = false;
            }
        }
        else
        {
            // Only even counts above 4 are varied, so spawns 0, 2 and 4 keep the incoming height.
            if (spawn_count > 4)
            {
                y_offset = calculateVariedYOffset(y_offset);
            }

            map_element = m_manager.m_platform_pool.getObject();           
            attachScarab(map_element, ref scarab_countdown);
        }

        PoolableMapObjectController controller = map_element.GetComponent<PoolableMapObjectController>();
        controller.setMoving(false);

        switch (spawn_count)
        {
            case 0:
                // With the default widths 1.4 and 4.5 this is 2.95. Its platforms are marked used
                // up front, the flag the shown PlatformController subclasses check before awarding
                // points.
                controller.generate(spawn_count, y_offset, (controller.m_max_width + controller.m_min_width) / 2);
                PlatformController[] platforms = map_element.GetComponentsInChildren<PlatformController>();
                foreach (var p in platforms)
                {
                    p.m_used = true;
                }
                break;
            case 1:
                // With default widths, 5.9 / 3 ≈ 1.97-wide spikes; case 2 gives a 5.9-wide
                // platform.
                controller.generate(spawn_count, y_offset, (controller.m_max_width + controller.m_min_width) / 3);
                break;
            case 2:
                controller.generate(spawn_count, y_offset, (controller.m_max_width + controller.m_min_width));
                break;
            case 3:
                controller.generate(spawn_count, y_offset, (controller.m_max_width + controller.m_min_width) / 3);
                break;
            default:
                // The narrowed range gives a width between 2 and 4 with the defaults.
                controller.generate(spawn_count, y_offset, 2.0f, 4.0f);
                break;
        }

        return map_element;
    }

    protected override float calculateVariedYOffset(float previous_y_offset)
    {
        // Integer Random.Range(0, 2) returns 0 or 1, so the direction is -1 or +1.
        int direction = Random.Range(0, 2)*2 - 1;

        // Flips direction when there is 0.2 or less of room that way; the 2.5 span leaves room the
        // other way.
        if (direction == -1 && (previous_y_offset - MIN_PLATFORM_Y) <= MIN_PLATFORM_Y_CHANGE)
        {
            direction = 1; // this one is a bit forced but I'm trying to leave some breathing room
        }
        else if (direction == 1 && (MAX_PLATFORM_Y - previous_y_offset) <= MIN_PLATFORM_Y_CHANGE)
        {
            direction = -1;
        }

        // With a previous height of 1.0, up has 0.2 of room, so the direction becomes -1. Down has
        // 2.3 of room, which is capped to 0.4, so the result lies between 0.6 and 0.8.
        float max_change = (direction == 1 ? (MAX_PLATFORM_Y - previous_y_offset) : (previous_y_offset - MIN_PLATFORM_Y));
        max_change = (max_change >= MAX_PLATFORM_Y_CHANGE ? MAX_PLATFORM_Y_CHANGE : max_change); // cap the change allowed between platforms
        
        return Mathf.Clamp(previous_y_offset + Random.Range(MIN_PLATFORM_Y_CHANGE, max_change)*direction, MIN_PLATFORM_Y, MAX_PLATFORM_Y);
    }
}
