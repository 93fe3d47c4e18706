/*
 * Shows a full-screen promo image with a close button over a background, and pauses the game while
 * it is up. Awake hides all three images. The showPromo coroutine downloads the ad and an optional
 * exit icon, sizes the sprites and colliders, reveals them, and records the promo time in
 * PlayerPrefs. Update raycasts the first touch each frame: touching the ad opens the store URL,
 * and touching the close button dismisses the promo. Every way out goes through disable, which
 * deactivates the object, restores time and audio, and raises promo_finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class CrossAppPromo : MonoBehaviour
{
    public delegate void OnPromoFinished();
    /// <summary>
    /// Raised by disable on every dismissal, whether the promo was shown, failed to load or was
    /// refused, so listeners can resume after it.
    /// </summary>
    public static event OnPromoFinished promo_finished;

    public Transform m_close_button;
    public Transform m_background;

    public Camera m_camera;

    Image m_image;
    Image m_close;
    Image m_bg;
    string m_store_url;
    /// <summary>
    /// PlayerPrefs key for the time value of the last promo shown, stored as a string because the
    /// value is a long.
    /// </summary>
    const string LAST_VIEW_KEY = "LastPromoView";

    /// <summary>
    /// Parses the stored string and gives 0 when the key was never set; DockyardAdSettings sends
    /// this value to the server as last_promo.
    /// </summary>
    public static long LastPromo
    {
        get
        {
            return long.Parse(PlayerPrefs.GetString(LAST_VIEW_KEY, "0"));
        }
    }

    void Awake()
    {
        m_image = GetComponent<Image>();
        m_close = m_close_button.GetComponent<Image>();
        m_bg = m_background.GetComponent<Image>();
        // All three images start hidden so nothing appears until a download succeeds.
        m_image.enabled = false;
        m_close.enabled = false;
        m_bg.enabled = false;
    }

    void Update()
    {
        // Only the first touch is tested. The ray has zero direction, so it reports the 2D
        // collider under the touch point.
        RaycastHit2D? hit = null;
        if (Input.touchCount > 0)
            hit = Physics2D.Raycast(Input.touches[0].position, Vector2.zero);

        if (hit != null && hit.HasValue)
        {
            if(hit.Value.transform == transform)
            {
                showStoreListing();
                return;
            }
        }

        if(hit != null && hit.HasValue)
        {
            if (hit.Value.transform == m_close_button)
            {
                disable();
            }

        }
    }

    /// <summary>
    /// Seconds since the Unix epoch, rounded to the nearest whole second by Convert.ToInt64, so
    /// 90.4 seconds gives 90. DateTime subtraction ignores Kind, so a local date is read as if it
    /// were UTC.
    /// </summary>
    public long ToUnixTime(DateTime date)
    {
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return Convert.ToInt64((date - epoch).TotalSeconds);
    }

    /// <summary>
    /// Stores the store URL for showStoreListing before the download starts; time is only written
    /// once the ad is actually shown.
    /// </summary>
    public void showPromo(string image_url, string exit_icon_url, string store_url, long time)
    {
        m_store_url = store_url;
        StartCoroutine(showPromo(image_url, exit_icon_url, time));
    }

    IEnumerator showPromo(string image_url, string exit_icon_url, long time)
    {
        // The downloads run one after the other: the exit icon request starts only after the ad
        // image has finished.
        WWW ad_image = new WWW(image_url);
        yield return ad_image;

        WWW exit_icon = null;
        // A null icon URL, or a failed icon download, leaves the close image with the sprite it
        // already had.
        if(exit_icon_url != null)
        {
            exit_icon = new WWW(exit_icon_url);
            yield return exit_icon;
        }

        if (String.IsNullOrEmpty(ad_image.error))
        {
            Texture2D ad = ad_image.texture;

            // If the texture, the Image or this object's box collider is missing, the promo is
            // dismissed at once without being shown.
            BoxCollider2D coll = collider2D as BoxCollider2D;
            if(ad == null || m_image == null || coll == null)
            {
                disable();
                yield break;
            }
            m_image.sprite = UnityEngine.Sprite.Create(ad, new Rect(0, 0, ad.width, ad.height), Vector2.one / 2);
            // The image and its hit area take the texture's pixel size, so a 640x960 texture gives
            // a 640x960 touch area.
            m_image.rectTransform.sizeDelta = new Vector2(ad.width, ad.height);
            coll.size = m_image.rectTransform.sizeDelta;

            if (exit_icon != null && String.IsNullOrEmpty(exit_icon.error))
            {
                Texture2D exit = exit_icon.texture;

                if(exit != null)
                {
                    m_close.sprite = UnityEngine.Sprite.Create(exit, new Rect(0, 0, exit.width, exit.height), Vector2.one / 2);
                    // The sprite and rect take the icon's pixel size. The collider after this
                    // block is set to twice that size, so a 64x64 icon gets a 128x128 hit area.
                    m_close.rectTransform.sizeDelta = new Vector2(m_close.sprite.texture.width, m_close.sprite.texture.height);
                }
            }
            (m_close.collider2D as BoxCollider2D).size = new Vector2(m_close.sprite.texture.width * 2f, m_close.sprite.texture.height * 2f);

            m_image.enabled = true;
            collider2D.enabled = true;
            m_close.enabled = true;
            m_close.collider2D.enabled = true;
            m_bg.enabled = true;

            // Because the time is recorded only after the ad is visible, a promo that failed to
            // load is not counted as viewed.
            PlayerPrefs.SetString(LAST_VIEW_KEY, time.ToString());

            // A time scale of 0 and a paused audio listener freeze the game behind the promo;
            // disable restores both.
            Time.timeScale = 0f;
            AudioListener.pause = true;
            yield break;
        }

        // On a failed ad download everything is hidden and disabled before disable raises
        // promo_finished.
        m_image.enabled = false;
        collider2D.enabled = false;
        m_close.enabled = false;
        m_close.collider2D.enabled = false;
        m_bg.enabled = false;
        disable();

    }

    public void showStoreListing()
    {
        // A null or empty URL opens nothing, but the promo is still dismissed.
        if (m_store_url != null && m_store_url != String.Empty)
        {
           Application.OpenURL(m_store_url);
        }
        disable();
    }

    public void disable()
    {
        // Deactivating this object stops Update, so no further touches are tested. The
        // background's object is deactivated as well.
        gameObject.SetActive(false);
        m_bg.gameObject.SetActive(false);
        AudioListener.pause = false;
        Time.timeScale = 1f;
        if(promo_finished != null)
        {
            promo_finished();
        }
   }
}
