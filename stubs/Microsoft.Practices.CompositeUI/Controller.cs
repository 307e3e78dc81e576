// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>Base of a controller: gets the work item it is built in, and that work item's state.</summary>
    public class Controller
    {
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        protected State State => WorkItem?.State;
    }

    /// <summary>Thrown when a value the code needs is missing from a work item's state.</summary>
    public class StateException : Exception
    {
        public StateException() { }
        public StateException(string message) : base(message) { }
        public StateException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// Marks a control class whose instances are built up in the work item of the view that holds them
    /// (injection, events, commands), like smart parts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class CabControlAttribute : Attribute { }
}
