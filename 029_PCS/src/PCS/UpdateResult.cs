/*
 * Mutable outcome of one catalog update: its status, any captured exception, and the user-visible
 * data warning text.
 */
using System;

namespace PCS
{
    internal class UpdateResult
    {
        public readonly string Catalog;

        public Exception Exception;

        public UpdateStatus UpdateStatus;

        public string Warnings;

        public UpdateResult(string catalog)
        {
            Catalog = catalog;
        }
    }
}
