/*
 * Holds the options used to load a filter: event handlers, settings, visibility flags, a filter
 * ID, default search values, extra search fields and a description override. The constructor sets
 * DefaultSearch to an empty string and FilterId to -1, matching their DefaultValue attributes. The
 * two sequence properties never return null; when unset or set to null, they read back as empty
 * sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Settings;
using TelveTro.Common.Schema;
using TelveTro.Common.Settings.Client;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Filters
{
    public class LoadFilterArgs
    {
        private IEnumerable<GridColumnDescriptor> _additionalSearchFields;
        private IEnumerable<SelectedSearchField> _defaultSearchFields;

        public LoadFilterArgs()
        {
            DefaultSearch = string.Empty;
            // -1 is the value used when no filter ID has been given.
            FilterId = -1;
        }

        public string FilterListName { get; set; }
        public EventHandler<System.ComponentModel.CancelEventArgs> ApplyingFilterEventHandler { get; set; }
        public EventHandler<ApplyFilterEventArgs> ApplyFilterEventHandler { get; set; }

        public IFilterSettings FilterSettings { get; set; }

        public bool? HideFilterControls { get; set; }

        /// <summary>
        ///     Do not set this prop if you subscribed to ApplyingFilterEventHandler and
        ///     re-calculate it manually using DefaultFilterArgs.GenerateDefaultValues()
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public IDefaultFilterArgs DefaultFilterArgs { get; set; }

        [System.ComponentModel.DefaultValue("")]
        public string DefaultSearch { get; set; }
        
        [System.ComponentModel.DefaultValue(-1)]
        public int FilterId { get; set; }

        public bool ForceFilterToBeHidden { get; set; }
        public FilterSingleLineData FilterControlValues { get; set; }

        [NotNull]
        public IEnumerable<GridColumnDescriptor> AdditionalSearchFields
        {
            // Backs the NotNull contract: a null field returns an empty sequence, so callers can
            // enumerate the result without checking it.
            get { return _additionalSearchFields ?? Enumerable.Empty<GridColumnDescriptor>(); }
            set { _additionalSearchFields = value; }
        }

        public IEnumerable<string> DefaultCheckedItems { get; set; }

        [NotNull]
        public IEnumerable<SelectedSearchField> DefaultSearchFields
        {
            get { return _defaultSearchFields ?? Enumerable.Empty<SelectedSearchField>(); }
            set { _defaultSearchFields = value; }
        }

        public string FilterDescriptionOverride { get; set; } 
    }
}
