/*
 * Holds the state of one search filter and passes the filter control's callbacks and width changes
 * on as global event-broker publications. The state covers the entity name, filter id, filter
 * settings, default search text, extra search fields and width. Every constructor ends in the one
 * that takes an IFilterSettings. The injection constructor reads the entity and filter type from
 * WorkItem state topics. BuildIFilterSettings either reuses settings stored in WorkItem state or
 * builds a CommonFilterSettings named after the entity or filter type. The presenter reads these
 * values once to set up the view and passes along the two handler methods, so filter events from
 * the view reach global subscribers through this model.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Common.Controls.SetupView.SearchFilterControl
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This class brings in lots of required infrastructure stuff for a searchfilter")]
    public class SearchFilterModel : Models.Model, ISearchFilterModel
    {
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        #region Event Publications

        /// <summary>
        /// Raised from ApplyingFilterEventHandler with the caller's CancelEventArgs instance
        /// unchanged, so a Cancel set by any subscriber is visible to whoever raised the event.
        /// </summary>
        [EventPublication("Search filter changing", PublicationScope.Global)]
        public event EventHandler<CancelEventArgs> CabSearchFilterChanging;

        [EventPublication("Search filter changed", PublicationScope.Global)]
        public event EventHandler<ApplyFilterEventArgs> CabSearchFilterChanged;

        /// <summary>
        /// Raised by the Width setter after the new value is stored, and carries that width.
        /// </summary>
        [EventPublication("Search filter resized", PublicationScope.Global)]
        public event EventHandler<DataEventArgs<int>> CabSearchFilterResized;

        #endregion

        #region Properties

        private string _defaultSearchText;
        private readonly string _entityName;
        /// <summary>
        /// Holds -1 when no filter id was given.
        /// </summary>
        private readonly int _filterId;
        private IFilterSettings _filterSettings;

        public string EntityName
        {
            get { return _entityName; }
        }

        public int FilterId
        {
            get { return _filterId; }
        }

        #endregion

        /// <summary>
        /// No WorkItem and no filter id reach the builder here, so the settings are always named
        /// from entityName; filterId only feeds FilterId.
        /// </summary>
        public SearchFilterModel(string entityName, int? filterId, bool usedByDropDown, string defaultSearchText)
            :this(entityName, filterId, BuildIFilterSettings(entityName, null, usedByDropDown, null), defaultSearchText)
        {
        }

        /// <summary>
        /// Entity and filter type id come from WorkItem state topics, and entity must be non-null
        /// because TableName is read. Passing filterId and workItem lets the builder reuse stored
        /// settings or name them after the filter type. The name gets the "SearchResults" suffix
        /// and the default text is empty.
        /// </summary>
        [InjectionConstructor]
        public SearchFilterModel([State("topic://SetupViews/entityInstance")]IEntity entity,
                                 [State("topic://SetupViews/filterTypeID")] int filterId,
                                 [ServiceDependency]WorkItem workItem)
            : this(entity.TableName, filterId, BuildIFilterSettings(entity.TableName, filterId, false, workItem), string.Empty) { }

        public SearchFilterModel(string entityName, int? filterId, IFilterSettings settings, string defaultSearchText)
        {
            _entityName = entityName;
            // A null filterId becomes -1, which the presenter passes on as
            // LoadFilterArgs.FilterId.
            _filterId = filterId ?? -1;
            _filterSettings = settings;
            DefaultSearchText = defaultSearchText;
        }

        public bool? HideFilterControls { get; set; }

        public IFilterSettings FilterSettings
        {
            get { return _filterSettings; }
            set { _filterSettings = value; }
        }

        public int Width
        {
            // Width is kept under the key "Width" through the base class helpers rather than in a
            // field.
            get { return GetValue_Int("Width"); }
            set
            {
                SetValue_Int("Width", value);
                // Copying the delegate to a local makes the null check and the call use the same
                // invocation list.
                EventHandler<DataEventArgs<int>> appSearchFilterResize = CabSearchFilterResized;
                if (appSearchFilterResize != null)
                    appSearchFilterResize(this, new DataEventArgs<int>(value));
            }
        }

        public string DefaultSearchText
        {
            get { return _defaultSearchText; }
            set { _defaultSearchText = value; }
        }

        /// <summary>
        /// Management of subscriptions to the filter control's ApplyingFilter event.
        /// </summary>
        /// <param name="sender">The filter sender.</param>
        /// <param name="e">The cancel event args for the event.</param>
        public void ApplyingFilterEventHandler(Object sender, CancelEventArgs e)
        {
            EventHandler<CancelEventArgs> appChanging = CabSearchFilterChanging;
            if (appChanging != null)
                appChanging(this, e);
        }

        /// <summary>
        /// Management of subscriptions to the filter control's ApplyFilter event.
        /// </summary>
        /// <param name="sender">The filter sender.</param>
        /// <param name="e">The ApplyFilterEventArgs containing the event data.</param>
        public void ApplyFilterEventHandler(Object sender, ApplyFilterEventArgs e)
        {
            EventHandler<ApplyFilterEventArgs> appChanged = CabSearchFilterChanged;
            if (appChanged != null)
                appChanged(this, e);
        }

        private static IFilterSettings BuildIFilterSettings(string entityName, int? filterId, bool usedByDropDown, WorkItem workItem)
        {
            if (workItem != null)
            {
                // Stored settings are used only when this flag entry is true, and the cast expects
                // the entry to hold a bool.
                var value = workItem.State["topic://SetupViews/filterSettingsIsSet"];

                if (value != null && (bool)value)
                {
                    value = workItem.State["topic://SetupViews/filterSettings"];

                    // An int stored in the settings entry counts as no settings.
                    if (value != null && value.GetType() != typeof(int))
                    {
                        var filterSettings = value as IFilterSettings;

                        if (filterSettings != null)
                            return filterSettings;
                    }

                    // When the flag is true but no IFilterSettings is stored, null is returned
                    // instead of falling back to a name-based settings object.
                    return null;
                }
            }

            // Only a positive id replaces the entity name with the filter type description; a
            // null, zero or negative id keeps the entity name.
            if (filterId != null && filterId > 0)
                entityName = CommonServiceManager.ActiveFilterManager.ConvertFilterTypeIDToDescription(filterId.Value);

            // Underscores are removed before the suffix is added. For example, "Cost_Center" gives
            // "CostCenterSearchTextBox" when usedByDropDown is true and "CostCenterSearchResults"
            // when it is false.
            return new CommonFilterSettings(entityName.Replace("_", "") + (usedByDropDown ? "SearchTextBox" : "SearchResults"));
        }

        /// <summary>
        /// Handed to the view as AdditionalSearchFields and stays null unless set.
        /// </summary>
        public GridColumnDescriptor[] SearchFields { get; set; }
    }
}
