/*
 * Holds one output field: its name, an optional aggregate function name, and the formula text
 * parsed into a TextWithFormulas bound to a CommonFormulaEngine. It owns that TextWithFormulas and
 * releases it through the standard dispose pattern, after which every property throws
 * ObjectDisposedException. AggregateFunctionIsValidForQuery tells whether the aggregate can be
 * applied to the formula inside the query.
 */
using System;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer
{
    public class FieldFormula : IDisposableFormulaItem, IDisposable
    {
        private bool _isDisposed;
        /// <summary>
        /// Set while Dispose runs so a reentrant call returns immediately.
        /// </summary>
        private bool _isDisposing;
        private readonly string _fieldName;
        private readonly string _aggregateFunction;
        private TextWithFormulas _textWithFormulas;
        /// <summary>
        /// Starts true; this class only stores the flag for its callers.
        /// </summary>
        private bool _needsEvaluation = true;

        public FieldFormula(string fieldName, string formulaText, CommonFormulaEngine engine)
          : this(fieldName, null, formulaText, engine)
        {
        }

        public FieldFormula(string fieldName, [CanBeNull] string aggregateFunction, string formulaText, CommonFormulaEngine engine)
        {
            this._fieldName = fieldName;
            this._aggregateFunction = aggregateFunction;
            this._textWithFormulas = new TextWithFormulas(formulaText, new GeneralFormat(), engine);
        }

        /// <summary>
        /// Finalizer path: passes false so the managed TextWithFormulas is not touched.
        /// </summary>
        ~FieldFormula()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated or reentrant calls do nothing. The finally block marks the object disposed
            // even if disposing the text throws.
            if (this._isDisposed || this._isDisposing)
                return;
            try
            {
                this._isDisposing = true;
                if (disposing)
                {
                    this._textWithFormulas.Dispose();
                    this._textWithFormulas = null;
                }
            }
            finally
            {
                this._isDisposed = true;
                this._isDisposing = false;
            }
        }

        private void CheckForDisposal()
        {
            if (this._isDisposed)
                throw new ObjectDisposedException(null);
        }

        public string FieldName
        {
            get
            {
                this.CheckForDisposal();
                return this._fieldName;
            }
        }

        public TextWithFormulas TextWithFormulas
        {
            get
            {
                this.CheckForDisposal();
                return this._textWithFormulas;
            }
        }

        public bool NeedsEvaluation
        {
            get
            {
                this.CheckForDisposal();
                return this._needsEvaluation;
            }
            set
            {
                this.CheckForDisposal();
                this._needsEvaluation = value;
            }
        }

        [CanBeNull]
        internal string AggregateFunction
        {
            get
            {
                this.CheckForDisposal();
                return this._aggregateFunction;
            }
        }

        /// <summary>
        /// True when there is no aggregate. Otherwise the whole text must be a single formula, and
        /// that formula decides whether the aggregate is valid in the query; text with literal
        /// parts around a formula gives false.
        /// </summary>
        internal bool AggregateFunctionIsValidForQuery
        {
            get
            {
                this.CheckForDisposal();
                if (this._aggregateFunction == null)
                    return true;
                if (!this._textWithFormulas.AllTextWithinOneFormula)
                    return false;
                return this._textWithFormulas.Formulas[0].AggregateFunctionIsValidForQuery(this._aggregateFunction);
            }
        }
    }
}
