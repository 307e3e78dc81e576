using System;

namespace TelveTro.Common {
    /// <summary>
    /// A generic version of <see cref = "EventArgs" /> which allows generic "data" to be
    /// wrapped inside an <see cref = "EventArgs" />.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This event argument class allows any <see cref = "System.Object" /> to be
    /// wrapped inside an <see cref = "EventArgs" />. The object will automatically be cast to
    /// the correct type when returned to the consumer.
    /// </para>
    /// </remarks>
    public class DataEventNullableArgs<TData> : EventArgs {
        /// <summary>
        /// Create a new data EventArgs object and bind data that should be sent along with the event.
        /// </summary>
        /// <param name="data">Data to bind to the EventArgs object that will be used to create the event.</param>
        public DataEventNullableArgs(TData data) {
            // Stored as given. A null reference or a default value is allowed.
            this.data = data;
        }

        /// <summary>
        /// Provides access to the data bound to this EventArgs instance. 
        /// </summary>
        public TData Data {
            get { return data; }
        }

        #region Object Overrides

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString() {
            TData data = this.data;
            // A null reference gives an empty string instead of throwing. For a non-nullable value
            // type the null test is always false.
            return data == null ? string.Empty : data.ToString();
        }

        #endregion

        /// <summary>
        /// Data bound to this EventArgs instance. T is set as the concrete data type passed to the handling class and is in effect anonymous.
        /// </summary>
        private readonly TData data;
    }
}
