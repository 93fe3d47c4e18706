/*
 * Sets up a pooled roof piece. setup gives the roof a random horizontal scale and regenerates its
 * sprite, then starts a coroutine. After a short wait the coroutine measures the roof's renderers
 * and, for each of two leaves independently, shows it with a 50% chance, a random sprite and a
 * random x along the roof. addRenderers hands the roof's renderers to the caller's list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoofComponent : BouncePoolableChild
{
    [Header("Roof")]
    public BorderedSpriteClipRenderer m_roof_object;
    public float m_roof_width_min = 4.0f;
    public float m_roof_width_max = 10.0f;

    [Header("Pillars")]
    public PillarGenerator m_pillar_object;

    [Header("Leaves")]
    public GameObject m_leaf_1;
    public GameObject m_leaf_2;
    public Sprite[] m_leaf_textures;

    public override void setup()
    {
        // The x scale is drawn between 4 and 10 by default; y and z keep their current values.
        m_roof_object.transform.localScale = new Vector3(Random.Range(m_roof_width_min, m_roof_width_max), m_roof_object.transform.localScale.y, m_roof_object.transform.localScale.z);
        m_roof_object.regenerate();

        StartCoroutine(delayLeaves());      
    }

    public IEnumerator delayLeaves()
    {
        // WaitForSeconds yields for at least one frame, so the bounds below are measured a frame
        // or more after regenerate.
        yield return new WaitForSeconds(0.001f);
        // Starts as a zero-size box at this object's position and grows to enclose every roof
        // renderer, so extents.x is at least half the roof's width around that point.
        Bounds roof_object_bounds = new Bounds(this.transform.position, Vector3.zero);

        foreach (Renderer render in m_roof_object.getRenderers())
        {
            roof_object_bounds.Encapsulate(render.bounds);
        }

        // Each leaf is touched only when assigned; an assigned leaf that loses the roll is hidden,
        // so a reused piece does not keep an old leaf showing.
        if (Random.value > 0.5f && m_leaf_1 != null)
        {
            m_leaf_1.SetActive(true);
            m_leaf_1.GetComponent<SpriteRenderer>().sprite = m_leaf_textures[Random.Range(0, m_leaf_textures.Length)];

            // Keeps leaf 1 on the left half, inset by its own half-width: roof extents 3 and leaf
            // extents 0.5 give x in -2.5 to -0.5.
            m_leaf_1.transform.localPosition = new Vector3(Random.Range(-roof_object_bounds.extents.x + m_leaf_1.renderer.bounds.extents.x, -m_leaf_1.renderer.bounds.extents.x), m_leaf_1.transform.localPosition.y, m_leaf_1.transform.localPosition.z);
        }
        else if (m_leaf_1 != null)
        {
            m_leaf_1.SetActive(false);
        }

        if (Random.value > 0.5f && m_leaf_2 != null)
        {
            m_leaf_2.SetActive(true);
            m_leaf_2.GetComponent<SpriteRenderer>().sprite = m_leaf_textures[Random.Range(0, m_leaf_textures.Length)];

            // Leaf 2 mirrors this on the right: with the same numbers the range is between 2.5 and
            // 0.5.
            m_leaf_2.transform.localPosition = new Vector3(Random.Range(roof_object_bounds.extents.x - m_leaf_2.renderer.bounds.extents.x, m_leaf_2.renderer.bounds.extents.x), m_leaf_2.transform.localPosition.y, m_leaf_2.transform.localPosition.z);
        }
        else if (m_leaf_2 != null)
        {
            m_leaf_2.SetActive(false);
        }
    }

    public override void addRenderers(List<Renderer> renderer_list)
    {
        renderer_list.AddRange(m_roof_object.getRenderers());
    }
}
