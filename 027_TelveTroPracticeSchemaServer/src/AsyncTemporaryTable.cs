/*
 * Wraps another TemporaryTable so that its Insert, Delete and Replace calls run through
 * DataServiceOperationBase.ExecuteAsynchronously. That call tries each operation once inline and
 * falls back to its retry dialog only on failure. The wrapper copies the wrapped table's Name and
 * Characteristics and owns it, disposing it along with itself.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server
{
    /// <summary>Implements the <see cref="TemporaryTable" /> interface to execute its operations asynchronously.</summary>
    internal class AsyncTemporaryTable : TemporaryTable
    {
        private readonly TemporaryTable _implementation;

        internal AsyncTemporaryTable(TemporaryTable implementation) : base(implementation.Name, implementation.Characteristics) => _implementation = implementation;

        #region specific operations

        public override void Insert(Expression what, IEnumerable<OrderingListElement> order) => DataServiceOperationBase.ExecuteAsynchronously(() => _implementation.Insert(what, order));

        public override void Delete(Expression which) => DataServiceOperationBase.ExecuteAsynchronously(() => _implementation.Delete(which));

        public override void Replace(Expression what, IEnumerable<OrderingListElement> order) => DataServiceOperationBase.ExecuteAsynchronously(() => _implementation.Replace(what, order));

        #endregion specific operations

        /// <summary>
        /// The wrapped table is disposed only on explicit disposal; the finally block makes the
        /// base still clean up if that Dispose throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    _implementation.Dispose();
            }

            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
