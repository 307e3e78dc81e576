namespace TelveTro.Common.Controls
{
    using System;

    /// <summary>
    /// Carries a piece of data requested through an event.
    /// </summary>
    /// <typeparam name="T">the type of the data</typeparam>
    public class DataRequestEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Starts as default(T) when the parameterless constructor is used; handlers fill it in
        /// through the setter.
        /// </summary>
        private T _data;

        public DataRequestEventArgs()
        {
        }

        public DataRequestEventArgs(T data)
        {
            _data = data;
        }

        public T Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
