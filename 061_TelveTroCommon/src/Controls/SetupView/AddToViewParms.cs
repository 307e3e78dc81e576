using System;
using System.Data;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.SetupView
{
    public class AddToViewParms
    {
        public AddToViewParms()
        {
            // Defaults to a function that returns true, so callers may invoke it without a null
            // check.
            CanBeEdited = () => true; // default if not provided
        }

        public string Key { get; set; }
        public string TabTitle { get; set; }
        public bool? ActiveTab { get; set; }
        public bool? CanBeShown { get; set; }
        public Func<bool> CanBeEdited { get; set; }    // Nullable functor was causing dynamic type error
        public string HostingWorkspace { get; set; }
        public string EventDirectorKey { get; set; }


        // Simple helper to make getting CanBeEdited from a combination of factors
        //    the default function is set up to return true, but will only be run
        //    if this property is NOT set
        // If this method is used in situations where tabs may be edited differently by different constraints
        //    ie use more restrictive settings for the parent tab, and more permissive for the lookup table
        public static bool CanBeEditedHelper([NotNull] DataSet uberDataSet,
                                                [NotNull] string tableName,
                                                [NotNull] bool hasEditPrivileges)
        {
            if (uberDataSet == null) throw new ArgumentNullException("uberDataSet");
            // The indexer returns null for a missing table, so the check gives a clear error
            // instead of a later NullReferenceException.
            if (uberDataSet.Tables[tableName] == null) throw new ArgumentException("uberDataSet does not contain table " + tableName);

            // Override is where everything can be edited - BECAUSE NOT YET SAVED - otherwise privileges will apply
            if (uberDataSet.Tables[tableName].Rows.Count > 0 && uberDataSet.Tables[tableName].Rows[0].RowState == DataRowState.Added)
            {
                return true;
            }

            // Otherwise use privilege set
            return hasEditPrivileges;
        }
    }
}
