/*
 * Builds a pillar of sprite children on Start. A cap is hung just below this object, and randomly
 * chosen center segments are stacked downward beneath it. Once the base would reach viewport
 * height 0.25 or lower, the base is placed under the last segment.
 */
using UnityEngine;

public class PillarGenerator : MonoBehaviour
{
    public Sprite m_base_sprite;
    public Sprite m_cap_sprite;
    public Sprite[] m_center_sprites;
    public int draw_order = 0;
    // Use this for initialization
    void Start()
    {
        GameObject base_child = createChild("Pillar Base", m_base_sprite);
        GameObject cap_child = createChild("Pillar Cap", m_cap_sprite);

        //1 Length bottom sprite if possible
        float bottom_length = base_child.renderer.bounds.size.y;
        
        //start at parent, move down cap dimensions + parent offset
        float start = transform.position.y - cap_child.renderer.bounds.size.y - 0.25f;

        //move down the cap 0.25f segements as it will always be the same.
        cap_child.transform.localPosition = new Vector3(0, -0.25f, 0);

        //insert random
        while (Camera.main.WorldToViewportPoint(new Vector3(transform.position.x, start - bottom_length, transform.position.z)).y > 0.25)
        {
            // Each segment picks a fresh random center sprite, and the index also appears in the
            // child's name.
            int rand = Random.Range(0, m_center_sprites.Length);
            Sprite sprite = m_center_sprites[rand];
            GameObject child = createChild("Pillar Component " + rand, sprite);
            child.transform.position = new Vector3(transform.position.x, start, transform.position.z);
            // Each segment moves the next placement down by its own height, e.g. heights 0.5 and
            // 0.75 lower start by 1.25.
            start = start - child.renderer.bounds.size.y;
        }

        // If the first check already fails, no center segments are made and the base sits directly
        // under the cap.
        base_child.transform.position = new Vector3(transform.position.x, start, transform.position.z);
    }

    GameObject createChild(string name, Sprite sprite)
    {
        // Every piece is parented here with the same sortingOrder, so all pieces draw on one
        // layer.
        GameObject obj = new GameObject(name);
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;
        obj.AddComponent<SpriteRenderer>();
        obj.GetComponent<SpriteRenderer>().sortingOrder = draw_order;
        obj.GetComponent<SpriteRenderer>().sprite = sprite;
        return obj;
    }
}
