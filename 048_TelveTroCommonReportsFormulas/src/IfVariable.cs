/*
 * Works out the formula IF of three parameters. It reads the condition parameter, caches it, and
 * turns it into a boolean: a direct boolean, a boolean held inside a value container, or a number
 * where any nonzero value counts as true. It then evaluates only the branch that was chosen, and a
 * formula error in the condition becomes the result. It also builds readable "details" text for
 * when the whole IF gives true or false. That text is made of AND, OR and "= FALSE" pieces taken
 * from the condition and both branches, with nested IF variables followed recursively. The text is
 * parsed into TextWithFormulas objects, cached per DetailsType, and released by Dispose.
 * OnValueInvalidated resets the condition caches so the next read evaluates again.
 */
namespace TelveTro.Common.Reports.Formulas
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Security.Permissions;
    using System.Text;
    using TelveTro.Common.Reports;
    using JetBrains.Annotations;

    /// <summary>
    /// This variable implements the IF test - if the first parameter evaluates to true, the
    /// second clause is executed, otherwise the third clause is executed.
    /// </summary>
    [CLSCompliant(false)]
    [Variable("IF")]
    [VariableTypeDefinition(false, typeof(ValueItemBase), typeof(ValueItemBase), typeof(ValueItemBase))]
    public class IfVariable : VariableBase, IDisposableFormulaItem
    {
        #region Disposable support
        /// <summary>
        /// _disposing blocks a nested call while disposal runs, and _isDisposed turns every later
        /// Dispose call into a no-op.
        /// </summary>
        bool _disposing;
        bool _isDisposed;
        /// <summary>
        /// The finalizer passes false, and Dispose(bool) only releases the cached TextWithFormulas
        /// when its argument is true, so the finalizer path touches none of them.
        /// </summary>
        ~IfVariable()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// This method disposes part of this object - in this case it calls dispose for all contained
        /// TextWithFormulas that are used to build details for the TRUE and FALSE conditions.
        /// </summary>
        public void Dispose()
        {
            if (this._disposing || this._isDisposed)
            {
                return;
            }

            // The finally block marks the object disposed even when disposing one of the cached
            // items throws, so a second Dispose call does not try again.
            try
            {
                this._disposing = true;
                this.Dispose(true);

                GC.SuppressFinalize(this);
            }
            finally
            {
                this._disposing = false;
                this._isDisposed = true;
            }
        }

        /// <summary>
        /// Implements disposal of TextWithFormulas
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The true and false caches are both owned by this object; each holds at most one
                // TextWithFormulas per DetailsType.
                foreach (TextWithFormulas item in this.evaluatesToTrueConditions.Values)
                {
                    item.Dispose();
                }
                foreach (TextWithFormulas item in this.evaluatesToFalseConditions.Values)
                {
                    item.Dispose();
                }
                // The caches are cleared after disposal, so a later details request builds new
                // TextWithFormulas and never reuses a disposed one.
                this.evaluatesToTrueConditions.Clear();
                this.evaluatesToFalseConditions.Clear();
            }
        }
        #endregion

        #region Properties
        #region Simple Properties
        /// <summary>
        /// The three accessors index Parameters 0, 1 and 2, in the order the VariableTypeDefinition
        /// attribute declares three ValueItemBase parameters.
        /// </summary>
        public virtual ParameterItemBase Condition => this.Parameters[0];

        public virtual ParameterItemBase ValueIfTrue => this.Parameters[1];

        public virtual ParameterItemBase ValueIfFalse => this.Parameters[2];
        #endregion

        #region Caching properties
        /// <summary>
        /// A null value means the condition has not been computed yet. Once set, it holds a bool, a
        /// formula error, or a ValueError.
        /// </summary>
        private object _evaluatedCondition;
        public object EvaluatedCondition
        {
            get
            {
                if (this._evaluatedCondition == null)
                {
                    // A null condition returns null without caching anything, so every later read
                    // checks again.
                    if (this.Condition == null)
                    {
                        return null;
                    }

                    // A condition that already is a formula error, or holds one, is cached as it
                    // stands and is never evaluated.
                    if (IsFormulaError(this.Condition))
                    {
                        this._evaluatedCondition = this.Condition;
                    }
                    else
                    {
                        // The condition is cast with as and used at once, so the code expects it
                        // to be a ValueItemBase here.
                        var conditionAsValueItemBase = this.Condition as ValueItemBase;
                        var evaluatedParameter = conditionAsValueItemBase.Evaluate();

                        if (IsFormulaError(evaluatedParameter))
                        {
                            this._evaluatedCondition = evaluatedParameter;
                        }
                        else
                        {
                            double value;
                            // Conversion is tried in order. First a bool or BooleanReturnValue,
                            // then a container holding one, then a number where 2.5 gives true and
                            // 0 gives false. Any other value becomes a ValueError that describes
                            // it.
                            if (IsBooleanValue(evaluatedParameter))
                            {
                                this._evaluatedCondition = InvariantCulture.ToBoolean(evaluatedParameter);
                            }
                            else if (evaluatedParameter is IContainsValue && IsBooleanValue(((IContainsValue)evaluatedParameter).ContainedValue))
                            {
                                this._evaluatedCondition =
                                    InvariantCulture.ToBoolean(((IContainsValue)evaluatedParameter).ContainedValue);
                            }
                            else if (FormulaEngine.ConvertToDouble(evaluatedParameter, out value))
                            {
                                this._evaluatedCondition = !value.Equals(0);
                            }
                            else
                            {
                                this._evaluatedCondition = this.GetValueError(evaluatedParameter);
                            }
                        }
                    }
                }

                return this._evaluatedCondition;
            }
        }

        /// <summary>
        /// Each needToSet flag makes its property compute once and then return the stored result
        /// until OnValueInvalidated sets the flag again.
        /// </summary>
        bool needToSetConditionEvaluatesToTrue = true;
        bool conditionEvaluatesToTrue;
        public bool ConditionEvaluatesToTrue
        {
            get
            {
                if (this.needToSetConditionEvaluatesToTrue)
                {
                    bool conditionBoolValue;
                    // When the cached condition can't be converted to a boolean, for example a
                    // ValueError, this property returns false. ConditionEvaluatesToFalse also
                    // returns false then, so an unusable condition counts as neither true nor
                    // false.
                    if (FormulaEngine.ConvertToBoolean(this.EvaluatedCondition, out conditionBoolValue))
                    {
                        this.conditionEvaluatesToTrue = conditionBoolValue;
                    }
                    else
                    {
                        this.conditionEvaluatesToTrue = false;
                    }
                    this.needToSetConditionEvaluatesToTrue = false;
                }

                return this.conditionEvaluatesToTrue;
            }
        }

        bool needToSetConditionEvaluatesToFalse = true;
        bool conditionEvaluatesToFalse;
        public bool ConditionEvaluatesToFalse
        {
            get
            {
                if (this.needToSetConditionEvaluatesToFalse)
                {
                    bool conditionBoolValue;
                    if (FormulaEngine.ConvertToBoolean(this.EvaluatedCondition, out conditionBoolValue))
                    {
                        this.conditionEvaluatesToFalse = !conditionBoolValue;
                    }
                    else
                    {
                        this.conditionEvaluatesToFalse = false;
                    }

                    this.needToSetConditionEvaluatesToFalse = false;
                }

                return this.conditionEvaluatesToFalse;
            }
        }

        bool needToSetConditionEvaluatesToError = true;
        bool conditionEvaluatesToError;
        /// <summary>
        /// Reports true when the cached condition is a formula error or can't be converted to a
        /// boolean. It covers the cases where both of the other two properties return false.
        /// </summary>
        public bool ConditionEvaluatesToError
        {
            get
            {
                if (this.needToSetConditionEvaluatesToError)
                {
                    var evaluatedValue = this.EvaluatedCondition;
                    if (IsFormulaError(evaluatedValue))
                    {
                        this.conditionEvaluatesToError = true;
                    }
                    else
                    {
                        bool convertedToBool;
                        if (FormulaEngine.ConvertToBoolean(evaluatedValue, out convertedToBool))
                        {
                            this.conditionEvaluatesToError = false;
                        }
                        else
                        {
                            this.conditionEvaluatesToError = true;
                        }
                    }

                    this.needToSetConditionEvaluatesToError = false;
                }

                return this.conditionEvaluatesToError;
            }
        }
        #endregion
        #endregion

        #region Constructors
        public IfVariable(VariableDefinition variableDefinition,
            ParameterItemBase[] parameters,
            [NotNull] Formula containingFormula) :
            base(variableDefinition, parameters, containingFormula)
        {
        }
        #endregion

        #region Variable processing method
        /// <summary>
        /// Only the selected branch is evaluated, so an error in the branch that was not chosen
        /// never reaches the result.
        /// </summary>
        public override object EvaluateVariable()
        {
            var conditionEvaluationResult = this.EvaluatedCondition;
            if (IsFormulaError(conditionEvaluationResult))
            {
                return conditionEvaluationResult;
            }

            bool conditionResult;
            // A boolean from the cached condition picks the branch: true evaluates ValueIfTrue and
            // false evaluates ValueIfFalse.
            if (FormulaEngine.ConvertToBoolean(conditionEvaluationResult, out conditionResult))
            {
                return conditionResult
                    ? (this.ValueIfTrue as ValueItemBase).Evaluate()
                    : (this.ValueIfFalse as ValueItemBase).Evaluate();
            }

            // Reached when the cached condition is not a formula error and still can't be
            // converted to a boolean.
            return GetValueError(conditionEvaluationResult);
        }
        #endregion

        #region Details methods

        /// <summary>
        /// Keyed by DetailsType and holding TextWithFormulas. One table serves the expected value
        /// true and the other the expected value false.
        /// </summary>
        private readonly Hashtable evaluatesToTrueConditions = new Hashtable();
        private readonly Hashtable evaluatesToFalseConditions = new Hashtable();

        public string EvaluatesToTrueCondition(DetailsType detailsType)
        {
            return this.EvaluatesToExpectedCondition(detailsType, true);
        }

        public string EvaluatesToFalseCondition(DetailsType detailsType)
        {
            return this.EvaluatesToExpectedCondition(detailsType, false);
        }

        /// <summary>
        /// A cached entry is reloaded from its formulas on every call, not returned as a stored
        /// string, so the text follows the current state of those formulas. The bracket trimming
        /// removes the first and last characters, so it relies on the reloaded text being at least
        /// two characters long.
        /// </summary>
        private string EvaluatesToExpectedCondition(DetailsType detailsType, bool expectedValue)
        {
            Hashtable dict = expectedValue ? this.evaluatesToTrueConditions : this.evaluatesToFalseConditions;
            if (dict.ContainsKey(detailsType))
            {
                var cachedTextWithFormulas = (TextWithFormulas)dict[detailsType];

                var cachedDetails = cachedTextWithFormulas.ReloadTextFromFormulas();
                // Trim the surrounding square brackets from the condition.
                cachedDetails = cachedDetails.Substring(1, cachedDetails.Length - 2);
                return cachedDetails;
            }

            // The expression is wrapped in square brackets before parsing, so TextWithFormulas
            // treats it as one formula. Formulas[0] below is that bracketed expression.
            var expression = this.GetExpressionForIfVariable(this, expectedValue, detailsType);
            var textWithFormulas = new TextWithFormulas(StringFormatter.Format("[{0}]", expression),
                                                        new GeneralFormat(), this.FormulaEngine, this.ContainingFormula.FormulaContainer);
            // The parsed formula passes through both normalizing calls before its text is read
            // back.
            textWithFormulas.Formulas[0].ParsedFormula.FixEqualsFalseExpressions();
            textWithFormulas.Formulas[0].ParsedFormula.RemoveExtraNestedFormulas();

            var details = textWithFormulas.ReloadTextFromFormulas();
            // Trim the surrounding square brackets from the condition.
            details = details.Substring(1, details.Length - 2);
            // The TextWithFormulas is stored only after the first build. Later calls with the same
            // DetailsType take the cached branch above.
            dict[detailsType] = textWithFormulas;
            return details;
        }

        /// <summary>
        /// Builds an expression for when the IF gives expectedValue. The literals "TRUE" and
        /// "FALSE" are markers for constant results from GetExpressionForObject. The condition is
        /// always asked for with expected value true, and the branches with expectedValue. Example
        /// with condition A and formula branches B and C: the result is "((A) AND (B)) OR ((A =
        /// FALSE) AND (C))". A null result means neither path can give the expected value.
        /// </summary>
        private string GetExpressionForIfVariable(IfVariable ifVariable, bool expectedValue, DetailsType detailsType)
        {
            if (ifVariable == null)
            {
                return null;
            }

            var conditionString = this.GetExpressionForObject(ifVariable.Condition, true, true, detailsType);
            var ifTrueString = this.GetExpressionForObject(ifVariable.ValueIfTrue, expectedValue, true, detailsType);
            var ifFalseString = this.GetExpressionForObject(ifVariable.ValueIfFalse, expectedValue, true, detailsType);


            var trueString = new StringBuilder();
            var falseString = new StringBuilder();
            // This is the path through the true branch. It is skipped when the condition or the
            // true branch is constant FALSE. When both are constant TRUE, the whole IF always
            // gives the expected value, so "TRUE" is returned.
            if (conditionString != "FALSE" && ifTrueString != "FALSE") // a true result is "possible"
            {
                if (!string.IsNullOrEmpty(conditionString) && conditionString != "TRUE" && !string.IsNullOrEmpty(ifTrueString) && ifTrueString != "TRUE")
                {
                    trueString.Append("(");
                    // When the false branch is constant TRUE, the condition is left out of this
                    // part. (A AND B) OR NOT A reduces to B OR NOT A, and the false part below
                    // adds NOT A.
                    if (ifFalseString != "TRUE")
                    {
                        trueString.Append(conditionString);
                        trueString.Append(") AND (");
                    }
                    trueString.Append(ifTrueString);
                    trueString.Append(")");
                }
                else if (conditionString != "TRUE")
                {
                    trueString.Append(conditionString);
                }
                else if (ifTrueString != "TRUE")
                {
                    trueString.Append(ifTrueString);
                }
                else
                {
                    return "TRUE";
                }
            }

            // This is the path through the false branch. It is possible only when the condition is
            // not constant TRUE and the false branch is not constant FALSE.
            if (!string.IsNullOrEmpty(conditionString) && conditionString != "TRUE" && ifFalseString != "FALSE") // a false result is "possible"
            {
                if (!string.IsNullOrEmpty(ifFalseString) && ifFalseString != "TRUE" && conditionString != "FALSE")
                {
                    falseString.Append("(");
                    if (ifTrueString != "TRUE")
                    {
                        falseString.Append(conditionString);
                        falseString.Append(" = FALSE) AND (");
                    }
                    falseString.Append(ifFalseString);
                    falseString.Append(")");
                }
                else if (conditionString != "FALSE")
                {
                    // Reached when the false branch is constant TRUE or empty, so the condition
                    // being false is enough on its own.
                    falseString.Append("(");
                    falseString.Append(conditionString);
                    falseString.Append(") = FALSE");
                }
                else if (ifFalseString != "TRUE")
                {
                    falseString.Append(ifFalseString);
                }
                else
                {
                    return "TRUE";
                }
            }

            // When both paths are possible, they are joined with OR, each in its own parentheses.
            // When only one is possible, it is returned without extra wrapping.
            if (trueString.Length > 0 && falseString.Length > 0)
            {
                var expression = new StringBuilder();
                expression.Append("(");
                expression.Append(trueString);
                expression.Append(") OR (");
                expression.Append(falseString);
                expression.Append(")");

                return expression.ToString();
            }
            else if (trueString.Length > 0)
            {
                return trueString.ToString();
            }
            else if (falseString.Length > 0)
            {
                return falseString.ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Turns one parameter into expression text. The IfVariable check comes before the
        /// VariableBase check, because an IF is also a variable and must be expanded recursively,
        /// not shown as plain details.
        /// </summary>
        private string GetExpressionForObject(object value, bool expectedValue, bool isIfTrueValue, DetailsType detailsType)
        {
            var ifVariable = value as IfVariable;
            if (ifVariable != null)
            {
                var ifResult = this.GetExpressionForIfVariable(ifVariable, expectedValue, detailsType);
                // A nested IF that can't give the expected value returns null. It falls through to
                // the final "FALSE" marker.
                if (ifResult != null)
                {
                    return ifResult;
                }
            }
            else if (value is Formula || value is VariableBase)
            {
                var resultItem = (FormulaItemBase)value;
                // A formula or variable gives its own details text. The " = FALSE" suffix is added
                // when isIfTrueValue is false.
                return StringFormatter.Format("{0}{1}", resultItem.GetDetails(detailsType),
                    isIfTrueValue ? string.Empty : " = FALSE");
            }
            else
            {
                object evaluateValue;
                var valueItem = value as ValueItemBase;
                if (valueItem != null)
                {
                    evaluateValue = valueItem.Evaluate();
                }
                else
                {
                    evaluateValue = value;
                }

                bool conditionBoolValue;
                // A constant value is evaluated and turned into a marker. If it matches
                // expectedValue the result is "TRUE", or "FALSE" when isIfTrueValue is false. A
                // mismatch, or a value that can't be converted, ends at the final "FALSE".
                if (FormulaEngine.ConvertToBoolean(evaluateValue, out conditionBoolValue))
                {
                    if (conditionBoolValue == expectedValue)
                    {
                        return isIfTrueValue ? "TRUE" : "FALSE";
                    }
                }
            }

            return "FALSE";
        }
        #endregion

        #region Cache Invalidating Method

        /// <summary>
        /// Resets only the condition caches. The details tables are left alone, because they reload
        /// their text from formulas on every request.
        /// </summary>
        protected override void OnValueInvalidated()
        {
            this._evaluatedCondition = null;

            this.needToSetConditionEvaluatesToTrue = true;
            this.needToSetConditionEvaluatesToFalse = true;
            this.needToSetConditionEvaluatesToError = true;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// When the value can be converted to a string, the error message includes it. A null
        /// value, or one that can't be converted, gets the generic message.
        /// </summary>
        private ValueError GetValueError(object firstValue)
        {
            string convertToString;
            if (firstValue == null || !FormulaEngine.ConvertToString(firstValue, out convertToString))
                return new ValueError(FormulaStrings.ErrorMessage_CannotConvertIfConditionToNumber(this.LanguageInfo));
            return new ValueError(StringFormatter.Format(FormulaStrings.ErrorFormat_CannotConvertIfConditionToNumber(this.LanguageInfo), convertToString));
        }

        private static bool IsBooleanValue(object value)
        {
            return value is bool || value is BooleanReturnValue;
        }

        /// <summary>
        /// Besides direct FormulaErrorBase values, this unwraps one level of IContainsValue, so a
        /// container holding an error also counts as an error.
        /// </summary>
        private static bool IsFormulaError(object value)
        {
            if (value is FormulaErrorBase) return true;
            var containedValue = value as IContainsValue;
            return containedValue != null && containedValue.ContainedValue is FormulaErrorBase;
        }

        #endregion
    }
}
