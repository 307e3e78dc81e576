using System;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    /// <summary>
    /// CompositeGenerationContext combines a parent context and an "extender".  
    /// Symbols bound by the extender take precedence over parent symbols.  This mechanism is in place so
    /// that "child" expression dialects can extend a parent's notion of column bindings while providing a larger list of
    /// bindings.
    /// </summary>
    public class CompositeGenerationContext : SqlGenerationContextBase
    {
        /// <summary>
        /// Correlation suffixes must never go backwards. An extender that has not used any suffix
        /// yet, shown as 0, takes over the parent's count. An extender behind the parent is
        /// rejected.
        /// </summary>
        public CompositeGenerationContext(SqlGenerationContextBase parent, QuerySqlTextGenerator extender) : base(parent)
        {
            if (extender == null) throw new ArgumentNullException("extender");
            _extender = extender;
            _lastCorrelationNameSuffixUsed = _extender.LastCorrelationNameSuffixUsed;
            // do some verification:
            if (ParentContext != null)
            {
                if (_lastCorrelationNameSuffixUsed == 0)
                {
                    _lastCorrelationNameSuffixUsed = ParentContext.LastCorrelationNameSuffixUsed;
                }
                else if (_lastCorrelationNameSuffixUsed < ParentContext.LastCorrelationNameSuffixUsed)
                {
                    throw new ArgumentException("Error in correlation name suffix tracking.");
                }
            }
        }

        /// <summary>
        /// Symbols are compared by reference, so this relies on interned Symbol instances. The
        /// first matching binding wins.
        /// </summary>
        protected override bool TryGetLocalBinding(Symbol name, out ISymbolValueBinding binding)
        {
            binding = _extender.ColumnBindings.FirstOrDefault(x => ReferenceEquals(x.Name, name));
            return binding != null;
        }

        public override int LastCorrelationNameSuffixUsed
        {
            get { return _lastCorrelationNameSuffixUsed; }
        }

        protected override QuerySqlTextGenerator LocalBindingSource
        {
            get { return _extender; }
        }

        /// <summary>
        /// Resolves only the extender's own columns. Returning false lets the base class fall back
        /// to the parent.
        /// </summary>
        protected override bool TryCompileSymbolReference(Symbol form, out ISqlGenerationResult result)
        {
            result = null;
            var match = _extender.ColumnBindings.FirstOrDefault(x => ReferenceEquals(x.Name, form));
            if (match==null) return false;
            result = match.ReferenceGenerator;
            return true;
        }

        private readonly QuerySqlTextGenerator _extender;
        private readonly int _lastCorrelationNameSuffixUsed;
    }
}
