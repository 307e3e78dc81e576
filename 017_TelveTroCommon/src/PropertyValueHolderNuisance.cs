namespace TelveTro.Common
{
    /// <summary>
    /// Holds one value of T, which reads as default(T) until set.
    /// </summary>
    public class PropertyValueHolderNuisance<T>
    {
        #region Fields (1) 

        private T _value;

        #endregion Fields 

        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
        /// Gets the property value.
        /// </summary>
        public T GetPropertyValueNuisance()
        {
            return _value;
        }

        /// <summary>
        /// Sets the property value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetPropertyValueNuisance(T value)
        {
            _value = value;
        }

        #endregion Methods 
    }
}
