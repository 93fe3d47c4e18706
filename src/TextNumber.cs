/*
 * Draws a number as a row of pooled child sprites. The row holds the prefix glyph indices, the
 * value's digits, the suffix glyphs and, optionally, the multiplier's digits, each an index into
 * m_text_sprites. Setting the value or the multiplier rebuilds the row: children are reused,
 * spawned or detached, rescaled and centred. Every frame all child sprites get the current colour,
 * which swings between the base and flash colours while flashing.
 */
using UnityEngine;

public class TextNumber : MonoBehaviour
{
    public int m_value;
    public int m_multiplier;
    public bool m_draw_multiplier = true;
    public bool m_draw_on_start;
    public Color m_color = Color.white;
    public Color m_flash_color = Color.yellow;
    public float m_flash_time = 0.75f;
    public float spacing = 0.01f;
    public ObjectPool m_pool;
    public Sprite[] m_text_sprites;
    public bool m_is_flashing = false;
    public int[] m_prefix;
    public int[] m_suffix;
    public Vector3 m_prefix_scale = Vector3.one;
    public Vector3 m_digit_scale = Vector3.one;
    public Vector3 m_suffix_scale = Vector3.one;

    private Color m_current_color = Color.white;
    private float m_time = 0;
    private float m_dir = 1.0f;

    void Start()
    {
        m_current_color = m_color;
        if (m_draw_on_start)
        {
            updateRenderers();
        }
    }

    void Update()
    {
        if (m_is_flashing)
        {
            // The time ping-pongs between 0 and m_flash_time. With 0.75 s the colour reaches the
            // flash colour at 0.75 s and is back at the base colour 0.75 s later.
            m_time += Time.deltaTime * m_dir;
            //wait for rise and fall
            if (m_time > m_flash_time)
            {
                m_dir = -1;
            }
            else if (m_time < 0)
            {
                m_dir = 1;
            }
            m_current_color = Color.Lerp(m_color, m_flash_color, m_time / m_flash_time);
        }

        // Recolours every nested SpriteRenderer each frame, even when not flashing, so a setColor
        // call shows on the next frame.
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in renderers)
        {
            sr.color = m_current_color;
        }
    }

    /// <summary>
    /// Leaves m_value untouched; only the drawn children go, so the next setValue or setMultiplier
    /// redraws from an empty row.
    /// </summary>
    public void resetValue()
    {
        releaseChildren();
        m_is_flashing = false;
        m_current_color = m_color;
        m_time = 0.0f;
    }

    public void setValue(int amount)
    {
        m_value = amount;
        updateRenderers();
    }

    public void setMultiplier(int amount)
    {
        m_multiplier = amount;
        updateRenderers();
    }

    public void setColor(Color color)
    {
        m_color = color;
        if (!m_is_flashing)
        {
            m_current_color = color;
        }
    }

    private void updateRenderers()
    {
        //get the digit values to display
        int[] digitValues = getDigitValues();
        //instantiate new objects if we need to
        if (transform.childCount < digitValues.Length)
        {
            // Existing children are reused and get new sprites below; only the missing tail is
            // spawned, in digitValues order.
            for (int i = transform.childCount; i < digitValues.Length; i++)
            {
                spawnNewText(digitValues[i]);
            }
        }

        //destroy excess gameobjects if we need to
        if (transform.childCount > digitValues.Length)
        {
            Transform child = null;
            // Walks backwards so detaching does not shift indices still to visit; these children
            // are deactivated but not moved under the pool's parent.
            for (int i = transform.childCount - 1; i >= digitValues.Length; i--)
            {
                child = transform.GetChild(i);
                child.parent = null;
                child.gameObject.SetActive(false);
            }
        }

        //update the values of all children renderers
        for (int i = 0; i < digitValues.Length; i++)
        {
            //get the sprite renderer of this child and update its sprite
            transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = m_text_sprites[digitValues[i]];

            //adjust text renderer scales for prefix, digits, or suffix
            Vector3 scaleToUse = m_digit_scale;
            // Suffix slots are located from the value's string length. With prefix length 1 and
            // value 250, index 0 is the prefix, indices 1 to 3 are digits, index 4 is the suffix,
            // and the multiplier digits take the digit scale.
            if(i < m_prefix.Length)
            {
                scaleToUse = m_prefix_scale;
            }
            else if(i >= m_prefix.Length + m_value.ToString().Length &&
                    i < m_prefix.Length + m_value.ToString().Length + m_suffix.Length)
            {
                scaleToUse = m_suffix_scale;
            }
            transform.GetChild(i).localScale = scaleToUse;
        }
        reposition();
    }

    private void spawnNewText(int value)
    {
        //get a new object from the pool
        GameObject go = m_pool.getObject();

        //parent it to this object, and move it to this position
        go.transform.position = transform.position;
        go.transform.localScale = m_digit_scale;
        go.transform.parent = transform;
        go.SetActive(true);
        go.layer = gameObject.layer;
        // Appending last keeps child order aligned with the digitValues indices used in
        // updateRenderers.
        go.transform.SetAsLastSibling();

        //update it with the color and sprite we'll need
        go.GetComponent<SpriteRenderer>().color = m_current_color;
        go.GetComponent<SpriteRenderer>().sprite = m_text_sprites[value];
    }

    private void reposition()
    {
        int childCount = transform.childCount;
        if (childCount == 0)
        {
            return;
        }

        float currentPos = 0;

        // Total width is the sprite widths plus one spacing per gap; starting at minus half of it
        // centres the row.
        for (int i = 0; i < childCount; i++)
        {
            currentPos += transform.GetChild(i).GetComponent<SpriteRenderer>().bounds.size.x + spacing;
        }
        currentPos -= spacing;
        currentPos /= -2.0f;

        Transform child = null;
        float width = 0.0f;
        for (int i = 0; i < childCount; i++)
        {
            child = transform.GetChild(i);
            width = child.GetComponent<SpriteRenderer>().bounds.size.x;
            // Each child steps forward to its own centre. Example: widths 1 and 1, spacing 0.1:
            // total 2.1, start -1.05, centres at -0.55 and 0.55.
            currentPos += (width + (i == 0 ? 0 : spacing)) / 2.0f;
            child.localPosition = new Vector3(currentPos, 0, 0);
            currentPos += (width + spacing) / 2.0f;
        }
    }

    private int[] getDigitValues()
    {
        //convert value to a list of digits
        string valueString = m_value.ToString();
        string multiplierString = m_multiplier.ToString();

        int prefixLength = m_prefix != null ? m_prefix.Length : 0;
        int suffixLength = m_suffix != null ? m_suffix.Length : 0;

        // Example: prefix {10}, value 250, no suffix, multiplier 3 drawn gives {10, 2, 5, 0, 3}.
        int[] results = new int[prefixLength + valueString.Length + suffixLength + (m_draw_multiplier ? multiplierString.Length: 0)];

        int index = 0;
        for(int i = 0; i < prefixLength; i++)
        {
            results[index++] = m_prefix[i];
        }
        for (int i = 0; i < valueString.Length; i++)
        {
            // Each character parses as one digit, so a negative value, whose string starts with
            // '-', makes int.Parse throw.
            results[index++] = int.Parse(valueString[i].ToString());
        }
        for (int i = 0; i < suffixLength; i++)
        {
            results[index++] = m_suffix[i];
        }
        if (m_draw_multiplier )
        {
            for (int i = 0; i < multiplierString.Length; i++)
            {
                results[index++] = int.Parse(multiplierString[i].ToString());
            }
        }
        return results;
    }

    private void releaseChildren()
    {
        //release any existing child gameObjects
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject != null)
            {
                child.gameObject.SetActive(false);
                //return it to its pool if it had one
                if (m_pool != null)
                {
                    // Without a pool the deactivated children stay attached and still count in
                    // childCount.
                    child.SetParent(m_pool.m_object_parent);
                }
            }
        }
    }

    void OnDestroy()
    {
        releaseChildren();
    }
}
