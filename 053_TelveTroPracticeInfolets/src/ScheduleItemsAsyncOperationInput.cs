/*
 * Bundles the inputs for a schedule-items request into one object whose properties can't be
 * changed from outside after construction. The constructor used decides the request kind: the
 * client form leaves StaffKey null, and the staff form leaves ClientKey and IncludeClientFamily
 * null. Readers can tell which kind they have by which key holds a value.
 */
using System.Collections.Generic;
using TelveTro.Common.Controls.Filters;
using JetBrains.Annotations;
namespace TelveTro.Practice.Infolets
{
    internal class ScheduleItemsAsyncOperationInput
    {
        public ScheduleItemsAsyncOperationInput(int clientKey, bool includeClientFamily, [CanBeNull] ApplyFilterEventArgs filterArgs,
            IEnumerable<int> visibleCustomFieldKeys, bool getSchemaOnly)
        {
            StaffKey = null;
            ClientKey = clientKey;
            IncludeClientFamily = includeClientFamily;
            FilterArgs = filterArgs;
            VisibleCustomFieldKeys = visibleCustomFieldKeys;
            GetSchemaOnly = getSchemaOnly;
        }
        public ScheduleItemsAsyncOperationInput(int staffKey, [CanBeNull] ApplyFilterEventArgs filterArgs,
            IEnumerable<int> visibleCustomFieldKeys, bool getSchemaOnly)
        {
            StaffKey = staffKey;
            ClientKey = null;
            IncludeClientFamily = null;
            FilterArgs = filterArgs;
            VisibleCustomFieldKeys = visibleCustomFieldKeys;
            GetSchemaOnly = getSchemaOnly;
        }
        public bool GetSchemaOnly { get; private set; }
        public int? ClientKey { get; private set; }
        public int? StaffKey { get; private set; }
        public bool? IncludeClientFamily { get; private set; }
        /// <summary>
        /// Either constructor accepts null here, so readers must check it before use.
        /// </summary>
        [CanBeNull]
        public ApplyFilterEventArgs FilterArgs { get; private set; }
        /// <summary>
        /// Holds the reference passed in, not a copy, so later changes to that collection show
        /// through here.
        /// </summary>
        public IEnumerable<int> VisibleCustomFieldKeys { get; private set; }
    }
}
