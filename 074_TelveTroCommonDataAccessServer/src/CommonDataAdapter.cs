/*
 * Adapts a data service to fill and update a DataSet made of a top table and its child tables. The
 * constructor fixes everything per instance: a default query over the top table's shared columns,
 * the names of every table in the hierarchy, and a query method chosen by preferSmallQueries. Fill
 * restricts the default query with criteria, while FillFromQuery takes a caller's query. Both run
 * the stored method in a read context and load each result table into the same-named table of the
 * caller's DataSet. Update writes back changes for the collected table names only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Common.DataAccess.Server {
    /// <summary>
    /// This class adapts a <see cref="CommonDataService"/> to the <see cref="ICommonDataAdapter"/> interface.
    /// </summary>
    internal class CommonDataAdapter : ICommonDataAdapter {
        private readonly CommonDataService _dataService;
        private readonly string[] _tableNames;
        private readonly Expression _defaultTopQuery;
        private readonly Func<CommonRequestContext, OrderedQuery, DataSet> _queryMethod;

        internal CommonDataAdapter(CommonDataService dataSvc, DataSet dataSet, string topTableName, bool useSchemaInsteadOfEntities, bool preferSmallQueries, string comment) {
            // DataSet.Tables returns null for an unknown name, which is turned into an
            // ArgumentException here.
            var topTable = dataSet.Tables[topTableName];
            if(topTable == null) {
                throw new ArgumentException(StringFormatter.Format("Table [{0}] does not exist in the dataset schema.", topTableName));
            }

            _dataService = dataSvc;

            var tableRef = new TableReference(topTableName);
            var entity = dataSvc.DataAccessProvider.GetEntity(topTableName);
            // Inner join on column name keeps only columns present both in the DataTable and in
            // the effective names, in DataTable order; e.g. table columns A, B, C with effective
            // names B, C, D give fields B and C.
            var fieldReferences = topTable.Columns.Cast<DataColumn>().Join(
                ExpressionTools.EffectiveExpressionColumnNames(entity, dataSvc.DataAccessProvider, useSchemaInsteadOfEntities),
                c => c.ColumnName, name => name, (c, name) => new FieldReference(c.ColumnName)
            ).ToArray();
            _defaultTopQuery = tableRef.DropAllBut(fieldReferences);

            // The walk lists a table once per path reaching it; e.g. Order→Line, Order→Note and
            // Line→Note yield Order, Line, Note, Note, which Distinct reduces to Order, Line,
            // Note.
            _tableNames = HierarchicalTableNames(topTable).Distinct().ToArray();

            if(preferSmallQueries) {
                // ExecuteInReadContext takes an action, so the built method is passed out through
                // this captured local and read after the call returns.
                Func<CommonRequestContext, OrderedQuery, DataSet> tempMaker = null;
                dataSvc.ExecuteInReadContext(context => {
                    tempMaker = ExpressionTools.HierarchicalQueryMethodFromDataSetSchema(topTable, context, useSchemaInsteadOfEntities, comment);
                });
                _queryMethod = tempMaker;
            }
            else {
                Func<Expression, IDataAccessProvider, IEnumerable<TableQuery>> queryMaker = null;
                dataSvc.ExecuteInReadContext(context => {
                    queryMaker = ExpressionTools.HierarchicalQueryMakerFromDataSetSchema(topTable, context, useSchemaInsteadOfEntities);
                });

                // On this path the table queries are rebuilt from each query expression and the
                // current context's provider, then run together through QueryTables.
                _queryMethod = (context, orderedQuery) => _dataService.QueryTables(queryMaker(orderedQuery.QueryExpression, context.DataService.DataAccessProvider), comment);
            }
        }

        /// <summary>
        /// Depth-first, pre-order: a table is yielded before the tables under its child relations.
        /// </summary>
        private static IEnumerable<string> HierarchicalTableNames(DataTable startingTable) {
            yield return startingTable.TableName;
            foreach(var relation in startingTable.ChildRelations.Cast<DataRelation>()) {
                foreach(var tableName in HierarchicalTableNames(relation.ChildTable)) {
                    yield return tableName;
                }
            }
        }

        /// <summary>
        /// The returned count totals rows in every result table, not just the top table.
        /// </summary>
        private int InternalFillFromQuery(DataSet dataSet, Expression topQuery, LoadOption fillLoadOption) {
            DataSet tempDataSet = null;
            _dataService.ExecuteInReadContext(context => tempDataSet = _queryMethod(context, new OrderedQuery(topQuery)));
            var originalConstraintEnforcement = dataSet.EnforceConstraints;
            var count = 0;
            try {
                // Constraints are off so tables can load in result order without foreign key or
                // uniqueness failures between partial loads; turning them back on checks the data
                // and throws ConstraintException on a violation.
                dataSet.EnforceConstraints = false;
                foreach(DataTable table in tempDataSet.Tables) {
                    count += table.Rows.Count;

                    using(var reader = table.CreateDataReader()) {
                        // Every result table name must exist in the target DataSet.
                        dataSet.Tables[table.TableName].Load(reader, fillLoadOption);
                    } 
                }
            }
            finally {
                dataSet.EnforceConstraints = originalConstraintEnforcement;
            }

            return count;
        }

        public int Fill(DataSet dataSet, Expression criteria) {

            // OverwriteChanges replaces both the current and original row versions with the loaded
            // values.
            return InternalFillFromQuery(dataSet, _defaultTopQuery.Restrict(criteria), LoadOption.OverwriteChanges);
        }

        public int Fill(DataSet dataSet, Expression criteria, LoadOption fillLoadOption) {
            return InternalFillFromQuery(dataSet, _defaultTopQuery.Restrict(criteria), fillLoadOption);
        }

        public int FillFromQuery(DataSet dataSet, Expression topQuery) {
            return InternalFillFromQuery(dataSet, topQuery, LoadOption.OverwriteChanges);
        }

        public int FillFromQuery(DataSet dataSet, Expression topQuery, LoadOption fillLoadOption) {
            return InternalFillFromQuery(dataSet, topQuery, fillLoadOption);
        }

        public void Update(DataSet dataSet) {
            // Only the tables reached from the top table at construction are written.
            _dataService.WriteSelectedDataTableChanges(_tableNames, dataSet);
        }
    }
}
