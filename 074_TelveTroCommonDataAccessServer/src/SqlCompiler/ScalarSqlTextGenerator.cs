/*
 * Holds the SQL text of one scalar expression, with its type, its referenced bindings and its
 * highest correlation suffix. It also records whether the text is a boolean predicate.
 * GetScalarText and GetPredicateText convert between value form and predicate form, so one
 * expression can be used in a select list or in WHERE/HAVING. Instances are not changed after
 * construction, and MakeNullable returns a copy when it has to change the type.
 */
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    using TelveTro.Common.DataService;
    using JetBrains.Annotations;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ScalarSqlTextGenerator : ISqlGenerationResult
    {
        private static readonly IEnumerable<ISymbolValueBinding> _empty = new ISymbolValueBinding[] { };
        private readonly string _text;

        public ScalarSqlTextGenerator(
            int lastCorrelationNameSuffixUsed,
            string text,
            CommonScalarType type = null,
            IEnumerable<ISymbolValueBinding> referencedBindings = null,
            bool isPredicateExpression = false,
            bool isConstantExpression = false)
        {
            // A null binding list becomes the shared empty array.
            referencedBindings = referencedBindings ?? _empty;
            // Empty text is rejected as well as null, both with ArgumentNullException.
            if( string.IsNullOrEmpty(text) )
                throw new ArgumentNullException("text");

            // This assertion can be partially relaxed: scalar expressions for columns marked not nullable will not need to compile as nullable.
            if( isPredicateExpression && type == null )
                throw new ArgumentNullException("type");
            // A predicate must carry a type whose CLR type is bool.
            if( isPredicateExpression && type.ClrType != typeof(bool) )
                throw new ArgumentException(Translate.DeveloperInfo("Predicate expressions must be of type bool."));

            this.LastCorrelationNameSuffixUsed = lastCorrelationNameSuffixUsed;

            // Important: the code that follows assumes that the enumeration will only be evaluated once!
            // If that changes, there will be nasty side-effects!
            this.ReferencedBindings = referencedBindings.ToArray();

            this._text = text;

            this.ScalarType = type;
            this.IsPredicateExpression = isPredicateExpression;
            this.IsConstantExpression = isConstantExpression;
        }

        [CanBeNull]
        public CommonScalarType ScalarType { get; private set; }

        public ScalarSqlTextGenerator MakeNullable()
        {
            // Returns the same instance when the type is unknown or already allows null; otherwise
            // it builds a copy whose type allows null.
            if( this.ScalarType == null || this.ScalarType.AllowsNull )
                return this;

            return new ScalarSqlTextGenerator(
                this.LastCorrelationNameSuffixUsed,
                this._text,
                (this.ScalarType != null && !this.ScalarType.AllowsNull)
                    ? new CommonScalarType(this.ScalarType, allowsNull: true)
                    : this.ScalarType,
                this.ReferencedBindings,
                this.IsPredicateExpression,
                this.IsConstantExpression);
        }

        public int LastCorrelationNameSuffixUsed { get; private set; }
        public IEnumerable<ISymbolValueBinding> ReferencedBindings { get; private set; }
        /// <summary>
        /// Holder for the ExpressionType... dependent types cause strong dependency issues.
        /// </summary>
        [CanBeNull]
        public ICommonType CommonType { get { return ScalarType; } }
        public bool IsConstantExpression { get; private set; }
        public bool IsPredicateExpression { get; private set; }
        public override string ToString() { return StringFormatter.Format("ScalarSqlText: {0}", this.GetScalarText()); }

        public string GetScalarText()
        {
            // Example: predicate text "x > 1" becomes "CASE WHEN (x > 1) THEN CONVERT(bit, 1) ELSE
            // CONVERT(bit, 0) END", so it can be selected as a bit value.
            if( this.IsPredicateExpression )
                return "CASE WHEN (" + this.GetPredicateText() + ") THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END";
            return this._text;
        }

        /// <summary>
        /// Non-predicate text is compared with 1; for example, "t.Flag" becomes "1 = (t.Flag)".
        /// </summary>
        public string GetPredicateText() { return this.IsPredicateExpression ? this._text : "1 = (" + this._text + ")"; }
    }
}
