/*
 * Builds the level by zone: each Zone spawns pooled spike segments at a random height kept inside
 * a fixed band, sizes their gaps from a ballistic jump model, and places food and gems on
 * alternating spawn counts. ZoneWeights holds per-difficulty weights and lazily creates one Zone
 * instance by reflection, passing the GameManager to its constructor. Subclasses can override the
 * spawn methods and reuse the height, scarab and jump-limit helpers.
 */
using UnityEngine;

[System.Serializable]
public class ZoneWeights {

    public string name = "test";
    [Range(0, 1000)]
    public float easy_weight;
    [Range(0, 1000)]
    public float medium_weight;
    [Range(0, 1000)]
    public float hard_weight;

    private System.Type m_zone_type;
    private Zone m_zone_instance = null;

    /// <summary>
    /// Has no zone type, so getZone always returns null for it.
    /// </summary>
    public ZoneWeights() {
        m_zone_type = null;
        name = "total_weight";
    }

    /// <summary>
    /// Rejects types that do not derive from Zone; getZone also needs the type to have a
    /// constructor taking a GameManager.
    /// </summary>
    public ZoneWeights(System.Type zone_type) {
        if (!zone_type.IsSubclassOf(typeof(Zone)))
            throw new System.Exception("Class must be a subclass of Zone");

        m_zone_type = zone_type;
        name = m_zone_type.Name;
    }

    /// <summary>
    /// Creates the zone once and returns that instance on later calls, whatever manager is passed.
    /// </summary>
    public Zone getZone(GameManager manager) {
        if (m_zone_instance == null && m_zone_type != null)
            m_zone_instance = (Zone) System.Activator.CreateInstance(m_zone_type, new System.Object[] { manager });

        return m_zone_instance;
    }

}

public abstract class Zone {

    private const float MAX_PLATFORM_Y = 1.6f;
    private const float MIN_PLATFORM_Y = -1.3f;
    private const float MIN_PLATFORM_Y_CHANGE = 0.45f;
    private const float MAX_PLATFORM_Y_CLIMB = 1.2f;

    protected GameManager m_manager;
    private float m_previous_y_offset;

    /// <summary>
    /// Read with the cumulative weights below: up with 70%, down with 26.5%, and with 3.5% a huge
    /// downward step that the clamp turns into a drop to the lowest height.
    /// </summary>
    private float[] DIRECTIONS = { 1, -1, -1000 };
    private float[] DIRECTIONAL_WEIGHTS = { 0.7f, 0.965f, 1 };

    public Zone(GameManager manager) {
        m_manager = manager;
    }

    /// <summary>
    /// Takes a spike segment with fireballs turned off, moves y_offset to a new height through the
    /// ref, and generates the segment with width limits for that height change.
    /// </summary>
    public virtual GameObject spawnMapElement(int spawn_count, ref float y_offset, ref NordeVex.Encryption.ProtectedInt scarab_countdown) {
        GameObject spawned = m_manager.m_spikes_pool.getObject();

        SpikeController[] spikes = spawned.GetComponentsInChildren<SpikeController>(true);
        foreach (SpikeController spike in spikes)
            spike.m_spawn_fireball = false;

        float new_y_offset = calculateVariedYOffset(y_offset);

        Vector2 width_limits = getJumpLimitations(new_y_offset - y_offset);
        y_offset = new_y_offset;

        PoolableMapObjectController controller = spawned.GetComponent<PoolableMapObjectController>();
        controller.generate(spawn_count, y_offset, width_limits.x, width_limits.y);

        return spawned;
    }

    public virtual GameObject spawnFoodElement(int spawn_count, float y_offset) {
        GameObject spawned = null;

        // Food appears on even spawn counts, 1.5 above the platform height.
        if (spawn_count % 2 == 0) {
            spawned = m_manager.m_food_pool.getObject();
            spawned.transform.position = new Vector3(0, y_offset + 1.5f, 0);
            spawned.SetActive(true);
        }

        return spawned;
    }

    public virtual GameObject spawnGemElement(float spawn_count, float y_offset) {
        GameObject spawned = null;

        // Gems appear on odd counts, above the higher of this platform and the previous one. The
        // previous height is updated on every call, so calls must come in spawn order.
        if (spawn_count % 2 == 1) {
            spawned = m_manager.getGemObject();
            if (spawned != null) {
                spawned.transform.position = new Vector3(0f, Mathf.Max(m_previous_y_offset, y_offset) + 1.5f, 0f);
                spawned.SetActive(true);
            }
        }
        m_previous_y_offset = y_offset;

        return spawned;
    }

    protected virtual float calculateVariedYOffset(float previous_y_offset) {
        float direction = 0;
        float r = Random.value;
        for (int i = 0; i < 3; i++)
            if (DIRECTIONAL_WEIGHTS[i] >= r) { direction = DIRECTIONS[i]; break; }

        // A direction with no more than the minimum step of room is flipped, so every change is at
        // least 0.45. For example, from 1.3 an upward pick has 0.3 of room and becomes downward.
        if (direction < 0 && previous_y_offset - MIN_PLATFORM_Y <= MIN_PLATFORM_Y_CHANGE) direction = 1;
        else if (direction > 0 && MAX_PLATFORM_Y - previous_y_offset <= MIN_PLATFORM_Y_CHANGE) direction = -1;

        // Climbs are capped at 1.2 per step; falls may use all the room down to the lowest height.
        float max_change = direction > 0 ? (MAX_PLATFORM_Y - previous_y_offset >= MAX_PLATFORM_Y_CLIMB ? MAX_PLATFORM_Y_CLIMB : (MAX_PLATFORM_Y - previous_y_offset)) : (previous_y_offset - MIN_PLATFORM_Y);

        return Mathf.Clamp(previous_y_offset + Random.Range(MIN_PLATFORM_Y_CHANGE, max_change) * direction, MIN_PLATFORM_Y, MAX_PLATFORM_Y);
    }

    protected void attachScarab(GameObject spawned, ref NordeVex.Encryption.ProtectedInt scarab_countdown) {
        // Once the countdown reaches zero, attaches one scarab to the first platform in the
        // segment and adds m_scarab_gap back. A segment with no platforms leaves the countdown
        // unchanged.
        if (scarab_countdown <= 0) {
            PlatformController[] platforms = spawned.GetComponentsInChildren<PlatformController>(true);
            foreach (PlatformController platform in platforms) {
                ForegroundScarab scarab = m_manager.m_scarab_pool.getObject().GetComponent<ForegroundScarab>();
                scarab.attachToPlatform(platform);

                scarab_countdown += m_manager.m_scarab_gap;

                break;
            }
        }
    }

    /// <summary>
    /// Uses horizontal speed 2.5 and launch speed 5.1. max_width is the distance covered when the
    /// body comes down to the height difference, and min_width subtracts the flat-ground flight
    /// distance and adds 0.55. For a change of 0, max is about 2.6 and min is 0.55.
    /// </summary>
    protected Vector2 getJumpLimitations(float y_offset_difference) {
        float horizontal_velocity = 2.5f;
        float initial_velocity_y = 5.1f;
        float gravity = -9.8f;
        float horizontal_error = 0.55f;

        float max_width = horizontal_velocity * (-initial_velocity_y - Mathf.Sqrt(initial_velocity_y * initial_velocity_y - 2 * gravity * -y_offset_difference)) / gravity;
        float min_width = max_width - (-2 * initial_velocity_y) / gravity * horizontal_velocity + horizontal_error;

        return new Vector2(min_width, max_width);
    }

}
