/*
 * Pairs a screen type with an optional live screen object, so a collection can keep a type listed
 * after its screen is destroyed and create it again later. An item built from a screen takes that
 * screen's runtime type, while one built from a type has a null screen until SetScreen is called.
 */
using System;

namespace TelveTro.Common.Controls.IUI
{
    public class ScreenCollectionItem
    {
        #region Fields (private instance)
        private ScreenBase screen = null;
        private Type screenType = null;
        #endregion
        #region Properties
        /// <summary>Gets the associated screen object.</summary>
        public ScreenBase Screen
        {
            get
            {
                return screen;
            }
        }
        /// <summary>Gets the type of screen that we can create.</summary>
        public Type ScreenType
        {
            get
            {
                return screenType;
            }
        }
        #endregion

        internal ScreenCollectionItem(ScreenBase screen)
        {
            if (screen == null)
            {
                throw new ArgumentNullException("screen");
            }
            SetScreen(screen);
        }
        /// <summary>
        /// ScreenCollection uses this form to keep a type entry with no screen, as RemoveScreen and
        /// RemoveAllScreens do.
        /// </summary>
        internal ScreenCollectionItem(Type t)
        {
            if (t == null)
            {
                throw new ArgumentNullException("t");
            }
            SetScreenType(t);
        }

        #region Internal - Methods

        /// <summary>Assigns a screen object to our collection.</summary>
        internal void SetScreen(ScreenBase screen)
        {
            if (screen == null)
            {
                throw new ArgumentNullException("screen");
            }
            this.screen = screen;
            if (screen != null)
            {
                // Keeps ScreenType equal to the screen's runtime type, which
                // ScreenCollection.IndexOf(Type) matches by exact type equality.
                SetScreenType(screen.GetType());
            }
        }
        /// <summary>Assigns a screen type to our collection.</summary>
        internal void SetScreenType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            screenType = type;
        }

        #endregion

    }
}
