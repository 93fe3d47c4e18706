/*
 * Abstract base for one banner provider, giving DockyardBannerAd a common way to load, show, hide,
 * reload and destroy it. The constructor validates its arguments, then calls setup,
 * hookupCallbacks and init in that order, so a subclass receives its settings and ids before it
 * wires callbacks and starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NordeVex.Ads.Util;

namespace NordeVex.Ads.Banner
{
    public abstract class IBannerAd
    {
        /// <summary>
        /// Read once when the class is first used, and shared by every subclass.
        /// </summary>
        protected static bool m_is_debug = Debug.isDebugBuild;

        protected BannerPosition m_position;

        /// <summary>
        /// Kept by subclasses; enforceValidity throws AdNotValidException while it is false.
        /// </summary>
        protected bool m_is_valid;
        public bool IsValid
        {
            get
            {
                return m_is_valid;
            }
        }

        public bool IsLoading
        {
            get;
            protected set;
        }

        /// <summary>
        /// Read from the base constructor before the subclass constructor body and setup have run,
        /// so its value must not depend on either.
        /// </summary>
        protected abstract bool RequiresArgs
        {
            get;
        }

        public abstract bool IsSupported
        {
            get;
        }

        public abstract Vector2 Size
        {
            get;
        }

        /// <summary>
        /// ids are checked only when RequiresArgs is true; settings are always required, even for
        /// providers that need no id.
        /// </summary>
        public IBannerAd(Dictionary<string, object> settings, BannerPosition position, params string[] ids)
        {
            if (RequiresArgs)
            {
                if (ids == null || ids.Length == 0)
                {
                    throw new System.ArgumentException(string.Format("{0} requires an ad id.", GetType().Name));
                }
            }

            if (settings == null)
            {
                throw new System.ArgumentNullException("Settings cannot be null.");
            }

            m_position = position;
            setup(settings, ids);
            hookupCallbacks();
            init();
        }

        protected abstract void setup(Dictionary<string, object> settings, params string[] ids);
        protected abstract void hookupCallbacks();
        protected abstract void unhookCallbacks();

        protected void enforceValidity()
        {
            if (!IsValid)
            {
                throw new AdNotValidException("Ad is no longer valid.");
            }
        }

        protected abstract void init();
        public abstract void show();
        public abstract void hide();
        public abstract bool isLoaded();
        public abstract void reload();
        public abstract void destroy();
    }
}
