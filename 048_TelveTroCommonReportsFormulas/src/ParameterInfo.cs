namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// This class contains info about the parameters used to create it.
    /// </summary>
    public class ParameterInfo
    {
        #region Properties
        /// <summary>
        /// Gets the full class name of the parameter used to create this ParameterInfo.
        /// </summary>
        public string ClassName { get; private set; }

        /// <summary>
        /// Gets a string representation of the parameter represented by this ParameterInfo.
        /// </summary>
        public string Value { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Captures only the type name and an invariant-culture string, so the info can be
        /// serialized without the live formula item.
        /// </summary>
        public ParameterInfo(ParameterItemBase parameterValue)
        {
            if (parameterValue == null)
            {
                throw new System.ArgumentNullException(nameof(parameterValue));
            }

            this.ClassName = parameterValue.GetType().FullName;
            // Invariant culture keeps the stored text the same regardless of the current thread
            // culture.
            this.Value = InvariantCulture.ToString(parameterValue);
        }
        #endregion
    }
}
