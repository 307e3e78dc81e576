/*
 * Builds query and relational expressions as prefix lists. Each Expression wraps one object in
 * Data: either a leaf value (a literal, Symbol, table or prior result) or a SingleList whose first
 * element is an operator Symbol, followed by the Data of the operands. Implicit conversions turn
 * C# literals into leaves, and the builder methods and operators read their operands' Data and
 * wrap a new list in a new Expression. The &, |, +, -, * and / operators and the Union, Rename and
 * Extend builders merge into an operand that already has the same operator, so chained calls give
 * one flat list instead of nested ones. Because ==, !=, < and the other comparison operators build
 * forms rather than answering true or false, null tests here use (object) casts, while
 * Equals(object) and GetHashCode compare Data structurally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TelveTro.Common.Collections;
using TelveTro.Common.PrettyPrinting;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
    /// <summary>
    /// The debugger view prints with a nesting depth of 5 and at most 10 elements per list, so
    /// large trees stay readable in a watch window.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToString(5,10)}")]
    public class Expression
    {
        /// <summary>
        /// Passing an Expression reuses its Data, so wrapping twice does not nest one Expression
        /// inside another. For a subclass built with the protected constructor, that Data is the
        /// subclass instance itself.
        /// </summary>
        public Expression(object data)
        {
            if (data is Expression)
            {
                data = ((Expression) data).Data;
            }

            Data = data;
        }

        /// <summary>
        /// The cast to object picks the general constructor, so the table is stored as a leaf in
        /// Data.
        /// </summary>
        public Expression(System.Data.DataTable data) : this((object)data) { }

        /// <summary>
        /// Setting Data to the instance itself marks a subclass that supplies its own
        /// representation; ToString() checks for this case.
        /// </summary>
        protected Expression() { Data = this; }


        /// <summary>
        /// Pairs a column name with the form that computes it. Let and SummarizeBy turn each pair
        /// into a two-element list (Name DefiningForm), and DefiningForm is used as given, without
        /// unwrapping.
        /// </summary>
        public struct ColumnDefinition
        {
            public readonly Symbol Name;
            public readonly object DefiningForm;

            public ColumnDefinition(Symbol name, object definingForm)
            {
                Name = name;
                DefiningForm = definingForm;
            }
        }


        /// <summary>
        /// Only the constructors assign Data; the builders always produce new instances instead of
        /// changing an existing one.
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// Each access wraps the symbol through the Symbol conversion, so it returns a new
        /// Expression whose Data is that symbol.
        /// </summary>
        public static Expression TrueTable => (Expression) Symbols.TrueTable;
        public static Expression FalseTable => (Expression) Symbols.FalseTable;

        #region DateTime extraction

        /// <summary>
        /// Each of these properties builds a new one-argument form (operator Data) on every access.
        /// They are hidden from the debugger's member list, so inspecting an Expression does not
        /// build them all.
        /// </summary>
        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression Date
            => (Expression) SingleList.Make(Symbols.Date, Data);

        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression Year
            => (Expression) SingleList.Make(Symbols.Year, Data);

        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression Month
            => (Expression) SingleList.Make(Symbols.Month, Data);

        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression Day
            => (Expression) SingleList.Make(Symbols.Day, Data);

        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression DayOfYear
            => (Expression) SingleList.Make(Symbols.DayOfYear, Data);

        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression
            DayOfWeek => (Expression) SingleList.Make(Symbols.DayOfWeek, Data);

        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression
            Hour => (Expression) SingleList.Make(Symbols.Hour, Data);

        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression
            Minute => (Expression) SingleList.Make(Symbols.Minute, Data);

        [NotNull, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public Expression
            Second => (Expression) SingleList.Make(Symbols.Second, Data);

        #endregion DateTime extraction

        /// <summary>
        /// A subclass built with the protected constructor has Data equal to itself, so there is
        /// nothing to print and a fixed marker is returned instead.
        /// </summary>
        public override string ToString()
        {
            // If there is no better string becuase we don't know what this expression's original data structure was, then we just return an identifier here.
            if (Data == this)
                return "{ERROR: Subclass of Expression must override ToString!}";
            else
                return ToString(int.MaxValue, int.MaxValue, false);
        }

        /// <summary>
        /// Invariant culture keeps numbers and dates printed the same whatever the thread culture
        /// is. printLevel limits nesting depth and printLength limits elements per list; circle is
        /// passed through to the pretty printer. The pretty writer is disposed before the text is
        /// read, so anything it writes on closing is included.
        /// </summary>
        public string ToString(int printLevel = int.MaxValue, int printLength = int.MaxValue, bool circle = false)
        {
            using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (PrettyTextWriter prettyTextWriter = PrettyPrinter.LogicalBlock(stringWriter, null, 0, null, null, null, circle, null, null, printLength, printLevel, false, true))
                {
                    prettyTextWriter.WriteObject(Data);
                }

                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// This agrees with Equals: two separately built lists with the same elements get the same
        /// hash from the structural comparer, and a null Data hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (Data == null) return 0;

            if (Data is SingleList) return SingleList.StructuralEqualityComparer.GetHashCode((SingleList) Data);

            return Data.GetHashCode();
        }

        /// <summary>
        /// Lists are compared element by element; any other Data, including null, goes through
        /// object.Equals. Inside this class a call such as Equals(a, b) with two Expressions binds
        /// to the static builder below, not to this method.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Expression objAsExpression))
                return false;

            if (Data is SingleList dataAsList && objAsExpression.Data is SingleList dataObjAsExpressionAsList)
                return SingleList.StructuralEqualityComparer.Equals(dataAsList, dataObjAsExpressionAsList);

            return object.Equals(Data, objAsExpression.Data);
        }

        /// <summary>
        /// Assumes the collection yields exactly Count elements. Elements that are already
        /// Expressions are unwrapped by the constructor, so their Data is stored without an extra
        /// wrapper.
        /// </summary>
        public static Expression[] ToArray<T>(System.Collections.Generic.ICollection<T> elements)
        {
            var result = new Expression[elements.Count];

            var i = 0;
            foreach (T element in elements) result[i++] = new Expression(element);

            return result;
        }

        #region Casts and literals

        /// <summary>
        /// These conversions let literals mix with expressions, as in expr + 1 or x == "a", where
        /// each literal becomes a leaf. An enum is stored boxed, so it keeps its own type.
        /// </summary>
        public static implicit operator Expression(System.DBNull data) { return new Expression(data); }
        public static implicit operator Expression(int data) { return new Expression(data); }
        public static implicit operator Expression(double data) { return new Expression(data); }
        public static implicit operator Expression(string data) { return new Expression(data); }
        public static implicit operator Expression(char data) { return new Expression(data); }
        public static implicit operator Expression(decimal data) { return new Expression(data); }
        public static implicit operator Expression(bool data) { return new Expression(data); }
        public static implicit operator Expression(System.DateTime data) { return new Expression(data); }
        public static implicit operator Expression(System.Enum data) { return new Expression(data); }
        public static implicit operator Expression(System.Guid data) { return new Expression(data); }
        public static implicit operator Expression(SingleList data) { return new Expression(data); }
        public static implicit operator Expression(Symbol data) { return new Expression(data); }

        #endregion Casts and literals

        /// <summary>
        /// Builds (CharacterCount Data).
        /// </summary>
        public Expression CharacterCount() { return (Expression) SingleList.Make(Symbols.CharacterCount, Data); }

        /// <summary>
        /// The type object itself becomes the third element of (Coerce Data type); it is not
        /// unwrapped.
        /// </summary>
        [NotNull]
        public Expression Coerce([NotNull]CommonScalarType type) { return (Expression)SingleList.Make(Symbols.Coerce, Data, type); }

        /// <summary>
        /// Used in a relational context when the table on the left of the lift 'arrow' is known to 
        /// contain a single record and only one column.
        /// To use this expression, the adjacent table to the left must be on the left of a SummarizeBy 
        /// or Extend expression and must conclude most enclosing expression.</summary>
        /// <returns>An expression representing a SingleList that results in a scalar value.</returns>
        [NotNull]
        public Expression Scalar() { return (Expression) SingleList.Make(Symbols.Scalar, Data); }
        /// <summary>
        /// Used in a relational context when the table on the left of the lift 'arrow' is known to 
        /// contain a single record.  
        /// To use this expression, the adjacent table to the left must be on the left of a SummarizeBy 
        /// or Extend expression and must conclude most enclosing expression.</summary>
        /// <returns>An expression representing a SingleList that results in a scalar value.</returns>
        [NotNull]
        public Expression Scalar([CanBeNull] FieldReference column)
        {
            // The cast to object is needed because == on Expression builds a form. A null column
            // gives the same single-argument form as Scalar().
            if ((object) column == null) return (Expression) SingleList.Make(Symbols.Scalar, Data); 
            return (Expression)SingleList.Make(Symbols.Scalar, Data, column.Data);
        }

        /// <summary>Performs a case-insensitive search of string <paramref name="search"/> within expression.</summary>
        public Expression StringIndexOf(Expression search)
        {
            // Builds (StringIndexOf Data search); the cast avoids the overloaded ==, which would
            // build a form instead of testing for null.
            if ((object) search == null) throw new System.ArgumentNullException(nameof(search));
            return (Expression) SingleList.Make(Symbols.StringIndexOf, Data, search.Data);
        }

        /// <summary>Performs a case-insensitive search of string <paramref name="search"/> within expression
        /// starting at zero-based <paramref name="start"/> character.</summary>
        public Expression StringIndexOf(Expression search, Expression start)
        {
            // Both arguments are checked with object casts for the same reason; the result is
            // (StringIndexOf Data search start).
            if ((object) search == null) throw new System.ArgumentNullException(nameof(search));
            if ((object) start == null) throw new System.ArgumentNullException(nameof(start));
            
            return (Expression) SingleList.Make(Symbols.StringIndexOf, Data, search.Data, start.Data);
        }

        /// <summary>Returns zero-based offset substring of length characters starting at <paramref name="start"/></summary>
        public Expression Substring(Expression start)
        {
            // Builds (Substring Data start).
            return (Expression) SingleList.Make(Symbols.Substring, Data, start.Data);
        }

        /// <summary>Returns substring of <paramref name="length"/> characters starting with zero-based offset <paramref name="start"/></summary>
        public Expression Substring(Expression start, Expression length)
        {
            // Builds (Substring Data start length).
            return (Expression) SingleList.Make(Symbols.Substring, Data, start.Data, length.Data);
        }

        /// <summary>
        /// Builds (Replace Data from to).
        /// </summary>
        public Expression Replace(Expression from, Expression to)
        {
            return (Expression) SingleList.Make(Symbols.Replace, Data, from.Data, to.Data);
        }

        /// <summary>
        /// Push puts each item at the front of the list, so the items are pushed in reverse: the
        /// result reads (Like Data pattern).
        /// </summary>
        public Expression Like(Expression pattern)
        {
            var result = SingleList.EmptyList;
            SingleList.Push(pattern.Data, ref result);
            SingleList.Push(Data, ref result);
            SingleList.Push(Symbols.Like, ref result);
            return (Expression) result;
        }

        /// <summary>
        /// Items are pushed in reverse again, giving (Like Data pattern escape).
        /// </summary>
        public Expression Like(Expression pattern, Expression escape)
        {
            var result = SingleList.EmptyList;
            SingleList.Push(escape.Data, ref result);
            SingleList.Push(pattern.Data, ref result);
            SingleList.Push(Data, ref result);
            SingleList.Push(Symbols.Like, ref result);
            return (Expression) result;
        }

        /// <summary>
        /// The cast is required: without it, passing the array would bind to this same params
        /// overload and call it again without end.
        /// </summary>
        public Expression In(params Expression[] values) { return In((System.Collections.Generic.IEnumerable<Expression>) values); }

        /// <summary>
        /// The values are turned into one list of their Data and handed to MakeAppend after the In
        /// operator and the subject.
        /// </summary>
        public Expression In(System.Collections.Generic.IEnumerable<Expression> values)
        {
            return (Expression) SingleList.MakeAppend(Symbols.In, Data, ExprsToList(values));
        }

        /// <summary>
        /// Wraps the In form as (Not (In ...)); there is no separate NotIn operator.
        /// </summary>
        public Expression NotIn(params Expression[] values) { return !In(values); }


        /// <summary>
        /// Collate a string.
        /// </summary>
        /// <param name="collationName">The name of an SQLite collation</param>
        public Expression Collate(string collationName)
        {
            // Null and empty names are rejected; the name is stored as a raw string leaf.
            if (string.IsNullOrEmpty(collationName)) throw new ArgumentNullException(nameof(collationName), Translate.DeveloperInfo("May not be null or empty."));
            return (Expression) SingleList.Make(Symbols.Collate, Data, collationName);
        }

        #region DateTime decomposition

        /// <summary>
        /// The amount comes before the subject here, as in (AddYears years Data), which is the
        /// reverse of most instance builders in this class. The other Add* methods below use the
        /// same order.
        /// </summary>
        [NotNull]
        public Expression AddYears([NotNull] Expression years) { return (Expression) SingleList.Make(Symbols.AddYears, years.Data, Data); }

        [NotNull]
        public Expression AddMonths([NotNull] Expression months) { return (Expression) SingleList.Make(Symbols.AddMonths, months.Data, Data); }

        [NotNull]
        public Expression AddDays([NotNull] Expression days) { return (Expression) SingleList.Make(Symbols.AddDays, days.Data, Data); }

        [NotNull]
        public Expression AddHours([NotNull] Expression hours) { return (Expression) SingleList.Make(Symbols.AddHours, hours.Data, Data); }

        [NotNull]
        public Expression AddMinutes([NotNull] Expression minutes) { return (Expression) SingleList.Make(Symbols.AddMinutes, minutes.Data, Data); }

        [NotNull]
        public Expression AddSeconds([NotNull] Expression seconds) { return (Expression) SingleList.Make(Symbols.AddSeconds, seconds.Data, Data); }

        /// <summary>
        /// The result is AddDays(-((7 - ((7 + w) - d) % 7) % 7)), where w is weekStartsOn and d is
        /// the DayOfWeek form. The int parts combine with the expression through the implicit int
        /// conversion. Example with d numbered as System.DayOfWeek does, w = Monday (1) and a
        /// Wednesday (3): (8 - 3) % 7 = 5, 7 - 5 = 2, and 2 % 7 = 2, so the result is AddDays(-2).
        /// On a Monday, (8 - 1) % 7 = 0 and 7 - 0 = 7, which the outer remainder turns into 0 days.
        /// </summary>
        public Expression FirstDateOfWeek(System.DayOfWeek weekStartsOn)
        {
            return AddDays(-Remainder(7 - Remainder(checked(7 + (int) weekStartsOn) - DayOfWeek, 7), 7));
        }

        #endregion DateTime decomposition

        /// <summary>
        /// Builds (DateDiffDays startDate endDate).
        /// </summary>
        public static Expression DateDiffDays(Expression startDate, Expression endDate)
        {
            return (Expression) SingleList.Make(Symbols.DateDiffDays, startDate.Data, endDate.Data);
        }

        /// <summary>
        /// Builds (Let ((name form) ...) body), with the definitions gathered into one nested list
        /// in the order given.
        /// </summary>
        public static Expression Let(
            System.Collections.Generic.IEnumerable<ColumnDefinition> defs,
            Expression body)
        {
            return (Expression) SingleList.Make(
                Symbols.Let,
                defs.Select(def => SingleList.Make(def.Name, def.DefiningForm)).ToSingleList(),
                body.Data);
        }

        /// <summary>
        /// Builds (Add e1 e2 ...) exactly as given; unlike the + operator, it does not flatten
        /// nested Add forms. An empty call gives (Add).
        /// </summary>
        public static Expression Add(params Expression[] exprs)
        {
            return (Expression) SingleList.Prepend(Symbols.Add, ExprsToList(exprs));
        }

        /// <summary>
        /// Builds (Subtract expr1 e2 ...). With no further arguments it gives (Subtract expr1),
        /// which unary minus uses for negation.
        /// </summary>
        public static Expression Subtract(Expression expr1, params Expression[] exprs)
        {
            return (Expression) SingleList.Prepend(Symbols.Subtract, SingleList.Prepend(expr1.Data, ExprsToList(exprs)));
        }

        public static Expression Multiply(params Expression[] exprs)
        {
            return (Expression) SingleList.Prepend(Symbols.Multiply, ExprsToList(exprs));
        }

        /// <summary>
        /// Builds (Divide expr1 e2 ...), with expr1 kept in front.
        /// </summary>
        public static Expression Divide(Expression expr1, params Expression[] exprs)
        {
            return (Expression) SingleList.Prepend(Symbols.Divide, SingleList.Prepend(expr1.Data, ExprsToList(exprs)));
        }

        /// <summary>
        /// Builds (Remainder dividend divisor); the % operator comes here.
        /// </summary>
        public static Expression Remainder(Expression dividend, Expression divisor)
        {
            return (Expression) SingleList.Make(Symbols.Remainder, dividend.Data, divisor.Data);
        }

        /// <summary>
        /// Builds (IsNull expr).
        /// </summary>
        public static Expression IsNull(Expression expr) { return (Expression) SingleList.Make(Symbols.IsNull, expr.Data); }

        public Expression IsNull() { return IsNull(this); }

        /// <summary>
        /// Gives (Not (IsNull expr)).
        /// </summary>
        public static Expression IsNotNull(Expression expr) { return !IsNull(expr); }

        public Expression IsNotNull() { return !IsNull(this); }

        /// <summary>
        /// Builds (Exists expr).
        /// </summary>
        public static Expression Exists(Expression expr)
        {
            var result = SingleList.Make(Symbols.Exists, expr.Data);

            return (Expression) result;
        }

        public static Expression NotExists(Expression expr) { return !Exists(expr); }

        /// <summary>
        /// The remaining pairs form the tail, and result1, predicate1 and Case are pushed onto its
        /// front in reverse. This gives (Case predicate1 result1 p2 r2 ...). Only nulls are checked
        /// here, not the number of clausePairs.
        /// </summary>
        public static Expression Case(Expression predicate1, Expression result1, params Expression[] clausePairs)
        {
            if ((object) predicate1 == null) throw new ArgumentNullException(nameof(predicate1));
            if ((object) result1 == null) throw new ArgumentNullException(nameof(result1));
            if (clausePairs == null) throw new ArgumentNullException(nameof(clausePairs));

            var arguments = clausePairs.Select(x => x.Data).ToSingleList();
            SingleList.Push(result1.Data, ref arguments);
            SingleList.Push(predicate1.Data, ref arguments);
            SingleList.Push(Symbols.Case, ref arguments);
            return (Expression) arguments;
        }

        /// <summary>
        /// Needs a non-zero even count of alternating predicates and results: 4 expressions pass,
        /// while 0 or 3 throw. The list is (Case p1 r1 p2 r2 ...).
        /// </summary>
        public static Expression Case(System.Collections.Generic.ICollection<Expression> clausePairs)
        {
            if (clausePairs == null) throw new ArgumentNullException(nameof(clausePairs));
            int expressionCount = clausePairs.Count();

            if (expressionCount == 0 || (expressionCount & 1) != 0)
                throw new ArgumentOutOfRangeException(nameof(clausePairs), Translate.DeveloperInfo("Case requires an even-numbered, non-zero number of expressions"));

            SingleList arguments = clausePairs.Select(x => x.Data).ToSingleList();
            SingleList.Push(Symbols.Case, ref arguments);
            return new Expression(arguments);
        }

        /// <summary>
        /// The literal true becomes the predicate of a final catch-all clause: (Case predicate
        /// thenResult true elseResult).
        /// </summary>
        public static Expression IfThenElse(Expression predicate, Expression thenResult, Expression elseResult)
        {
            return Case(predicate, thenResult, true, elseResult);
        }

        /// <summary>
        /// The signature requires at least two operands. The rest are converted first, then expr2,
        /// expr1 and the operator are pushed in front, giving (Coalesce expr1 expr2 ...).
        /// </summary>
        public static Expression Coalesce(Expression expr1, Expression expr2, params Expression[] exprs)
        {
            var result = ExprsToList(exprs);
            SingleList.Push(expr2.Data, ref result);
            SingleList.Push(expr1.Data, ref result);
            SingleList.Push(Symbols.Coalesce, ref result);
            return (Expression) result;
        }

        /// <summary>
        /// Builds (Count) with no operand.
        /// </summary>
        public static Expression Count() { return (Expression) SingleList.Make(Symbols.Count); }

        public static Expression Max(Expression expr) { return (Expression) SingleList.Make(Symbols.Max, expr.Data); }

        public static Expression Min(Expression expr) { return (Expression) SingleList.Make(Symbols.Min, expr.Data); }

        public static Expression Sum(Expression expr) { return (Expression) SingleList.Make(Symbols.Sum, expr.Data); }

        /// <summary>
        /// Builds an (Equal expr1 expr2) form rather than comparing; the == operator forwards here,
        /// so a == b never gives a bool.
        /// </summary>
        public static Expression Equals(Expression expr1, Expression expr2)
        {
            return (Expression) SingleList.Make(Symbols.Equal, expr1.Data, expr2.Data);
        }

        public static Expression NotEquals(Expression expr1, Expression expr2)
        {
            // Builds (NotEqual expr1 expr2); the != operator forwards here.
            return (Expression) SingleList.Make(Symbols.NotEqual, expr1.Data, expr2.Data);
        }


        public static Expression LessThan(Expression expr1, Expression expr2)
        {
            return (Expression) SingleList.Make(Symbols.LessThan, expr1.Data, expr2.Data);
        }


        public static Expression GreaterThan(Expression expr1, Expression expr2)
        {
            return (Expression) SingleList.Make(Symbols.GreaterThan, expr1.Data, expr2.Data);
        }


        public static Expression LessThanEquals(Expression expr1, Expression expr2)
        {
            return (Expression) SingleList.Make(Symbols.LessThanEqual, expr1.Data, expr2.Data);
        }

        public static Expression GreaterThanEquals(Expression expr1, Expression expr2)
        {
            return (Expression) SingleList.Make(Symbols.GreaterThanEqual, expr1.Data, expr2.Data);
        }

        /// <summary>
        /// Folds with &amp;=, and the &amp; operator treats null as identity. So a null or empty
        /// input returns null, and one element comes back unchanged. Example: And(a, b, c) goes
        /// null &amp; a = a, then a &amp; b = (And a b), then (And a b) &amp; c = (And a b c)
        /// through flattening.
        /// </summary>
        public static Expression And(System.Collections.Generic.IEnumerable<Expression> exprs)
        {
            if (exprs == null) return null;
            Expression result = null;

            foreach (Expression expr in exprs) result &= expr;

            return result;
        }

        /// <summary>
        /// The cast selects the IEnumerable overload; passing the array directly would call this
        /// overload again.
        /// </summary>
        public static Expression And(params Expression[] exprs) { return And((System.Collections.Generic.IEnumerable<Expression>) exprs); }

        /// <summary>
        /// Works like And: null or empty input gives null, and the items are combined by | into one
        /// flat (Or ...).
        /// </summary>
        public static Expression Or(System.Collections.Generic.IEnumerable<Expression> exprs)
        {
            if (exprs == null) return null;
            Expression result = null;

            foreach (Expression expr in exprs) result |= expr;

            return result;
        }

        public static Expression Or(params Expression[] exprs) { return Or((System.Collections.Generic.IEnumerable<Expression>) exprs); }

        /// <summary>
        /// Expands to (Or (And A (Not B)) (And (Not A) B)), so each operand's Data appears twice in
        /// the tree.
        /// </summary>
        public static Expression Xor(Expression booleanExpressionA, Expression booleanExpressionB)
        {
            return (booleanExpressionA & !booleanExpressionB) |
                (!booleanExpressionA & booleanExpressionB);
        }

        public static Expression Union(params Expression[] exprs) { return Union((System.Collections.Generic.IEnumerable<Expression>) exprs); }

        /// <summary>
        /// Operands that are already Union forms are spliced in one level deep. Example: Union(x,
        /// (Union y z)) gives (Union x y z).
        /// </summary>
        public static Expression Union(System.Collections.Generic.IEnumerable<Expression> exprs)
        {
            return (Expression) SingleList.Prepend(
                Symbols.Union,
                FlattenAssociativeArguments(Symbols.Union, exprs.Select(x => x.Data)).ToSingleList());
        }

        /// <summary>
        /// Only a non-empty list whose first element equals op is opened up, and only its direct
        /// operands are yielded; deeper nesting stays as it is. Inside the branch, the pattern
        /// variable named SingleList hides the type name, so SingleList.Rest reads that list.
        /// </summary>
        static System.Collections.Generic.IEnumerable<object> FlattenAssociativeArguments(Symbol op, System.Collections.Generic.IEnumerable<object> args)
        {
            foreach (object arg in args)
                if (arg is SingleList SingleList && !SingleList.IsEmpty() && SingleList.First == op)
                    foreach (object restArg in SingleList.Rest)
                        yield return restArg;
                else
                    yield return arg;
        }

        /// <summary>
        /// The PriorResult object is stored as a leaf in Data.
        /// </summary>
        public static Expression PriorResult(string tableName, System.Collections.Generic.IEnumerable<FieldReference> columns) { return new Expression(new PriorResult(tableName, columns)); }

        public static Expression PriorResult(string tableName, params FieldReference[] columns) { return new Expression(new PriorResult(tableName, columns)); }



        #region Operators

        /// <summary>
        /// Builds (Not expr) with no double-negation simplification, so !!x gives (Not (Not x)).
        /// </summary>
        public static Expression operator !(Expression expr) { return (Expression) SingleList.Make(Symbols.Not, expr.Data); }

        /// <summary>
        /// A null operand returns the other one, which lets And and the &amp;= folds start from
        /// null. Two nulls return null.
        /// </summary>
        public static Expression operator &(Expression left, Expression right)
        {
            if ((object) left == null) return right;
            if ((object) right == null) return left;
            return MakeSimplifiedCommutativeBinaryExpression(Symbols.And, left, right);
        }

        /// <summary>
        /// Same null identity as &amp;, which the Or fold relies on.
        /// </summary>
        public static Expression operator |(Expression left, Expression right)
        {
            if ((object) left == null) return right;
            if ((object) right == null) return left;
            return MakeSimplifiedCommutativeBinaryExpression(Symbols.Or, left, right);
        }

        /// <summary>
        /// There is no null handling here: a null operand throws when its Data is read. Nested Add
        /// forms merge, as in a + (Add b c), which gives (Add a b c).
        /// </summary>
        public static Expression operator +(Expression left, Expression right)
        {
            return MakeSimplifiedCommutativeBinaryExpression(Symbols.Add, left, right);
        }

        /// <summary>
        /// A right operand (Add b c) is absorbed, as in a - (Add b c) → (Subtract a b c), which
        /// keeps a - (b + c). A left (Subtract a b) with two or more operands is extended:
        /// (Subtract a b) - c → (Subtract a b c). A one-operand (Subtract a) means negation, so it
        /// stays nested: (Subtract (Subtract a) c).
        /// </summary>
        public static Expression operator -(Expression left, Expression right)
        {
            return MakeSimplifiedNonCommutativeBinaryExpression(Symbols.Subtract, Symbols.Add, left, right);
        }

        /// <summary>
        /// Negation is the one-operand form (Subtract expr).
        /// </summary>
        public static Expression operator -(Expression expr) { return Subtract(expr); }

        public static Expression operator *(Expression left, Expression right)
        {
            return MakeSimplifiedCommutativeBinaryExpression(Symbols.Multiply, left, right);
        }

        /// <summary>
        /// Mirrors subtraction with Multiply as the complement: a / (Multiply b c) gives (Divide a
        /// b c), and (Divide a b) / c gives (Divide a b c).
        /// </summary>
        public static Expression operator /(Expression left, Expression right)
        {
            return MakeSimplifiedNonCommutativeBinaryExpression(Symbols.Divide, Symbols.Multiply, left, right);
        }

        /// <summary>
        /// Forwards to Remainder; it does not flatten.
        /// </summary>
        public static Expression operator %(Expression dividend, Expression divisor) { return Remainder(dividend, divisor); }


        /// <summary>
        /// Returns a form rather than a bool, which is why null tests in this class cast to object
        /// first.
        /// </summary>
        public static Expression operator ==([NotNull] Expression left, [NotNull] Expression right) { return Equals(left, right); }


        public static Expression operator !=([NotNull] Expression left, [NotNull] Expression right) { return NotEquals(left, right); }

        public static Expression operator <(Expression left, Expression right) { return LessThan(left, right); }

        public static Expression operator >(Expression left, Expression right) { return GreaterThan(left, right); }

        public static Expression operator <=(Expression left, Expression right) { return LessThanEquals(left, right); }

        public static Expression operator >=(Expression left, Expression right) { return GreaterThanEquals(left, right); }

        #endregion Operators

        // The left-hand side of the pipe is assumed to be a relation.

        public Expression Drop(params FieldReference[] columns) { return Drop((System.Collections.Generic.IEnumerable<FieldReference>) columns); }

        /// <summary>
        /// The field list is converted first, then the subject and operator are pushed in front:
        /// (Drop Data f1 f2 ...).
        /// </summary>
        public Expression Drop(System.Collections.Generic.IEnumerable<FieldReference> columns)
        {
            var arguments = FieldsToList(columns);
            SingleList.Push(Data, ref arguments);
            SingleList.Push(Symbols.Drop, ref arguments);
            return (Expression) arguments;
        }

        public Expression DropAllBut(params FieldReference[] columns) { return DropAllBut((System.Collections.Generic.IEnumerable<FieldReference>) columns); }

        /// <summary>
        /// Same layout as Drop: (DropAllBut Data f1 f2 ...).
        /// </summary>
        public Expression DropAllBut(System.Collections.Generic.IEnumerable<FieldReference> columns)
        {
            var arguments = FieldsToList(columns);
            SingleList.Push(Data, ref arguments);
            SingleList.Push(Symbols.DropAllBut, ref arguments);
            return (Expression) arguments;
        }

        /// <summary>
        /// Unlike Drop, the join fields stay together as one nested list in the last position:
        /// (Join Data rhs (f1 f2 ...)).
        /// </summary>
        public Expression Join(Expression rhs, params FieldReference[] fields)
        {
            return (Expression) SingleList.Make(Symbols.Join, Data, rhs.Data, FieldsToList(fields));
        }

        public Expression Join(Expression rhs, System.Collections.Generic.IEnumerable<FieldReference> fields)
        {
            return (Expression) SingleList.Make(Symbols.Join, Data, rhs.Data, FieldsToList(fields));
        }

        /// <summary>
        /// Same layout as Join: (LeftJoin Data rhs (fields)).
        /// </summary>
        public Expression LeftJoin(Expression rhs, params FieldReference[] fields)
        {
            return (Expression) SingleList.Make(Symbols.LeftJoin, Data, rhs.Data, FieldsToList(fields));
        }

        public Expression LeftJoin(Expression rhs, System.Collections.Generic.IEnumerable<FieldReference> fields)
        {
            return (Expression) SingleList.Make(Symbols.LeftJoin, Data, rhs.Data, FieldsToList(fields));
        }

        /// <summary>
        /// Same layout as Join: (RightJoin Data rhs (fields)).
        /// </summary>
        public Expression RightJoin(Expression rhs, params FieldReference[] fields)
        {
            return (Expression) SingleList.Make(Symbols.RightJoin, Data, rhs.Data, FieldsToList(fields));
        }

        public Expression RightJoin(Expression rhs, System.Collections.Generic.IEnumerable<FieldReference> fields)
        {
            return (Expression) SingleList.Make(Symbols.RightJoin, Data, rhs.Data, FieldsToList(fields));
        }

        /// <summary>
        /// Same layout as Join: (FullOuterJoin Data rhs (fields)).
        /// </summary>
        public Expression FullOuterJoin(Expression rhs, params FieldReference[] fields)
        {
            return (Expression) SingleList.Make(Symbols.FullOuterJoin, Data, rhs.Data, FieldsToList(fields));
        }

        public Expression FullOuterJoin(Expression rhs, System.Collections.Generic.IEnumerable<FieldReference> fields)
        {
            return (Expression) SingleList.Make(Symbols.FullOuterJoin, Data, rhs.Data, FieldsToList(fields));
        }


        /// <summary>
        /// Goes through the flattening Union, so a.Union(b).Union(c) gives one (Union a b c).
        /// </summary>
        public Expression Union(Expression rhs) { return Union(new[] {this, rhs}); }

        /// <summary>
        /// A null predicate returns this unchanged, so an optional filter such as the null from And
        /// over an empty list can be passed straight through.
        /// </summary>
        public Expression Restrict(Expression booleanExpr)        
        {
            if ((object) booleanExpr == null) return this;
            return (Expression) SingleList.Make(Symbols.Restrict, Data, booleanExpr.Data);
        }

        /// <summary>
        /// The array is checked before the cast, which selects the IEnumerable overload instead of
        /// calling this one again.
        /// </summary>
        public Expression Rename([NotNull] params FieldReference[] names)
        {
            if (names == null) throw new ArgumentNullException(nameof(names));
            return Rename((System.Collections.Generic.IEnumerable<FieldReference>) names);
        }

        /// <summary>
        /// Names come as old, new pairs. For example (a, b, c, d) gives (a b) and (c d), while an
        /// odd count or a null name throws. Pairs are pushed in reverse and then reversed back into
        /// input order. Each pair uses the field's Sym, not its Data.
        /// </summary>
        public Expression Rename([NotNull] System.Collections.Generic.IEnumerable<FieldReference> names)
        {
            if (names == null) throw new ArgumentNullException(nameof(names));
            var arguments = SingleList.EmptyList;

            using (var e = names.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var oldName = e.Current;
                    if ((object) oldName == null) throw new ArgumentException("Null old column name in Rename.");

                    if (!e.MoveNext()) throw new ArgumentException(Translate.DeveloperInfo("Expression.Rename() requires an even number of column names."), nameof(names));
                    if ((object) e.Current == null) throw new ArgumentException("Null new column name in Rename.");

                    SingleList.Push(SingleList.Make(oldName.Sym, e.Current.Sym), ref arguments);
                }
            }

            return AppendToOperatorOrMakeAppend(this, Symbols.Rename, arguments.ReverseDestructively().ToSingleList());
        }

        /// <summary>
        /// If the subject is already a form with this operator, the new arguments are appended to
        /// it. So x.Rename(a, b).Rename(c, d) gives (Rename x (a b) (c d)) instead of two nested
        /// renames.
        /// </summary>
        private static Expression AppendToOperatorOrMakeAppend(Expression expr, Symbol op, SingleList arguments)
        {
            var subject = expr.Data;
            if (subject is SingleList oSubject && oSubject.First == op) return (Expression) SingleList.Append(oSubject, arguments);

            return (Expression) SingleList.MakeAppend(op, subject, arguments);
        }

        /// <summary>
        /// Builds (Redefine Data name definingExpr).
        /// </summary>
        public Expression Redefine(FieldReference name, Expression definingExpr)
        {
            return (Expression) SingleList.Make(Symbols.Redefine, Data, name.Data, definingExpr.Data);
        }

        /// <summary>
        /// Both prefixes are stored as raw strings: (Prefix Data oldPrefix newPrefix).
        /// </summary>
        public Expression Prefix(string oldPrefix, string newPrefix)
        {
            return (Expression) SingleList.Make(Symbols.Prefix, Data, oldPrefix, newPrefix);
        }

        /// <summary>
        /// The cast selects the IEnumerable overload; unlike Limit, Quota does not validate its
        /// arguments.
        /// </summary>
        public Expression Quota(int targetRecordCount, params OrderingListElement[] order)
        {
            return Quota(targetRecordCount, (System.Collections.Generic.IEnumerable<OrderingListElement>) order);
        }

        /// <summary>
        /// Ordering elements are converted first, then the count, subject and operator are pushed
        /// in front: (Quota Data count o1 o2 ...).
        /// </summary>
        public Expression Quota(int targetRecordCount, System.Collections.Generic.IEnumerable<OrderingListElement> order)
        {
            var arguments = OrderingListElement.SequenceToSingleList(order);
            SingleList.Push(targetRecordCount, ref arguments);
            SingleList.Push(Data, ref arguments);
            SingleList.Push(Symbols.Quota, ref arguments);
            return (Expression) arguments;
        }

        /// <summary>
        /// Arrays implement ICollection, so the cast selects the checked overload below.
        /// </summary>
        public Expression Limit(int targetRecordCount, params OrderingListElement[] order)
        {
            return Limit(targetRecordCount, (System.Collections.Generic.ICollection<OrderingListElement>) order);
        }

        /// <summary>
        /// Requires a count of at least 1 and a first ordering element that is not null;
        /// FirstOrDefault gives null for both an empty collection and a null first element. The
        /// layout matches Quota: (Limit Data count o1 ...).
        /// </summary>
        public Expression Limit(int targetRecordCount, [NotNull] System.Collections.Generic.ICollection<OrderingListElement> order)
        {
            if (targetRecordCount < 1) throw new ArgumentOutOfRangeException(nameof(targetRecordCount), Translate.DeveloperInfo("Limit must be greater than zero records."));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (order.FirstOrDefault() == null) throw new ArgumentOutOfRangeException(nameof(order), Translate.DeveloperInfo("At least one sort-value expression must be specified."));

            var arguments = OrderingListElement.SequenceToSingleList(order);
            SingleList.Push(targetRecordCount, ref arguments);
            SingleList.Push(Data, ref arguments);
            SingleList.Push(Symbols.Limit, ref arguments);
            return (Expression) arguments;
        }

        /// <summary>
        /// Pairs the expression with the ascending direction symbol for Quota and Limit.
        /// </summary>
        public static OrderingListElement Ascending(Expression expr) { return new OrderingListElement(expr, Symbols.Ascending); }

        /// <summary>
        /// Inclusive on both ends: (And (GreaterThanEqual this begin) (LessThanEqual this end)), so
        /// this expression's Data appears twice.
        /// </summary>
        public Expression Between(Expression begin, Expression end) { return (this >= begin) & (this <= end); }

        /// <summary>
        /// Pairs the expression with the descending direction symbol.
        /// </summary>
        public static OrderingListElement Descending(Expression expr)
        {
            return new OrderingListElement(expr, Symbols.Descending);
        }

        /// <summary>
        /// If Data is already a non-empty Extend form, the new (name expr) pair is appended as one
        /// more element. So x.Extend(a, e1).Extend(b, e2) gives (Extend x (a e1) (b e2)). Otherwise
        /// a new (Extend Data (name expr)) is built.
        /// </summary>
        public Expression Extend(FieldReference name, Expression expr)
        {
            var definition = SingleList.Make(name.Data, expr.Data);

            var dataAsList = Data as Collections.SingleList;
            if (dataAsList != null && !dataAsList.IsEmpty() && dataAsList.First == Symbols.Extend)
                return (Expression) SingleList.Append(dataAsList, SingleList.Make(definition));

            return (Expression) SingleList.Make(
                Symbols.Extend,
                Data,
                SingleList.Make(name.Data, expr.Data));
        }

        /// <summary>
        /// The grouping fields become one nested list of symbols right after the subject. Each
        /// aggregating column becomes a (name form) pair, and these pairs go to MakeAppend as the
        /// trailing sequence.
        /// </summary>
        public Expression SummarizeBy(
            [NotNull] System.Collections.Generic.IEnumerable<FieldReference> by,
            [NotNull] params ColumnDefinition[] aggregatingColumns)
        {
            return (Expression) SingleList.MakeAppend(
                Symbols.SummarizeBy,
                Data,
                by.Select(x => x.Sym).ToSingleList(),
                aggregatingColumns.Select(x => SingleList.Make(x.Name, x.DefiningForm)));
        }

        /// <summary>
        /// Builds (Except Data subtrahend).
        /// </summary>
        public Expression Except(Expression subtrahend) { return (Expression) SingleList.Make(Symbols.Except, Data, subtrahend.Data); }

        /// <summary>
        /// Builds (Constant expression).
        /// </summary>
        public static Expression Constant(Expression expression) { return (Expression) SingleList.Make(Symbols.Constant, expression.Data); }

        /// <summary>
        /// Builds (Varying expression).
        /// </summary>
        public static Expression Varying(Expression expression) { return (Expression) SingleList.Make(Symbols.Varying, expression.Data); }

        #region Expression building helpers

        /// <summary>
        /// Splices the operands of either side when that side already has the same operator.
        /// Example with Add: (Add a b) and (Add c d) give (Add a b c d), while a and (Add c d) give
        /// (Add a c d). The order of operands is kept, left before right.
        /// </summary>
        private static Expression MakeSimplifiedCommutativeBinaryExpression(Symbol op, Expression left, Expression right)
        {
            SingleList result;
            var rightAsList = right.Data as SingleList;
            
            if (rightAsList != null && rightAsList.First == op)
                result = rightAsList.Rest;
            else
                result = SingleList.Make(right.Data);

            var leftAsList = left.Data as SingleList;
            
            if (leftAsList != null && leftAsList.First == op)
                result = SingleList.Append(leftAsList.Rest, result);
            else
                SingleList.Push(left.Data, ref result);

            SingleList.Push(op, ref result);

            return (Expression) result;
        }

        /// <summary>
        /// The right side is spliced only when it has the complement operator, and the left only
        /// when it has op with at least two operands. Example: (Subtract a b) and (Add c d) give
        /// (Subtract a b c d). See the - operator for why a one-operand left form stays nested.
        /// </summary>
        private static Expression MakeSimplifiedNonCommutativeBinaryExpression(Symbol op, Symbol complement, Expression left, Expression right)
        {
            SingleList result;
            var rightAsList = right.Data as SingleList;
            
            if (rightAsList != null && rightAsList.First == complement)
                result = rightAsList.Rest;
            else
                result = SingleList.Make(right.Data);


            var leftAsList = left.Data as SingleList;
            
            if (leftAsList != null && leftAsList.First == op && !leftAsList.Rest.IsEmpty() && !leftAsList.Rest.Rest.IsEmpty())
                result = SingleList.Append(leftAsList.Rest, result);
            else
                SingleList.Push(left.Data, ref result);

            SingleList.Push(op, ref result);

            return (Expression) result;
        }

        /// <summary>
        /// Maps each field to its Data, keeping the input order.
        /// </summary>
        private static SingleList FieldsToList(System.Collections.Generic.IEnumerable<FieldReference> exprs)
        {
            return SingleList.Map(expr => expr.Data, exprs);
        }

        /// <summary>
        /// Maps each expression to its Data, keeping the input order; used for the variadic
        /// arithmetic, In and Coalesce builders.
        /// </summary>
        private static SingleList ExprsToList(System.Collections.Generic.IEnumerable<Expression> exprs)
        {
            return SingleList.Map(expr => expr.Data, exprs);
        }

        #endregion Expression building helpers
    }
}
