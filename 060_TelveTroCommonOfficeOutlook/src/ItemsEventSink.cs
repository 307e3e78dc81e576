using System.Runtime.InteropServices;

namespace TelveTro.Common.Office.Outlook
{
    /// <summary>
    /// Items Event sink - raises events for changes to Items
    /// collection.
    /// </summary>
    /// <remarks>
    /// Note that Outlook fires events on the Explorer.Items as well as
    /// on Inspector.Items (but Inspector.Items != Explorer.Items).
    /// </remarks>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ItemsEventSink : ComEventSink, COMItemsEvents
    {
        /// <summary>
        /// The dispatch interface ID of the Items events this sink receives; it must match the
        /// client's events interface or no events arrive.
        /// </summary>
        internal const string InterfaceID = "00063077-0000-0000-C000-000000000046";

        /// <summary>
        /// Distinct objects used only as keys to register and raise each event.
        /// </summary>
        private static readonly object
            ItemAddEvent = new object(),
            ItemChangeEvent = new object(),
            ItemRemoveEvent = new object();

        #region COMItemsEvents Members

        public void ItemAdd(object item)
        {
            // The raw COM item is wrapped before it reaches handlers, so subscribers get the
            // wrapper type rather than the COM object.
            item = COMWrapper.Wrap(item);
            var e = new ItemsEventArgs(item);
            this.RaiseEvent(ItemAddEvent, Sender, e);
        }

        public void ItemChange(object item)
        {
            var wrappedItem = COMWrapper.Wrap(item);
            var e = new ItemsEventArgs(wrappedItem);
            RaiseEvent(ItemChangeEvent, Sender, e);
        }

        public void ItemRemove()
        {
            // The client passes no item for removals, so this raises the event without one.
            RaiseEvent(ItemRemoveEvent);
        }

        #endregion

    }
}
