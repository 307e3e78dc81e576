/*
 * Base for query generators whose columns can be renamed, added, dropped or restricted by a
 * predicate, each operation returning an ExtensibleQuerySqlTextGenerator or QuerySqlTextGenerator.
 * It stores the highest correlation-name suffix handed in by the subclass and reports it as
 * LastCorrelationNameSuffixUsed. It finds column bindings by symbol and fails when a name is
 * unbound. DropAllBut is built on Drop, passing the heading names that are not in the keep list.
 */
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    using TelveTro.Common.DataService;
    using JetBrains.Annotations;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class ExtensibleQuerySqlTextGenerator : QuerySqlTextGenerator
    {
        private readonly int _lastCorrelationNameSuffixUsed;

        protected ExtensibleQuerySqlTextGenerator(CommonTableType tableType, int lastCorrelationNameSuffixUsed)
            : base(tableType)
        {
            this._lastCorrelationNameSuffixUsed = lastCorrelationNameSuffixUsed;
        }

        public abstract ExtensibleQuerySqlTextGenerator Rename(Symbol oldName, Symbol newName);
        public abstract ExtensibleQuerySqlTextGenerator Extend(Symbol name, ScalarSqlTextGenerator definition);
        public abstract ExtensibleQuerySqlTextGenerator Drop(IEnumerable<Symbol> columns);
        public abstract QuerySqlTextGenerator Restrict(ScalarSqlTextGenerator predicate);
        public override int LastCorrelationNameSuffixUsed { get { return this._lastCorrelationNameSuffixUsed; } }
        public ISqlGenerationResult GetReferenceGenerator(Symbol name) { return this.GetColumnBinding(name).ReferenceGenerator; }

        [NotNull]
        public SymbolColumnBinding GetColumnBinding(Symbol name)
        {
            // Takes the first binding whose name matches from the subclass's ColumnBindings, so a
            // duplicate name would resolve to its earliest binding.
            SymbolColumnBinding result = this.ColumnBindings.FirstOrDefault(x => x.Name == name);
            if( result != null )
                return result;
            // Throwing instead of returning null lets GetReferenceGenerator and other callers
            // dereference the result without a check.
            throw new ArgumentException(Translate.DeveloperInfo("Internal error: name " + name + " not bound where expected."), "name");
        }

        /// <summary>
        /// 
        /// Drop all columns but those listed.
        /// 
        /// </summary>
        public ExtensibleQuerySqlTextGenerator DropAllBut(IEnumerable<Symbol> columns) { return this.Drop(this.ColumnNames.Except(columns)); }
    }
}
