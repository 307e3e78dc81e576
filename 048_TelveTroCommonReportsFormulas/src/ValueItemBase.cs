#region Using Directives

using JetBrains.Annotations;

#endregion

namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// <see cref="ValueItemBase"/> is the base class defining a value in a formula.
    /// </summary>
    public abstract class ValueItemBase : ParameterItemBase, IValueContainsFormat
    {
        object evaluatedValue;

        #region Public Abstract Methods

        /// <summary>
        /// For real formulas, it Evaluates the underlying expression and gets the value.
        /// For non-real formulas, it simply gets the stored value.
        /// </summary>
        /// <returns>The evaluated value</returns>
        [CanBeNull, Pure]
        public abstract object Evaluate();

        #endregion

        #region Public Virtual Properties

        /// <summary>
        /// Gets the format to apply to the value.
        /// </summary>
        /// <value>The format specification.</value>
        [CanBeNull]
        public virtual FormatBase ValueFormat
        {
            get
            {
                object value;
                // An evaluation error is turned into its FormulaError value, so an error result
                // can still report its own format instead of throwing from this getter.
                try { value = Evaluate(); }
                catch (FormulaErrorException ex) { value = ex.FormulaError; }
                var containsFormat = value as IContainsFormat;
                // Only results that carry their own format supply one; plain CLR values give null.
                if (containsFormat != null) return containsFormat.Format;
                return null;
            }
        }

        #endregion

        #region Public Virtual Methods

        /// <summary>
        /// Gets a value indicating whether cached values of this object have been invalidated.
        /// </summary>
        /// <returns><c>true</c> if the value was invalidated, otherwise <c>false</c>.</returns>
        public bool Invalidated
        {
            get
            {
                // A null cache counts as invalidated, so a value whose last evaluation returned
                // null always reads as invalidated.
                return EvaluatedValue == null;
            }
        }

        /// <summary>
        /// Invalidates any cached values, if the specified reason requires invalidation.
        /// </summary>
        /// <param name="reason">The reason why values should be invalidated.</param>
        /// <returns><c>true</c> if the value was invalidated, otherwise <c>false</c>.</returns>
        public virtual bool InvalidateValue([NotNull] RecalculationReasonBase reason)
        {
            // Items whose ShouldRecalculate rejects the reason keep their cached value and raise
            // no notification.
            if (ShouldRecalculate(reason))
            {
                // The cache is cleared before the notification, so handlers already see the
                // invalidated state.
                EvaluatedValue = null;
                OnValueInvalidated();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Invalidates any cached values for the specified reason and evaluates the formula.
        /// </summary>
        /// <param name="reason">The reason why recalcuation is necessary.</param>
        /// <returns>The recalculated value, or a <see cref="FormulaError"/> instance.</returns>
        public object Recalculate(RecalculationReasonBase reason)
        {
            // The return value is ignored: evaluation runs whether or not the cache was cleared.
            InvalidateValue(reason);
            try
            {
                return Evaluate();
            }
            catch (FormulaErrorException ex)
            {
                return ex.FormulaError;
            }
        }

        #endregion

        #region Protected Properties

        [CanBeNull]
        protected object EvaluatedValue { get { return evaluatedValue; } set { evaluatedValue = value; } }

        #endregion

        #region Protected Virtual Methods
        /// <summary>
        /// Called when the value of the <see cref="ValueItemBase"/> was invalidated.
        /// </summary>
        protected virtual void OnValueInvalidated()
        {
        }
        #endregion

        #region Constructors
        protected ValueItemBase() : base() { }
        #endregion
    }

}
