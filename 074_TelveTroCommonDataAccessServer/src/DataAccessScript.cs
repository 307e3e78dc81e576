/*
 * Builds a data-access script as a nested list form whose root is a Let with an empty binding
 * list. Every statement method funnels through AppendStatement, which adds the statement to the
 * end of the innermost Let so far. DefineVariable appends a new single-binding Let and makes it
 * the innermost, so every later statement nests inside it and sits in that variable's scope.
 * Parameters are kept separately, in the order they were defined, and ExpressionNumber counts the
 * appended statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.Collections;

namespace TelveTro.Common.DataAccess.Server
{
    using DataService;

    public class DataAccessScript
    {
        /// <summary>
        /// Root form that GetScriptAsForm returns; it is never replaced, only grown as inner lists
        /// are extended in place.
        /// </summary>
        private readonly SingleList _top;
        private readonly List<KeyValuePair<Symbol, ICommonType>> _parameters = new List<KeyValuePair<Symbol, ICommonType>>();
        /// <summary>
        /// Let that receives the next statement; it starts as _top and only ever moves deeper, with
        /// each DefineVariable.
        /// </summary>
        private SingleList _innermostLet;

        public DataAccessScript()
        {
            // Starts as (Let ()), so the first statement lands right after the empty binding list.
            _top = SingleList.Make(Symbols.Let, SingleList.EmptyList);
            _innermostLet = _top;
        }

        /// <summary>
        /// Stays true until a statement is appended; defining parameters alone does not change it.
        /// </summary>
        public bool Empty { get { return ExpressionNumber == 0; } }

        /// <summary>
        /// Also counts the Let forms that DefineVariable and InsertRowWithAutonum append.
        /// </summary>
        public int ExpressionNumber { get; private set; }

        public object GetScriptAsForm()
        {
            return _top;
        }

        public IEnumerable<KeyValuePair<Symbol, ICommonType>> Parameters { get { return _parameters; } }

        public void DefineParameter(Symbol sym, ICommonType type)
        {
            _parameters.Add(new KeyValuePair<Symbol, ICommonType>(sym, type));
        }

        public FieldReference DefineParameter(ICommonType type)
        {
            // Names the parameter from the current count, which includes parameters added by the
            // other overload; with two already defined, the new one is _P2.
            var sym = Symbol.CreateUninterned("_P" + _parameters.Count);
            _parameters.Add(new KeyValuePair<Symbol, ICommonType>(sym, type));
            return (FieldReference) sym;
        }

        public void CallProcedure(Symbol procedureName, IEnumerable<Expression> args)
        {
            // Produces (procedureName arg1 arg2 ...) from each argument's underlying data.
            AppendStatement(SingleList.MakeAppend(procedureName, args.Select(x => x.Data)));
        }

        public void CallProcedure(Symbol procedureName, params Expression[] args)
        {
            CallProcedure(procedureName, (IEnumerable<Expression>) args);
        }

        public void Comment(string text)
        {
            AppendStatement(SingleList.Make(Symbols.Comment, text));
        }

        public void DefineVariable(Symbol sym, Expression initialValue)
        {
            // Builds (Let ((sym initialValue))); once it becomes innermost, later statements can
            // only go inside its body.
            var expr = SingleList.Make(Symbols.Let, SingleList.Make(SingleList.Make(sym, initialValue.Data)));
            AppendStatement(expr);
            _innermostLet = expr;
        }

        public void DeleteRows(PhysicalTableReference table, Expression which)
        {
            AppendStatement(SingleList.Make(Symbols.Delete, table, which.Data));
        }

        public void DeleteRows(PhysicalTableReference table)
        {
            AppendStatement(SingleList.Make(Symbols.Delete, table));
        }

        public void InsertRow(PhysicalTableReference table, Expression what)
        {
            AppendStatement(SingleList.Make(Symbols.InsertRow, table, what.Data));
        }

        public void InsertRows(PhysicalTableReference table, Expression what, IEnumerable<OrderingListElement> order)
        {
            // A null order leaves the ordering tail empty.
            var ordering = SingleList.EmptyList;
            if (order != null)
                ordering = OrderingListElement.SequenceToSingleList(order);
            // Each Push prepends, so pushing in reverse order yields (Insert table what
            // ordering...).
            SingleList.Push(what.Data, ref ordering);
            SingleList.Push(table, ref ordering);
            SingleList.Push(Symbols.Insert, ref ordering);
            AppendStatement(ordering);
        }

        public void InsertRowWithAutonum(PhysicalTableReference table, Expression what, Symbol autonum)
        {
            AppendStatement(SingleList.Make(Symbols.InsertRow, table, what.Data));
            // With a symbol, binds it to (GetLastIdentityValue) right after the insert and opens a
            // new scope; with null, only the insert is appended.
            if (autonum != null)
                DefineVariable(autonum, (Expression) SingleList.Make(Symbols.GetLastIdentityValue));
        }

        public void UpdateRows(PhysicalTableReference table, IEnumerable<Expression.ColumnDefinition> what, Expression which = null)
        {
            // Materialises the sequence once, because both the duplicate check and the form
            // builder enumerate it.
            var columnDefinitions = what as ICollection<Expression.ColumnDefinition> ?? what.ToArray();
            // Two definitions of the same column name put that name here once, and the call throws
            // before anything is appended.
            var duplicates = (from def in columnDefinitions
                                              group def by def.Name
                                              into grp
                                              where grp.Count() > 1
                                              select grp.Key)
                                              .ToSingleList();
            if (duplicates.Any())
                throw new ArgumentOutOfRangeException("what",
                                                      Translate.DeveloperInfo("These columns were specified multiple times: " + String.Join(" ", duplicates)));
        

            // Produces (Update table ((name form) ...)), plus the filter's data as a final element
            // when one is given. The object cast makes the null test a reference comparison.
            var form = SingleList.MakeAppend(Symbols.Update,
                                             table,
                                             columnDefinitions.Select(def => SingleList.Make(def.Name, def.DefiningForm))
                                                              .ToSingleList(),
                                             ((object) which == null) ? SingleList.EmptyList :
                                                                SingleList.Make(which.Data));
            AppendStatement(form);
        }

        public void UpdateRows(PhysicalTableReference table, Expression what, Expression which = null)
        {
            // Accepts only data that is a sequence of name/expression pairs; names are interned
            // into symbols, and each pair value's data becomes the defining form.
            var columnDefinitions = what.Data as IEnumerable<KeyValuePair<string, Expression>>;
            if (columnDefinitions == null)
                throw new ArgumentOutOfRangeException("what",
                                                      Translate.DeveloperInfo("Must be an IEnumerable<KeyValuePair<string, Expression>>."));
            UpdateRows(table, columnDefinitions.Select(def => new Expression.ColumnDefinition(Symbol.Intern(def.Key), def.Value.Data)), which);
        }

        public void ReadQueries(params OrderedQuery[] queries)
        {
            ReadQueries((IEnumerable<OrderedQuery>) queries);
        }

        public void ReadQueries(IEnumerable<OrderedQuery> queries)
        {
            // Terms are pushed in turn and the list is reversed afterwards, so the queries keep
            // the order they were given in.
            var form = SingleList.EmptyList;
            foreach (OrderedQuery q in queries)
            {
                object term = q.QueryExpression.Data;
                // A query with ordering becomes (Sort query ordering...); one without is used as
                // is.
                if (q.Order.Count > 0)
                {
                    var sort = OrderingListElement.SequenceToSingleList(q.Order);
                    SingleList.Push(term, ref sort);
                    SingleList.Push(Symbols.Sort, ref sort);
                    term = sort;
                }
                SingleList.Push(term, ref form);
            }
            form = form.ReverseDestructively();
            // The result is (ReadQueries q1 q2 ...); an empty input still appends (ReadQueries).
            SingleList.Push(Symbols.ReadQueries, ref form);
            AppendStatement(form);
        }

        public void ReadQuery(Expression query)
        {
            // Relies on a conversion from Expression to OrderedQuery.
            ReadQueries((OrderedQuery) query);
        }

        public void ExecuteLiterally(string statement)
        {
            AppendStatement(SingleList.Make(Symbols.ExecuteLiterally, statement));
        }

        #region Private helper methods

        private void AppendStatement(object form)
        {
            // Links the form onto the tail of the innermost Let in place; that Let is part of the
            // tree under _top, so the root sees the new statement without being rebuilt.
            _innermostLet.Last(1).Rest = SingleList.Make(form);
            ExpressionNumber++;
        }

        #endregion
    }
}
