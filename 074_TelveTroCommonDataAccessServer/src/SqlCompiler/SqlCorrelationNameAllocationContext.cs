/*
 * Generation context that carries the last correlation-name suffix and checks it against its
 * parent, so suffixes never go backwards down the context chain.
 */
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    using JetBrains.Annotations;
    using System;

    public class SqlCorrelationNameAllocationContext : SqlGenerationContextBase
    {
        private readonly int _lastCorrelationNameSuffixUsed;

        public SqlCorrelationNameAllocationContext(
            [CanBeNull] SqlGenerationContextBase parent,
            int lastCorrelationNameSuffixUsed)
            : base(parent)
        {
            _lastCorrelationNameSuffixUsed = lastCorrelationNameSuffixUsed;
            // A root context keeps whatever value it is given.
            if( parent == null )
                return;

            // Zero means the context inherits the parent's value; for example, a parent at 5 gives
            // 5.
            if( _lastCorrelationNameSuffixUsed == 0 )
            {
                _lastCorrelationNameSuffixUsed = parent.LastCorrelationNameSuffixUsed;
                return;
            }
            // A nonzero value below the parent's is rejected; with a parent at 5, passing 3 throws
            // and passing 7 keeps 7.
            if( _lastCorrelationNameSuffixUsed < parent.LastCorrelationNameSuffixUsed )
                throw new ArgumentException("Error in correlation name suffix tracking.");

        }

        public override int LastCorrelationNameSuffixUsed { get { return _lastCorrelationNameSuffixUsed; } }
    }
}
