/*
 * Static helpers that parse report text containing bracketed formulas through TextWithFormulas and
 * then inspect, classify, validate, abbreviate or rewrite the parsed items. Most public entry
 * points first screen the raw text with CustomFormula's referencing and conventional formula
 * checks. They then wrap the text in a TextWithFormulas inside a using block and walk its
 * TextAndFormulas sequence, recursing through Formula, VariableBase and parameter items.
 * Normalization and updating share one writer: AppendNormalizedItemInFormula and
 * AppendNormalizedParameters rebuild formula text into a StringBuilder. As they write, they
 * consult an optional list of UpdateVariable instructions that rename, prepend, inline or drop
 * parts, and UpdateTextWithFormulas validates that list before any rewriting starts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Stateless; every method works only on its arguments and the objects parsed from them, so
    /// calls need no particular order.
    /// </summary>
    public static class PracticeFormulaUtility
    {
        /// <summary>
        /// Removes every square bracket wherever it appears, nested ones included, without checking
        /// that they pair up, e.g. "[a[b]]" becomes "ab".
        /// </summary>
        public static string StripBrackets(string formulaText)
        {
            return formulaText.Replace("[", String.Empty).Replace("]", String.Empty);
        }

        /// <summary>
        /// Tells whether the text would show literal text rather than only formula output. Null or
        /// empty input and referencing formulas give false, text with no conventional formula
        /// counts as pure text and gives true, and otherwise each parsed piece is checked by the
        /// private overload.
        /// </summary>
        public static bool ContainsText(string rawText, FormulaEngine formulaEngine)
        {
            if (string.IsNullOrEmpty(rawText))
            {
                return false;
            }

            if (CustomFormula.ContainsReferencingFormula(rawText))
            {
                return false;
            }

            if (!CustomFormula.ContainsConventionalFormula(rawText))
            {
                return true;
            }

            // Parsing happens only after the cheap string checks above, and the using block
            // disposes the parsed text once the answer is known.
            using (TextWithFormulas textAndFormulas = new TextWithFormulas(rawText, formulaEngine))
            {
                return textAndFormulas.TextAndFormulas.Any(ContainsText);
            }
        }

        /// <summary>
        /// Recursive test on one parsed piece: plain strings and quoted strings count directly,
        /// formulas are searched item by item, and an IfVariable counts if its condition or either
        /// branch contains text. Any other item type, such as a variable or a number, counts as no
        /// text.
        /// </summary>
        private static bool ContainsText(object x)
        {
            string s = x as string;
            if (s != null)// text
            {
                return GotText(s);
            }

            StringInQuotes siq = x as StringInQuotes;
            if (siq != null)// in quotes
            {
                return GotText(siq.Text);
            }

            Formula f = x as Formula;
            if (f != null)// explicit formula
            {
                // Each item of a nested formula goes back through this same overload, so text
                // buried at any depth is found.
                return f.ParsedFormula.Cast<object>().Any(ContainsText);
            }

            IfVariable iv = x as IfVariable;
            return iv != null && (ContainsText(iv.Condition) || ContainsText(iv.ValueIfTrue) || ContainsText(iv.ValueIfFalse));
        }

        /// <summary>
        /// A lone line break is treated as empty, so a piece holding only "\r\n" does not count as
        /// text.
        /// </summary>
        private static bool GotText(string s)
        {
            return s.Length > 0 && s != "\r\n";
        }

        /// <summary>
        /// Works out the result type of a formula's text. Referencing formulas are Numeric, text
        /// with no conventional formula is String, and mixed text and formulas are String. A single
        /// formula is scanned item by item and the first deciding item wins; if nothing decides,
        /// the result is Numeric. Null means the type cannot be known from the text, such as an
        /// empty formula or one containing a row variable. Examples: "[A - B]" gives Numeric at the
        /// minus sign, a comparison operator gives String, and "[A + B]" with numeric items falls
        /// through to Numeric.
        /// </summary>
        public static CustomFormulaDataType? GetFormulaDataType(string rawText, FormulaEngine formulaEngine, bool forDiagnostics = false)
        {
            if (CustomFormula.ContainsReferencingFormula(rawText))
            {
                return CustomFormulaDataType.Numeric;
            }

            if (!CustomFormula.ContainsConventionalFormula(rawText))
            {
                return CustomFormulaDataType.String;
            }

            using (TextWithFormulas textAndFormulas = new TextWithFormulas(rawText, formulaEngine))
            {
                // Several pieces mean text and formulas are joined, so the result can only be a
                // string.
                if (textAndFormulas.TextAndFormulas.Length > 1)
                {
                    return CustomFormulaDataType.String;
                }

                Formula formula = textAndFormulas.TextAndFormulas[0] as Formula;
                if (formula == null || formula.ParsedFormula.Count == 0)
                {
                    return null;
                }

                // The order of checks per item matters: operators first, then IfVariable, then row
                // variables, then the item's own data type.
                foreach (object x in formula.ParsedFormula)
                {
                    Operator operatorT = x as Operator;
                    if (operatorT != null)
                    {
                        // A non-arithmetic operator, such as a comparison, makes the whole formula
                        // a string.
                        if (operatorT.OperatorType != OperatorType.Arithmetic)
                        {
                            return CustomFormulaDataType.String;
                        }

                        // "+" is skipped because it could join strings as well as add numbers; any
                        // other arithmetic operator settles the result as Numeric.
                        if (operatorT.OperatorString != "+")
                        {
                            return CustomFormulaDataType.Numeric;
                        }
                        continue;
                    }

                    IfVariable ifVariable = x as IfVariable;
                    if (ifVariable != null)
                    {
                        // Each branch is re-typed by wrapping its text in brackets and running it
                        // through this same method as a formula of its own.
                        CustomFormulaDataType? dt1 = GetFormulaDataType("[" + ifVariable.ValueIfTrue.StringRepresentation + "]", formulaEngine);
                        CustomFormulaDataType? dt2 = GetFormulaDataType("[" + ifVariable.ValueIfFalse.StringRepresentation + "]", formulaEngine);
                        // For diagnostics only, branches of different types get a second chance:
                        // first from PracticeFormula's diagnostic typing, then by letting an empty
                        // string "" on one side take the type of the other side.
                        if (dt1 != dt2 && forDiagnostics)
                        {
                            PracticeReportMinimalEngine minimalEngine = (PracticeReportMinimalEngine)formulaEngine;
                            CustomFormulaDataType? dt = PracticeFormula.GetIfVariableDataTypeForDiagnostics(ifVariable, minimalEngine);
                            if (dt == null)
                            {
                                // If the true branch is the empty string, the false branch's type
                                // is used; if the false branch is empty, the true branch's type is
                                // used; otherwise no type is chosen and the branches stay
                                // different.
                                dt = ifVariable.ValueIfTrue.StringRepresentation == "\"\""
                                     ? dt2 : ifVariable.ValueIfFalse.StringRepresentation == "\"\""
                                             ? dt1 : (CustomFormulaDataType?)null;
                            }

                            if (dt != null)
                            {
                                dt1 = dt2 = dt;
                            }
                        }

                        // Both branches must agree and not be String. Agreeing Dates settle the
                        // formula as Date at once, agreeing numeric branches let the scan
                        // continue, and anything else makes it a String.
                        if (dt1 != CustomFormulaDataType.String && dt1 == dt2)
                        {
                            if (dt1 == CustomFormulaDataType.Date)
                            {
                                return CustomFormulaDataType.Date;
                            }

                            continue;
                        }
                        return CustomFormulaDataType.String;
                    }

                    if (x is RowVariable)
                    {
                        return null;
                    }

                    // A non-numeric item type decides the result, but a Date only survives if it
                    // is the formula's sole item.
                    CustomFormulaDataType? itemDataType = CustomFieldValueVariable.GetItemDataType(x);
                    if (itemDataType != null && itemDataType != CustomFormulaDataType.Numeric)
                    {
                        return GetFormulaDataType(itemDataType.Value, formula);
                    }
                }
                return CustomFormulaDataType.Numeric;
            }
        }

        /// <summary>
        /// A Date item mixed with other items, e.g. a date plus an operator and a number, is
        /// treated as String; every other type passes through unchanged.
        /// </summary>
        private static CustomFormulaDataType GetFormulaDataType(CustomFormulaDataType dataType, [NotNull] Formula f)
        {
            if (dataType == CustomFormulaDataType.Date && f.ParsedFormula.Count > 1)
            {
                return CustomFormulaDataType.String;
            }
            return dataType;
        }

        /// <summary>
        /// Builds an "is not blank" query filter for text that is exactly one formula holding one
        /// variable with a data column expression. Otherwise it returns null, as it also does when
        /// that variable's data type is unknown.
        /// </summary>
        public static SourceDataFilter GetFilterForIsNotBlank(string rawText, FormulaEngine formulaEngine)
        {
            CommonVariable variable = GetSingleVariableFromSingleFormula(rawText, formulaEngine);
            string dataColumnExpression = variable?.DataColumnExpression;
            CustomFormulaDataType? dataType = string.IsNullOrEmpty(dataColumnExpression) ? null : CustomFieldValueVariable.GetItemDataType(variable);

            if (dataType == null)
            {
                return null;
            }

            // Treats the first and last characters as the enclosing brackets, e.g. "[Client Name]"
            // gives the field name "Client Name".
            string formulaString = rawText.Substring(1, rawText.Length - 2);//strip off surrounding brackets
            SourceDataFilter sourceDataFilter = new SourceDataFilter
                                                {
                                                    FieldName = formulaString
                                                };
            // String columns are compared with <> against '' and get a COALESCE value only when
            // their column expression does not already start with "coalesce(", so the wrapping is
            // never doubled. Other types use a null check instead.
            if (dataType == CustomFormulaDataType.String)
            {
                if (!StringOrdinal.StartsWith(dataColumnExpression, "coalesce("))
                {
                    sourceDataFilter.CoalesceValue = "''";//only string columns need the COALESCE snippet, otherwise this can lead to incorrect query results
                }
                sourceDataFilter.FieldValue = "''";
                sourceDataFilter.ComparisonOperator = "<>";
            }
            else
            {
                sourceDataFilter.FieldValue = "false";
                sourceDataFilter.IsCheckForNull = true;
            }

            return sourceDataFilter;
        }

        /// <summary>
        /// True only when GetSingleVariableFromSingleFormula finds a CommonVariable, so multi-item
        /// formulas and mixed text give false.
        /// </summary>
        public static bool IsSingleFormulaWithSingleVariable(string rawText, FormulaEngine formulaEngine)
        {
            return GetSingleVariableFromSingleFormula(rawText, formulaEngine) != null;
        }

        /// <summary>
        /// Passes false for the last argument, so variables inside IfVariable conditions are
        /// searched too, unlike the two checks below.
        /// </summary>
        public static bool ContainsAnyComposeVariable(string rawText, FormulaEngine formulaEngine)
        {
            return ContainsVariable(rawText, "Compose Description", formulaEngine, false) ||
                   ContainsVariable(rawText, "Compose Sort", formulaEngine, false);
        }

        public static bool ContainsComposeDescriptionVariable(string rawText, FormulaEngine formulaEngine)
        {
            return ContainsVariable(rawText, "Compose Description", formulaEngine, true);
        }

        public static bool ContainsAggregateFunctionVariable(string rawText, FormulaEngine formulaEngine)
        {
            return ContainsVariable(rawText, "Aggregate Function", formulaEngine, true);
        }

        /// <summary>
        /// A null aggregate function is always valid. Otherwise the whole text must sit inside one
        /// formula, whose data columns are loaded before the formula judges the aggregate.
        /// </summary>
        public static bool AggregateFunctionIsValidForQuery(string aggregateFunction,
                                                            string formulaText,
                                                            PracticeFormulaEngine formulaEngine)
        {
            // The text is parsed and disposed even when the null check below returns at once.
            using (TextWithFormulas textAndFormulas = new TextWithFormulas(formulaText, formulaEngine))
            {
                if (aggregateFunction == null)
                {
                    return true;
                }

                if (!textAndFormulas.AllTextWithinOneFormula)
                {
                    return false;
                }

                Formula formula = formulaEngine.LoadDataColumnsForSingleFormula(textAndFormulas);
                return formula.AggregateFunctionIsValidForQuery(aggregateFunction);
            }
        }

        /// <summary>
        /// A null data type (undetermined) counts as not numeric.
        /// </summary>
        public static bool FormulaIsNumericDataType(string formulaText, FormulaEngine formulaEngine, bool forDiagnostics = false)
        {
            CustomFormulaDataType? dataType = GetFormulaDataType(formulaText, formulaEngine, forDiagnostics);
            return dataType == CustomFormulaDataType.Numeric;
        }

        /// <summary>
        /// Types only a single parsed item; when the text does not resolve to one, the result is
        /// false rather than an error.
        /// </summary>
        public static bool SingleParsedFormulaIsNumericDataType(string formulaText, FormulaEngine formulaEngine)
        {
            using (TextWithFormulas textAndFormulas = new TextWithFormulas(formulaText, formulaEngine))
            {
                object singleParsedFormula = CommonVariable.GetSingleParsedFormulaSafely(textAndFormulas, formulaEngine.LanguageInfo);
                return singleParsedFormula != null && PracticeFormula.GetItemDataType(singleParsedFormula) == CustomFormulaDataType.Numeric;
            }
        }

        /// <summary>
        /// Dry-runs every formula in the text so that evaluation problems surface as exceptions to
        /// the caller; nothing is returned. Each formula is re-parsed from its original string,
        /// then IfVariables are evaluated, and other CommonVariables have their data column
        /// expression built before evaluation.
        /// </summary>
        public static void TestFormula(string formulaText, FormulaEngine formulaEngine)
        {
            using (TextWithFormulas textAndFormulas = new TextWithFormulas(formulaText, formulaEngine))
            {
                foreach (Formula formula in textAndFormulas.Formulas)
                {
                    formulaText = formula.OriginalFormulaString;
                    object o = TextWithFormulasUtility.GetSingleParsedFormula(formulaText, formulaEngine);

                    IfVariable ifVariable = o as IfVariable;
                    if (ifVariable != null)
                    {
                        ifVariable.EvaluateVariable();
                        continue;
                    }

                    CommonVariable commonVariable = o as CommonVariable;
                    if (commonVariable != null)
                    {
                        // The data column expression is built first, before EvaluateVariable runs.
                        commonVariable.BuildDataColumnExpressionForced(null);
                        commonVariable.EvaluateVariable();
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes a text box label after its formula changes. The label is replaced by the new
        /// formula's abbreviation only if it still starts with "TextBox" or still equals the old
        /// formula's abbreviation; a label that has been edited any other way is kept.
        /// </summary>
        public static string GetTextBoxText(string textBoxText, string oldFormula, string newFormula, PracticeFormulaEngine formulaEngine)
        {
            if (StringOrdinal.StartsWith(textBoxText, "TextBox") || textBoxText == AbbreviateTextWithFormulas(oldFormula, formulaEngine))
            {
                return AbbreviateTextWithFormulas(newFormula, formulaEngine);
            }
            return textBoxText;
        }

        /// <summary>
        /// Produces a readable short form of the text. Plain text passes through, operators are
        /// spaced out, database variables show table and column names with underscores turned into
        /// spaces, and variables show at most their first parameter in parentheses. For example,
        /// table "Client_Matter" and column "Open_Date" give "Client Matter Open Date".
        /// </summary>
        public static string AbbreviateTextWithFormulas(string rawText, PracticeFormulaEngine formulaEngine)
        {
            if (!CustomFormula.ContainsConventionalFormula(rawText))
            {
                return rawText;
            }

            StringBuilder sb = new StringBuilder();
            using (TextWithFormulas textAndFormulas = new TextWithFormulas(rawText, formulaEngine))
            {
                foreach (object x in textAndFormulas.TextAndFormulas)
                {
                    Formula f = x as Formula;
                    if (f == null)// do not abbreviate the stuff inside the brackets if the formula given to us was compacted
                    {
                        AppendStringItemInTextWithFormulas(x, sb);
                        continue;
                    }

                    // A formula whose only item is explicit text is written without brackets.
                    bool onlyFormulaItem = f.ParsedFormula.Count == 1 && f.ParsedFormula[0] is ExplicitText;//don't add brackets to static text
                    if (!onlyFormulaItem)
                    {
                        sb.Append("[");
                    }
                    foreach (object item in f.ParsedFormula)
                    {
                        Operator op = item as Operator;
                        if (op != null)
                        {
                            InvariantCulture.AppendFormat(sb, " {0} ", op.OperatorString);
                            continue;
                        }

                        ComposeDescriptionVariable cdv = item as ComposeDescriptionVariable;
                        if (cdv != null)
                        {
                            // A compose description is replaced by the abbreviation of its own
                            // original text, with outer brackets removed, so it reads inline.
                            sb.Append(AbbreviateTextWithFormulasNoBrackets(cdv.OriginalFormula.RawText, formulaEngine));
                            continue;
                        }

                        CommonVariable cv = item as CommonVariable;
                        if (cv != null)
                        {
                            DatabaseVariableAttribute dbVariableAttribute = cv.DatabaseVariableAttribute;
                            if (dbVariableAttribute != null)
                            {
                                InvariantCulture.AppendFormat(sb, "{0} {1}", dbVariableAttribute.TableName.Replace("_", " "), dbVariableAttribute.ColumnName.Replace("_", " "));
                                continue;
                            }

                            sb.Append(cv.VariableName);
                            // Only the first parameter is shown. A row variable parameter is left
                            // out unless the variable is a key lookup string variable.
                            if (cv.Parameters.Length > 0)
                            {
                                ParameterItemBase parameter = cv.Parameters[0];
                                string rowText = parameter.StringRepresentation;

                                StringVariable variable = cv as StringVariable;
                                bool isKeyLookup = variable != null && variable.IsKeyLookupVariable;
                                if (rowText.Length > 0 && (parameter.GetType() != typeof(RowVariable) || isKeyLookup))
                                {
                                    // Non-string parameters are bracketed so the recursive call
                                    // parses them as a formula; string parameters stay as text.
                                    rowText = parameter is StringParameter ? rowText : "[" + rowText + "]";//don't add brackets to static text
                                    string abbreviatedRowText = AbbreviateTextWithFormulasNoBrackets(rowText, formulaEngine);
                                    if (isKeyLookup)
                                    {
                                        // For key lookups, " KEY" and " TABLE" are removed from
                                        // the abbreviated parameter text.
                                        abbreviatedRowText = abbreviatedRowText.Replace(" KEY", String.Empty).Replace(" TABLE", String.Empty);
                                    }
                                    InvariantCulture.AppendFormat(sb, "({0})", abbreviatedRowText);
                                }
                            }
                            continue;
                        }

                        Value value = item as Value;
                        if(value != null)
                        {
                            // Numbers are written in plain decimal form rather than exponent
                            // notation.
                            sb.Append(GetDecimalStringFromValue(value));
                            continue;
                        }

                        FormulaItemBase formulaItemBase = item as FormulaItemBase;
                        if (formulaItemBase != null)
                        {
                            sb.Append(formulaItemBase.StringRepresentation);
                        }
                    }
                    if (!onlyFormulaItem)
                    {
                        sb.Append("]");
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Rewrites formulas according to the update list. The list is validated first, so a
        /// malformed or duplicate entry throws before any output is built.
        /// </summary>
        public static string UpdateTextWithFormulas(string rawText, FormulaEngine formulaEngine, ReadOnlyCollection<IUpdateFormula> updateFormulaList)
        {
            UpdateVariable.ValidateList(updateFormulaList);
            return NormalizeTextWithFormulas(rawText, formulaEngine, false, updateFormulaList);
        }

        /// <summary>
        /// Rewrites formulas in canonical form with no updates. enforceEquivalenceTest makes a
        /// failed round-trip check throw instead of quietly falling back to the parsed original.
        /// </summary>
        public static string NormalizeTextWithFormulas(string rawText, FormulaEngine formulaEngine, bool enforceEquivalenceTest = false)
        {
            return NormalizeTextWithFormulas(rawText, formulaEngine, enforceEquivalenceTest, null);
        }

        /// <summary>
        /// Shared worker for normalizing and updating. Text without a conventional formula is
        /// returned untouched. Formula pieces are rebuilt by AppendNormalizedItemsInFormula, and
        /// other pieces are copied by AppendStringItemInTextWithFormulas.
        /// </summary>
        private static string NormalizeTextWithFormulas(string rawText, FormulaEngine formulaEngine, bool enforceEquivalenceTest, ReadOnlyCollection<IUpdateFormula> updateFormulaList)
        {
            if (!CustomFormula.ContainsConventionalFormula(rawText))
            {
                return rawText;
            }

            string normalized;
            using (TextWithFormulas textAndFormulas = new TextWithFormulas(rawText, formulaEngine))
            {
                StringBuilder sb = new StringBuilder();
                foreach (object x in textAndFormulas.TextAndFormulas)
                {
                    if (!AppendNormalizedItemsInFormula(x, sb, updateFormulaList))
                    {
                        AppendStringItemInTextWithFormulas(x, sb);
                    }
                }
                normalized = sb.ToString();
                if (updateFormulaList != null)// if this is an update we cannot verify that the generated formula is equivalent to its source formula
                {
                    return normalized;
                }

                // Round-trip check: the normalized output is parsed again, and its RawText must
                // match the RawText of the first parse.
                using (TextWithFormulas test = new TextWithFormulas(normalized, formulaEngine))
                {
                    if (textAndFormulas.RawText != test.RawText)
                    {
                        // Throws when equivalence is enforced or when
                        // IsLeadReportDeveloperDebugMachine returns true. Otherwise the original
                        // parse's RawText is returned in place of the normalized text.
                        if (enforceEquivalenceTest || PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine())
                        {
                            throw new InvalidOperationException("Failed equivalence test:  " + rawText);
                        }
                        return textAndFormulas.RawText;
                    }
                }
            }
            return normalized;
        }

        /// <summary>
        /// Returns the first error message found, or null if the text is valid or has no
        /// conventional formula. Rule checks on items run before the parser's own errors are
        /// consulted, and any exception thrown while parsing or checking is turned into its
        /// message.
        /// </summary>
        public static string ValidateTextWithFormulas(string rawText, FormulaEngine formulaEngine, string primaryTable, int detailLineCount)
        {
            if (CustomFormula.ContainsConventionalFormula(rawText))
            {
                try
                {
                    using (TextWithFormulas textAndFormulas = new TextWithFormulas(rawText, formulaEngine))
                    {
                        foreach (object x in textAndFormulas.TextAndFormulas)
                        {
                            string s = ValidateItemsInFormula(x, primaryTable, detailLineCount);
                            if (s != null)
                            {
                                return s;
                            }
                        }

                        if (textAndFormulas.FormulaErrors.Length > 0)
                        {
                            return textAndFormulas.FormulaErrors[0].ErrorMessage;
                        }
                    }
                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the text's formula layout with each text piece replaced by "&lt;TEXT&gt;" and each
        /// formula by its original string. It is useful for comparing the structure of two texts
        /// while ignoring their wording.
        /// </summary>
        public static string GetOriginalFormulasAndTextPlaceholders(string rawText, FormulaEngine formulaEngine)
        {
            using (TextWithFormulas textAndFormulas = new TextWithFormulas(rawText, formulaEngine))
            {
                string s = String.Empty;
                foreach (object x in textAndFormulas.TextAndFormulas)
                {
                    Formula formula = x as Formula;
                    if (formula == null)
                    {
                        s = s + "<TEXT>";
                        continue;
                    }

                    s += formula.OriginalFormulaString;
                }
                return s;
            }
        }

        #region Import


        /// <summary>
        /// Returns the formula when the whole text is one non-empty conventional formula, and null
        /// for referencing formulas, plain text, mixed text and empty formulas.
        /// </summary>
        public static Formula GetSingleFormula(string rawText, FormulaEngine formulaEngine)
        {
            if (CustomFormula.ContainsReferencingFormula(rawText))
            {
                return null;
            }

            if (!CustomFormula.ContainsConventionalFormula(rawText))
            {
                return null;
            }

            using (TextWithFormulas textAndFormulas = new TextWithFormulas(rawText, formulaEngine))
            {
                if (textAndFormulas.TextAndFormulas.Length > 1)
                {
                    return null;
                }

                Formula f = textAndFormulas.TextAndFormulas[0] as Formula;
                if (f == null || f.ParsedFormula.Count == 0)
                {
                    return null;
                }

                // Unwraps nesting: while a formula's only item is itself a Formula, the inner one
                // takes its place, so layers of single-item wrapping collapse to the innermost
                // formula.
                while (true)
                {
                    Formula formulaItem = f.ParsedFormula[0] as Formula;
                    if (formulaItem == null ||
                        f.ParsedFormula.Count != 1)
                    {
                        break;
                    }
                    f = formulaItem;
                }
                return f;
            }
        }

        /// <summary>
        /// Null unless the unwrapped formula has exactly one item and that item is a
        /// CommonVariable.
        /// </summary>
        public static CommonVariable GetSingleVariableFromSingleFormula(string rawText, FormulaEngine formulaEngine)
        {
            Formula f = GetSingleFormula(rawText, formulaEngine);
            if (f == null || f.ParsedFormula.Count != 1)
            {
                return null;
            }
            return f.ParsedFormula[0] as CommonVariable;
        }

        /// <summary>
        /// Follows the chain of row variables under a single variable, outermost first. For each
        /// variable, the first RowVariable parameter found is added and becomes the next variable
        /// to inspect, and the walk stops when a variable has none. An empty list results when the
        /// text is not one single-variable formula.
        /// </summary>
        public static List<RowVariable> GetRowVariableParameters(string rawText, FormulaEngine formulaEngine)
        {
            List<RowVariable> parameters = new List<RowVariable>();
            {
                CommonVariable variable = GetSingleVariableFromSingleFormula(rawText, formulaEngine);
                while (variable != null)
                {
                    RowVariable rowVariable = null;
                    for (int parameterIndex = 0; parameterIndex < variable.Parameters.Length; parameterIndex++)
                    {
                        ParameterItemBase parameter = variable.Parameters[parameterIndex];
                        rowVariable = parameter as RowVariable;
                        // Only at parameter index 0, a StringVariable whose name is a key is
                        // looked through, and its own first parameter is taken as the row
                        // variable.
                        if (rowVariable == null &&
                            parameterIndex == 0)//function key lookup
                        {
                            StringVariable sv = parameter as StringVariable;
                            if (sv != null &&
                                sv.VariableNameIsKey)
                            {
                                rowVariable = (RowVariable)sv.Parameters[0];
                            }
                        }

                        if (rowVariable !=null)
                        {
                            parameters.Add(rowVariable);
                            break;
                        }
                    }
                    variable = rowVariable;
                }
            }
            return parameters;
        }

        #endregion Import

        /// <summary>
        /// Abbreviates, then strips the outer bracket pair when the result is a single conventional
        /// formula, so it can be embedded inside a larger abbreviation.
        /// </summary>
        private static string AbbreviateTextWithFormulasNoBrackets(string rawText, PracticeFormulaEngine formulaEngine)
        {
            string abbreviated = AbbreviateTextWithFormulas(rawText, formulaEngine);
            if (!CustomFormula.IsConventionalFormula(abbreviated))
            {
                return abbreviated;
            }
            return abbreviated.Substring(1, abbreviated.Length - 2);
        }

        /// <summary>
        /// Expands exponent notation into plain digits. "1.5E-3": the exponent is 3 and the
        /// mantissa digits are "15", giving "0." + "00" + "15" = "0.0015". "1.5E+3" gives "15"
        /// padded with 3 + 1 - 2 = 2 zeros, i.e. "1500". Strings without "E-" or "E+" are returned
        /// as they are.
        /// </summary>
        private static string GetDecimalStringFromValue(Value value)
        {
            string s = value.StringRepresentation;

            bool isNegative = StringOrdinal.Contains(s, "E-");
            if (isNegative || StringOrdinal.Contains(s, "E+"))
            {
                int index = StringOrdinal.IndexOf(s, isNegative ? "E-" : "E+");
                int exponent = InvariantCulture.ToInt32(s.Substring(index + 2));
                s = s.Substring(0, index).Replace(".", String.Empty);
                s = isNegative ? "0." + new string('0', exponent - 1) + s : s + new string('0', exponent + 1 - s.Length);
            }
            return s;
        }

        /// <summary>
        /// Checks one item against the report's rules and returns the first error message, or null.
        /// A row variable without parameters must be "Firm", "Logged in Staff" or the primary table
        /// name with underscores shown as spaces. Report option variables whose name starts with
        /// "Detail Line" must not take an index above detailLineCount, and obsolete variables are
        /// always rejected.
        /// </summary>
        private static string ValidateItemInFormula(object item, string primaryTable, int detailLineCount)
        {
            VariableBase variableBase = item as VariableBase;
            if (variableBase != null)
            {
                if (item is RowVariable)
                {
                    if (variableBase.Parameters.Length == 0 && variableBase.VariableName != "Firm" && variableBase.VariableName != "Logged in Staff" && variableBase.VariableName != primaryTable.Replace("_", " "))
                    {
                        return StringFormatter.Format(VariableStrings.ErrorFormat_Invalid_Actual_DataSource(variableBase.LanguageInfo), variableBase.VariableName, primaryTable.Replace("_", " "));
                    }
                }
                else if (item is ReportOptionBooleanVariable || item is ReportOptionDateVariable || item is ReportOptionStringVariable)
                {
                    if (StringOrdinal.StartsWith(variableBase.VariableName, "Detail Line"))
                    {
                        // The first parameter is read as the detail line number, e.g. index 4 with
                        // detailLineCount 3 produces the not-supported error.
                        int index = InvariantCulture.ToInt32(variableBase.Parameters[0].StringRepresentation);
                        if (index > detailLineCount)
                        {
                            return variableBase.FormulaEngine.FormatDisplayString(VariableStrings.ErrorFormat_Variable_DetailLine_NotSupported, "[" + variableBase.VariableName + "]", index);
                        }
                    }
                }
                else if (item is ObsoleteVariable || item is ObsoleteDateVariable || item is ObsoleteDecimalVariable)
                {
                    return StringFormatter.Format(VariableStrings.ErrorFormat_Variable_IsObsolete(variableBase.LanguageInfo), "[" + variableBase.VariableName + "]");
                }

                // Variables that pass their own check still have every parameter validated
                // recursively, and the first failure is returned.
                foreach (ParameterItemBase parameter in variableBase.Parameters)
                {
                    string errorMessage = ValidateItemInFormula(parameter, primaryTable, detailLineCount);
                    if (errorMessage != null)
                    {
                        return errorMessage;
                    }
                }
                return null;
            }

            // Non-variable items go to ValidateItemsInFormula, which descends into nested formulas
            // and returns null for anything else.
            return ValidateItemsInFormula(item, primaryTable, detailLineCount);
        }

        private static string ValidateItemsInFormula(object x, string primaryTable, int detailLineCount)
        {
            Formula formula = x as Formula;
            if (formula != null)
            {
                foreach (object item in formula.ParsedFormula)
                {
                    string errorMessage = ValidateItemInFormula(item, primaryTable, detailLineCount);
                    if (errorMessage != null)
                    {
                        return errorMessage;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false for anything that is not a Formula, so the caller can fall back to other
        /// handling. A formula is rewritten with brackets and outer parentheses only where its
        /// parsed form had them.
        /// </summary>
        private static bool AppendNormalizedItemsInFormula(object x, StringBuilder sb, ReadOnlyCollection<IUpdateFormula> updateFormulaList)
        {
            Formula formula = x as Formula;
            if (formula != null)
            {
                bool appendBrackets = formula.ParsedFormula.HasBrackets;
                bool appendParenthesis = formula.ParsedFormula.AllInParentheses;
                AppendNormalizedItemsInFormula(formula.ParsedFormula, sb, updateFormulaList, appendBrackets, appendParenthesis);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the opening brackets and parentheses, each item, then the closing ones in reverse
        /// order, so nesting stays balanced.
        /// </summary>
        private static void AppendNormalizedItemsInFormula(ParsedFormula parsedFormula, StringBuilder sb, ReadOnlyCollection<IUpdateFormula> updateFormulaList, bool appendBrackets, bool appendParentheses)
        {
            sb.Append(appendBrackets ? "[" : String.Empty);//could have formula embedded in text outside of brackets,
            sb.Append(appendParentheses ? "(" : String.Empty);
            foreach (object item in parsedFormula)
            {
                AppendNormalizedItemInFormula(item, sb, updateFormulaList);
            }

            sb.Append(appendParentheses ? ")" : String.Empty);
            sb.Append(appendBrackets ? "]" : String.Empty);
        }

        /// <summary>
        /// Writes one parsed item in canonical form. A nested formula is tried first, then
        /// variables, which may be rewritten by the update list, then literal kinds and operators.
        /// EmptyContainerText writes nothing, and an item of any other type throws
        /// NotSupportedException.
        /// </summary>
        private static void AppendNormalizedItemInFormula(object item, StringBuilder sb, ReadOnlyCollection<IUpdateFormula> updateFormulaList)
        {
            if (AppendNormalizedItemsInFormula(item, sb, updateFormulaList))
            {
                return;
            }

            VariableBase vb = item as VariableBase;
            if (vb != null)
            {
                // AppendChanges may already have written replacement text. SkipVariable means that
                // replacement is complete, and CloseParenthesis means the original variable is
                // written next inside a parenthesis that this code closes.
                UpdateVariable.UpdateInstruction instruction = UpdateVariable.AppendChanges(sb, vb, updateFormulaList);
                if (instruction != UpdateVariable.UpdateInstruction.SkipVariable)
                {
                    sb.Append(vb.VariableName);
                    AppendNormalizedParameters(vb, sb, updateFormulaList);
                    if (instruction == UpdateVariable.UpdateInstruction.CloseParenthesis)
                    {
                        sb.Append(")");
                    }
                }
                return;
            }

            ExplicitText explicitText = item as ExplicitText;
            if (explicitText != null)
            {
                sb.Append(explicitText.StringRepresentation);
                return;
            }

            StringInQuotes stringInQuotes = item as StringInQuotes;
            if (stringInQuotes != null)
            {
                sb.Append(stringInQuotes.StringRepresentation);
                return;
            }

            StringParameter stringParameter = item as StringParameter;
            if (stringParameter != null)
            {
                sb.Append(stringParameter.StringRepresentation);
                return;
            }

            Value value = item as Value;
            if (value != null)
            {
                sb.Append(GetDecimalStringFromValue(value));
                return;
            }

            BooleanValue booleanValue = item as BooleanValue;
            if (booleanValue != null)
            {
                sb.Append(booleanValue.StringRepresentation);
                return;
            }

            Operator op = item as Operator;
            if (op != null)
            {
                InvariantCulture.AppendFormat(sb, " {0} ", op.OperatorString);
                return;
            }

            if (item is EmptyContainerText)
            {
                return;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes "(p1, p2, ...)" only when the variable has parameters; each parameter may be
        /// replaced or dropped by the update list.
        /// </summary>
        private static void AppendNormalizedParameters(VariableBase vb, StringBuilder sb, ReadOnlyCollection<IUpdateFormula> updateFormulaList)
        {
            if (vb.Parameters.Length > 0)
            {
                sb.Append("(");
                int count = 0;
                for (int parameterIndex = 0; parameterIndex < vb.Parameters.Length; parameterIndex++)
                {
                    ParameterItemBase parameter = UpdateVariable.GetParameter(parameterIndex, vb, updateFormulaList);
                    if (parameter != null)
                    {
                        // The comma depends on how many parameters have been written, not on the
                        // index, so dropping the first one does not leave a leading comma:
                        // removing index 1 of (a, b, c) gives "(a, c)".
                        sb.Append((++count == 1) ? String.Empty : ", ");
                        AppendNormalizedItemInFormula(parameter, sb, updateFormulaList);
                    }
                }
                sb.Append(")");
            }
        }

        /// <summary>
        /// Copies a text piece, dropping everything up to and including the last occurrence of the
        /// marker string. Non-string pieces are ignored.
        /// </summary>
        private static void AppendStringItemInTextWithFormulas(object x, StringBuilder sb)
        {
            string s = x as string;
            if (s != null)
            {
                int index = StringOrdinal.LastIndexOf(s, "}}>^>}}");
                if (index != -1)
                {
                    s = s.Substring(index + "}}>^>}}".Length);
                }
                sb.Append(s);
            }
        }

        /// <summary>
        /// Searches every formula in the text for a variable with exactly this name, at any depth
        /// through parameters and nested formulas.
        /// </summary>
        private static bool ContainsVariable(string rawText, string variableName, FormulaEngine formulaEngine, bool ignoreIfVariableConditionParameters)
        {
            if (CustomFormula.ContainsConventionalFormula(rawText))
            {
                using (TextWithFormulas textAndFormulas = new TextWithFormulas(rawText, formulaEngine))
                {
                    foreach (object x in textAndFormulas.TextAndFormulas)
                    {
                        if (FoundVariableInFormula(x, variableName, ignoreIfVariableConditionParameters))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static bool FoundVariableInFormula(object x, string variableName, bool ignoreIfVariableConditionParameters)
        {
            Formula f = x as Formula;
            if (f != null)
            {
                foreach (object item in f.ParsedFormula)
                {
                    if (FoundVariableInItem(item, variableName, ignoreIfVariableConditionParameters))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A variable matches by name; otherwise its parameters are searched, except an
        /// IfVariable's condition when ignoreIfVariableConditionParameters is set. Non-variable
        /// items are searched as formulas.
        /// </summary>
        private static bool FoundVariableInItem(object item, string variableName, bool ignoreIfVariableConditionParameters)
        {
            VariableBase variable = item as VariableBase;
            if (variable != null)
            {
                if (variable.VariableName == variableName)
                {
                    return true;
                }

                ParameterItemBase condition = null;
                if (ignoreIfVariableConditionParameters)//don't descend into condition, concerned with ValueIfTrue/False
                {
                    IfVariable ifVariable = variable as IfVariable;
                    condition = ifVariable == null ? null : ifVariable.Condition;
                }

                foreach (ParameterItemBase parameter in variable.Parameters)
                {
                    // The condition is skipped by reference identity, so only that exact parameter
                    // object is passed over.
                    if (!ReferenceEquals(parameter, condition) && FoundVariableInItem(parameter, variableName, ignoreIfVariableConditionParameters))
                    {
                        return true;
                    }
                }
                return false;
            }
            return FoundVariableInFormula(item, variableName, ignoreIfVariableConditionParameters);
        }

        /// <summary>
        /// Creates an update that wraps a matching variable, whose single row parameter has the
        /// given name, in a call to the new variable.
        /// </summary>
        public static IUpdateFormula PrependVariable(string oldVariableName1, string oldVariableName2, string rowVariableName, string newVariableName)
        {
            return new UpdateVariable(oldVariableName1, oldVariableName2, rowVariableName, newVariableName, true);
        }

        /// <summary>
        /// Creates an update that replaces a matching variable and its single row parameter with
        /// the new variable, which takes the row variable's parameters.
        /// </summary>
        public static IUpdateFormula ReplaceVariable(string oldVariableName1, string oldVariableName2, string rowVariableName, string newVariableName)
        {
            return new UpdateVariable(oldVariableName1, oldVariableName2, rowVariableName, newVariableName, false);
        }

        /// <summary>
        /// Creates an update that inlines a ComposeDescriptionVariable's own original text in place
        /// of the variable.
        /// </summary>
        public static IUpdateFormula ExtractParameter(string oldVariableName1, string oldVariableName2)
        {
            return new UpdateVariable(oldVariableName1, oldVariableName2);
        }

        /// <summary>
        /// Creates an update that passes the parameter at parameterIndex of every variable with
        /// this name through updateParameter.
        /// </summary>
        public static IUpdateFormula ReplaceParameter(string variableName, int parameterIndex, [NotNull] Func<ParameterItemBase, ParameterItemBase> updateParameter)
        {
            return new UpdateVariable(variableName, parameterIndex, updateParameter);
        }

        /// <summary>
        /// Creates an update that drops the parameter at parameterIndex of every variable with this
        /// name.
        /// </summary>
        public static IUpdateFormula RemoveParameter(string variableName, int parameterIndex)
        {
            return new UpdateVariable(variableName, parameterIndex, null);
        }

        /// <summary>
        /// One rewrite instruction. The constructor used and the fields set decide its kind:
        /// parameter update (index of 0 or more), parameter extraction (no row name, no new name,
        /// no prepend), rename (no row name), or a row-qualified replace or prepend.
        /// </summary>
        private class UpdateVariable : IUpdateFormula
        {
            /// <summary>
            /// Tells the writer what to do after AppendChanges: write the variable as is, write it
            /// and close a parenthesis, or skip it because the replacement is already written.
            /// </summary>
            internal enum UpdateInstruction
            {
                None,
                CloseParenthesis,
                SkipVariable,
            }

            private readonly string _oldVariableName1;
            private readonly string _oldVariableName2;
            /// <summary>
            /// When set, the update applies only if the variable's single row parameter has this
            /// name.
            /// </summary>
            private readonly string _rowVariableName;
            /// <summary>
            /// For parameter updates this holds the name of the variable whose parameter changes,
            /// not a new name.
            /// </summary>
            private readonly string _newVariableName;
            private readonly bool _prependVariable;
            /// <summary>
            /// Stays -1 for every kind except parameter updates, which is how IsParameterUpdate
            /// tells them apart.
            /// </summary>
            private readonly int _parameterIndex = -1;
            /// <summary>
            /// Null together with a parameter index means the parameter is removed.
            /// </summary>
            private readonly Func<ParameterItemBase, ParameterItemBase> _replaceParameter;

            private bool IsParameterUpdate => _parameterIndex >= 0;

            private bool IsParameterExtraction => !IsParameterUpdate && _rowVariableName == null && _newVariableName == null && !_prependVariable;

            public string OldVariableName1 => _oldVariableName1;

            /// <summary>
            /// Used for extraction, rename, replace and prepend. oldVariableName2 is an optional
            /// second name that matches as well.
            /// </summary>
            internal UpdateVariable([NotNull] string oldVariableName1, [CanBeNull] string oldVariableName2, string rowVariableName = null, string newVariableName = null, bool prependVariable = false)
            {
                if (oldVariableName1 == null)
                {
                    throw new ArgumentNullException(nameof(oldVariableName1));
                }
                _oldVariableName1 = oldVariableName1;
                _oldVariableName2 = oldVariableName2;
                _rowVariableName = rowVariableName;
                _newVariableName = newVariableName;
                _prependVariable = prependVariable;
            }

            /// <summary>
            /// Used for parameter replacement and removal; negative indexes are rejected.
            /// </summary>
            internal UpdateVariable([NotNull] string variableName, int parameterIndex, Func<ParameterItemBase, ParameterItemBase> replaceParameter = null)
            {
                if (variableName == null)
                {
                    throw new ArgumentNullException(nameof(variableName));
                }

                if (parameterIndex < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(parameterIndex));
                }

                _newVariableName = variableName;
                _parameterIndex = parameterIndex;
                _replaceParameter = replaceParameter;
            }

            /// <summary>
            /// Rejects duplicate targets: Dictionary.Add throws when two updates build the same
            /// key, "Name(index)" for parameter updates or "OldName1(RowName)" otherwise. The
            /// foreach casts every entry, so each one must be an UpdateVariable.
            /// </summary>
            internal static void ValidateList(ReadOnlyCollection<IUpdateFormula> updateFormulaList)
            {
                Dictionary<string, bool> updatedParameters = new Dictionary<string, bool>();
                foreach (UpdateVariable update in updateFormulaList)
                {
                    updatedParameters.Add(update.IsParameterUpdate ? InvariantCulture.Format("{0}({1})", update._newVariableName, update._parameterIndex) : StringFormatter.Format("{0}({1})", update._oldVariableName1, update._rowVariableName), true);
                }
            }

            /// <summary>
            /// Applies the first non-parameter update whose old names match the variable, writing
            /// any replacement text, and returns None when none applies. A row-qualified update
            /// whose row name differs does not end the search, so a later update can still match.
            /// </summary>
            internal static UpdateInstruction AppendChanges(StringBuilder sb, VariableBase vb, ReadOnlyCollection<IUpdateFormula> updateFormulaList)
            {
                if (updateFormulaList != null)
                {
                    foreach (UpdateVariable update in updateFormulaList)
                    {
                        if (!update.IsParameterUpdate)
                        {
                            if (vb.VariableName == update._oldVariableName1 || vb.VariableName == update._oldVariableName2)
                            {
                                if (update.IsParameterExtraction)
                                {
                                    // Extraction is only defined for compose description
                                    // variables; any other matching variable throws.
                                    ComposeDescriptionVariable cdv = vb as ComposeDescriptionVariable;
                                    if (cdv == null)
                                    {
                                        throw new NotSupportedException();
                                    }
                                    // Its original pieces are joined with " + ": text becomes
                                    // quoted strings and formulas are written without brackets,
                                    // with parentheses when they have more than one item. For
                                    // example, "Dear [Client Name]" becomes "Dear " + Client Name.
                                    object[] snippets = cdv.OriginalFormula.TextAndFormulas;
                                    for (int i = 0; i < snippets.Length; ++i)
                                    {
                                        sb.Append(i > 0 ? " + " : String.Empty);
                                        object x = snippets[i];
                                        Formula f = x as Formula;
                                        if (f == null)
                                        {
                                            sb.Append("\"");
                                            AppendStringItemInTextWithFormulas(x, sb);
                                            sb.Append("\"");
                                        }
                                        else
                                        {
                                            AppendNormalizedItemsInFormula(f.ParsedFormula, sb, updateFormulaList, false, f.ParsedFormula.Count > 1);
                                        }
                                    }
                                    return UpdateInstruction.SkipVariable;
                                }

                                // A plain rename writes the new name followed by the variable's
                                // own parameters.
                                if (update._rowVariableName == null)
                                {
                                    sb.Append(update._newVariableName);
                                    AppendNormalizedParameters(vb, sb, updateFormulaList);
                                    return UpdateInstruction.SkipVariable;
                                }

                                // A row-qualified update requires exactly one parameter that is a
                                // RowVariable; otherwise it throws.
                                RowVariable rowVariable = vb.Parameters.Length == 1 ? vb.Parameters[0] as RowVariable : null;
                                if (rowVariable == null)
                                {
                                    throw new NotSupportedException();
                                }

                                if (update._rowVariableName == rowVariable.VariableName)
                                {
                                    sb.Append(update._newVariableName);
                                    // Prepend writes "NewName(" and leaves the original variable
                                    // and its closing parenthesis to the caller, e.g. Name(Client)
                                    // becomes NewName(Name(Client)).
                                    if (update._prependVariable)
                                    {
                                        sb.Append("(");
                                        return UpdateInstruction.CloseParenthesis;
                                    }
                                    // Replace writes the new name with the row variable's
                                    // parameters, so Name(Client(X)) becomes NewName(X).
                                    AppendNormalizedParameters(rowVariable, sb, updateFormulaList);
                                    return UpdateInstruction.SkipVariable;
                                }
                            }
                        }
                    }
                }
                return UpdateInstruction.None;
            }

            /// <summary>
            /// Returns the parameter to write at this index. It is the stored parameter unless a
            /// parameter update names this variable and index; that update returns the replacement
            /// function's result, or null when no function was given, which tells the caller to
            /// drop the parameter.
            /// </summary>
            internal static ParameterItemBase GetParameter(int parameterIndex, VariableBase vb, ReadOnlyCollection<IUpdateFormula> updateFormulaList)
            {
                ParameterItemBase parameter = vb.Parameters[parameterIndex];
                if (updateFormulaList != null)
                {
                    foreach (UpdateVariable update in updateFormulaList)
                    {
                        if (update.IsParameterUpdate &&
                            vb.VariableName == update._newVariableName &&
                            parameterIndex == update._parameterIndex)
                        {
                            if (update._replaceParameter != null)
                            {
                                return update._replaceParameter(parameter);
                            }
                            return null;
                        }
                    }
                }
                return parameter;
            }
        }
    }
}
