/*
 * Holds an untyped result value and an exception, each set independently by whoever fills it.
 */
using System;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
    public class DraleRenResult
    {
        public object        Data      { get; set; }
        public Exception Exception { get { return _exception; } set { _exception = value; } }

        private Exception _exception;
    }
}
