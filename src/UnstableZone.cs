/*
 * Fills the unstable zone: odd positive spawns come from the base Zone, with each spike's fireball
 * switched on at a 30% chance. Even spawns are static platforms. Multiples of 14 get a crushing
 * platform at the height saved before the last odd spawn. Otherwise two thirds are breaking and
 * one third shrinking, and a shrinking one lowers y_offset by 0.6 for later elements.
 */
using UnityEngine;
using NordeVex.Encryption;

public class UnstableZone : Zone
{
    /// <summary>
    /// Saved at each odd spawn before the base call; it is 0 until then, so a fresh zone puts spawn
    /// 0, which is divisible by 7, at height 0.
    /// </summary>
    private float old_y_offset;
    public bool m_reduce_next_platform;

    public UnstableZone(GameManager manager) : base(manager)
    {

    }

    public override GameObject spawnMapElement(int spawn_count, ref float y_offset, ref ProtectedInt scarab_countdown)
    {
        m_reduce_next_platform = false;

        GameObject map_element;

        if (spawn_count > 0 && spawn_count % 2 == 1)
        {
            old_y_offset = y_offset;

            map_element = base.spawnMapElement(spawn_count, ref y_offset, ref scarab_countdown);

            SpikeController[] spikes = map_element.GetComponentsInChildren<SpikeController>(true);
            foreach (SpikeController spike_controller in spikes)
            {
                // Each spike rolls on its own, so a single element can mix launching and quiet
                // spikes.
                spike_controller.m_spawn_fireball = Random.value <= 0.3f;
            }
        }
        else
        {
            // On this even path, count % 7 == 0 holds for 0, 14, 28; crushing platforms get no
            // scarab.
            if(spawn_count % 7 == 0)
            {
                y_offset = old_y_offset;
                map_element = m_manager.m_crushing_platform_pool.getObject();
            }
            else if(Random.Range(0,3) != 0)
            {
                // breaking is double the chance of shrinking
                map_element = m_manager.m_breaking_platform_pool.getObject();   

                attachScarab(map_element, ref scarab_countdown);
            }
            else
            {
                map_element = m_manager.m_shrinking_platform_pool.getObject();  

                attachScarab(map_element, ref scarab_countdown);
                m_reduce_next_platform = true;
            }

            PoolableMapObjectController controller = map_element.GetComponent<PoolableMapObjectController>();
            controller.setMoving(false);
            controller.generate(spawn_count, y_offset);

            // Lowered after generate, so the shrinking platform keeps its height and later
            // elements start 0.6 lower.
            if (m_reduce_next_platform)
            {
                y_offset = y_offset-0.6f;
            }
        }

        return map_element;
    }
}
