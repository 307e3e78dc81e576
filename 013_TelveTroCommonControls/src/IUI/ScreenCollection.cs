using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace TelveTro.Common.Controls.IUI
{
    /// <summary>
    /// A read-only view for callers. Internally it holds at most one entry per screen type, and an
    /// entry may keep its type without a screen object so the screen can be created again later.
    /// </summary>
    public class ScreenCollection : ReadOnlyCollection<ScreenCollectionItem>
    {
        #region Fields

        private ScreenContainerPanel screenContainer = null;

        #endregion
        #region Properties

        internal ScreenContainerPanel ScreenContainer
        {
            get { return screenContainer; }
            set { screenContainer = value; }
        }

        #endregion

        internal ScreenCollection()
            : base(new List<ScreenCollectionItem>())
        {
            screenContainer = null;
        }

        internal ScreenCollection(ScreenContainerPanel screenContainerPanel)
            : base(new List<ScreenCollectionItem>())
        {
            screenContainer = screenContainerPanel;
        }

        /// <summary>
        /// Shallow copy: the items are shared with the source, but later additions to either list
        /// do not affect the other.
        /// </summary>
        internal ScreenCollection(ScreenCollection sc)
            : base(new List<ScreenCollectionItem>())
        {
            foreach (ScreenCollectionItem item in sc)
            {
                Items.Add(item);
            }
            screenContainer = sc.ScreenContainer;
        }

        public ScreenBase this[Type t]
        {
            get
            {
                int index = IndexOf(t);
                if (index >= 0)
                {
                    return this[index].Screen;
                }

                return null;
            }
        }
        public Type Type(int index)
        {
            return Items[index].ScreenType;
        }
        public bool Contains(ScreenBase screen)
        {
            return (IndexOf(screen) != -1);
        }
        public bool ContainsType(Type t)
        {
            return (IndexOf(t) != -1);
        }
        /// <summary>Returns the zero-based index of the screen object in this collection, or -1 if the screen is not found.</summary>
        public int IndexOf(ScreenBase screen)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ScreenCollectionItem item = Items[i];
                // Finding a different live instance of the same type breaks the
                // one-screen-per-type rule, so this throws instead of returning -1.
                if (screen != null && item.ScreenType == screen.GetType() && item.Screen != null && item.Screen != screen)
                {
                    throw new InvalidOperationException("Another screen object of the same type was found in the list.");
                }
                // With a null argument this returns the first entry that has only a type and no
                // screen object.
                if (item.Screen == screen)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>Returns the zero-based index of the screen's type in this collection, or -1 if the screen is not found.</summary>
        public int IndexOf(Type t)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ScreenCollectionItem item = Items[i];
                if (item.ScreenType == t)
                {
                    return i;
                }
            }
            return -1;
        }


        #region Internal Methods

        /// <summary>Assigns a screen object to the collection. If the screen's type already has a screen object,
        /// the new screen object replaces the existing one.</summary>
        internal void SetScreen(ScreenBase screen)
        {
            if (screen == null)
            {
                throw new ArgumentNullException("screen");
            }

            // Matches by type, so a new screen object replaces any earlier object of its type in
            // that same slot.
            int index = IndexOf(screen.GetType());
            if (index != -1)
            {
                Items[index] = new ScreenCollectionItem(screen);
            }
            else
            {
                //add it
                Items.Add(new ScreenCollectionItem(screen));
            }
        }

        /// <summary>Creates a screen and adds it to this collection. If a type with this type already exists in this collection, an exception occurs.
        /// ScreenContainer must not be null.</summary>
        internal ScreenBase CreateScreen(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            //ensure this type is derived from ScreenBase
            if (!type.IsSubclassOf(typeof(ScreenBase)))
            {
                throw new ArgumentException("The Type must be derived from ScreenBase", "type");
            }
            //ensure it has the correct attribute
            if (ScreenAttribute.GetFromType(type) == null)
            {
                throw new ArgumentException("The screen must have the ScreenAttribute attribute", "type");
            }
            //see if this screen type is currently loaded into the collection
            if (this[type] != null)
            {
                throw new InvalidOperationException("Cannot create this screen because a screen of this type already exists in the collection." +
                    "\r\nIf you want to create a new instance of this screen, call RemoveScreen() to destroy the current instance of that screen.");
            }

            //ensure ScreenContainer property is not null
            if (ScreenContainer == null)
            {
                throw new InvalidOperationException("Cannot create a screen unless the ScreenContainer property has been set." +
                    "\r\nOtherwise we would have no idea what ScreenContainerPanel this screen will be displayed in.");
            }

            //get the type's assembly
            Assembly asm = Assembly.GetAssembly(type);

            //attempt to load
            object newScreen;
            try
            {
                // CreateInstance needs a public parameterless constructor. A constructor that
                // throws surfaces as TargetInvocationException, and a missing constructor as
                // MissingMethodException. Both are wrapped in ScreenLoadException.
                newScreen = asm.CreateInstance(type.FullName);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw new ScreenLoadException(type.FullName, "Could not load screen.", e);
            }
            catch (System.MissingMethodException e)
            {
                throw new ScreenLoadException(type.FullName, "Could not load screen.", e);
            }
            
            //make sure screen is really loaded
            if (newScreen == null)
            {
                throw new ScreenLoadException(type.FullName, "Could not load screen - screen object was not created.");
            }

            //ensure the object is derived from ScreenBase
            if (!(newScreen is ScreenBase))
            {
                throw new ScreenLoadException(type.FullName, "Error loading screen." +
                    "\r\nScreens must be derived from ScreenBase.");
            }

            //convert to ScreenBase
            ScreenBase screen = newScreen as ScreenBase;
            
            //assign ScreenContainer to the new screen object
            screen.ScreenContainer = ScreenContainer;
            
            //allow derived screens to do any final initialization
            screen.FinishFormInitialization();

            // AddType does nothing if the type already has an empty slot. SetScreen then fills
            // that slot instead of adding a second entry.
            AddType(type);
            //assign the screen object to this new screen object in the collection
            SetScreen(screen);

            //hook to screen's close event to destroy it
            screen.Closed += new EventHandler(Screen_Closed);
            
            //return the screen
            return screen;
        }

        /// <summary>Destroys a screen object in this collection but retains the type because we might want to reload the screen again later.</summary>
        internal void RemoveScreen(Type t)
        {
            if (t == null)
            {
                throw new ArgumentNullException("t");
            }

            // Throws when the type has no entry. If the entry exists but holds no screen object,
            // the unhooking below fails because Screen is null.
            if (!ContainsType(t))
            {
                throw new InvalidOperationException("Cannot destroy this screen because its type is not in the list of screens.");
            }

            int index = IndexOf(t);
            if (index != -1)
            {
                //unhook its closed event
                base[index].Screen.Closed -= Screen_Closed;
                // The slot keeps the type and drops the object, so it keeps its position in the
                // list.
                Items[index] = new ScreenCollectionItem(t);
            }
        }

        internal void RemoveAllScreens()
        {    
            for (int i=0; i<Items.Count; i++)
            {
                ScreenCollectionItem item = Items[i];
                // Slots that hold only a type are skipped. The others keep their position and
                // type.
                if (item.Screen != null)
                {
                    item.Screen.Closed -= Screen_Closed;
                    Items[i] = new ScreenCollectionItem(item.ScreenType);
                }
            }
        }
        

        /// <summary>Adds a screen type to the collection without a screen object. If one already exists in the collection, nothing changes.</summary>
        internal void AddType(Type t)
        {
            if (!ContainsType(t))
            {
                Items.Add(new ScreenCollectionItem(t));
            }
        }

        #endregion
        #region Private Event Handlers
        /// <summary>Called when a screen is closed.</summary>
        private void Screen_Closed(object sender, EventArgs e)
        {
            // This handler is attached only to ScreenBase instances, so the cast holds.
            ScreenBase s = (ScreenBase)sender;
            RemoveScreen(s.GetType());
        }
        #endregion
    }
}
