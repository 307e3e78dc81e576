/*
 * Merges the individually sorted temp files of one ConversionTableObject into a single ordered
 * stream. One XmlTableEnumerator per sorted file is kept on its head record, and each MoveNext
 * takes the smallest head by the sort columns and advances only that file. NextCurrent and
 * CurrentDataRow turn the chosen record into a row through ConversionTableObject.LoadRecord. The
 * columns given must match those the files were sorted by, or the output is not ordered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Main.Import
{
    /// <summary>
    /// Enumerator for sorted xml file, which implements dataSet methods for adding
    /// data rows to a dataset.  Adapted from LINQ adapter implementation
    /// </summary>
    internal class SortedXmlFileEnumerator : IEnumerator, IDisposable
    {
        private bool disposed;
        private readonly ConversionTableObject ctObj;
        private readonly XmlTableEnumerator[] enumerators;
        private XmlTableRecord current;
        private readonly XmlTableRecordComparer comparer;

        public SortedXmlFileEnumerator(ConversionTableObject cto, params DataColumn[] sortColumns)
        {
            ctObj = cto;
            comparer = new XmlTableRecordComparer(sortColumns);
            // A table with no import files gets no enumerators; one whose files were never sorted
            // throws instead of reading unsorted data.
            if (ctObj.ImportFiles.Count == 0)
            {
                enumerators = new XmlTableEnumerator[0];
            }
            else if (ctObj.IsSorted)
            {
                // now create enumerators for each sorted file
                enumerators = new XmlTableEnumerator[cto.SortedFiles.Count];
                var i = 0;
                foreach (string sortedFile in cto.SortedFiles)
                {
                    enumerators[i] = new XmlTableEnumerator(sortedFile);
                    i++;
                }
            }
            else
            {
                throw new InvalidOperationException("Conversion files have not been sorted for table " + cto.TableName);
            }
            
            Reset();
        }

        /// <summary>
        /// Rewinds each file and moves it onto its first record, so every enumerator holds a head
        /// before the first MoveNext; Current throws until a MoveNext succeeds.
        /// </summary>
        public void Reset()
        {
            foreach (var en in enumerators)
            {
                en.Reset();
                en.MoveNext();
            }

            current = null;
        }

        public object Current
        {
            get
            {
                if (current == null) throw new InvalidOperationException();

                return current;
            }
        }

        /// <summary>
        /// Get the next current item and return null if there is no current 
        /// </summary>
        /// <returns></returns>
        internal DataRow NextCurrent()
        {
            if (MoveNext()) return ctObj.LoadRecord((XmlTableRecord) Current);
            return null;
        }

        /// <summary>
        /// Like NextCurrent, but doesn't advance a new current if there already is one.
        /// </summary>
        /// <returns></returns>
        internal DataRow CurrentDataRow()
        {
            // When a record is already current, each call runs LoadRecord on that same record
            // again instead of advancing.
            return current == null ? NextCurrent() : ctObj.LoadRecord((XmlTableRecord)Current);
        }

        /// <summary>
        /// With heads 3, 1 and 2, the second file's 1 is chosen and only that file advances. On
        /// equal keys the lowest index wins because a current record is replaced only by a strictly
        /// smaller one. Enumerators whose Current throws InvalidOperationException are skipped.
        /// </summary>
        public bool MoveNext()
        {
            // no records to enumerate - avoid file IO (although record count already exists)
            if (ctObj.RecordCount == 0) return false;

            current = null;
            var currentIndex = -1;
            for (int i = 0; i < enumerators.Length; i++)
            {
                try
                {
                    var record = enumerators[i].Current as XmlTableRecord;
                    if (current == null)
                    {
                        current = record;
                        currentIndex = i;
                    }
                    else if (comparer.Compare(current, record) > 0)
                    {
                        current = record;
                        currentIndex = i;
                    }
                }
                catch (InvalidOperationException)
                {
                    // not actual sortable record.
                }
            }

            if (current != null && currentIndex >= 0)
            {
                enumerators[currentIndex].MoveNext();
            }

            // Returns false once no enumerator yields a record.
            return current != null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing; with no finalizer shown, disposing
        /// arrives as true.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (enumerators != null)
                    {
                        foreach (var disp in enumerators) disp.Dispose();
                    }
                }
            }
            disposed = true;
        }
    }
}
