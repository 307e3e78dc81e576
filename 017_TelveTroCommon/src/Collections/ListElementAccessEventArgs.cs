using System;

namespace TelveTro.Common.Collections
{
    /// <summary>
    ///   Denotes the method used to handle events raised by elements within a collection
    /// </summary>
    /// <typeparam name="T">Object type contained within the collection</typeparam>
    /// <param name="sender">The instance the event has been raised for</param>
    /// <param name="e">Information about the arguments passed into the event</param>
    public delegate void ListElementAccessEventHandler<T>(object sender, ListElementAccessEventArgs<T> e);
}
