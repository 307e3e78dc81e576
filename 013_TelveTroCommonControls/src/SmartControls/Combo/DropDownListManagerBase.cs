/*
 * Configures Infragistics-based drop-down lists from a static registry of list definitions keyed
 * by enum members, and handles their add, edit, delete and filter requests. Configure splits the
 * table name, runs the schema hooks that subclasses override, then attaches handlers that are
 * detached again when the control is disposed. An add, edit or delete request either opens a modal
 * form around a setup screen from GetSetupScreen, or, when there is none, builds an
 * OnTheFlyContext for PerformOnTheFlyOperation. Filters come from the active filter manager and
 * are applied as a custom condition on the band 0 primary key column. Static helpers also widen
 * combo boxes to fit their longest item text.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using TelveTro.Common.Constants;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;

using TelveTro.Common.Security;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;

#endregion

namespace TelveTro.Common.Controls.SmartControls.Combo
{
    /// <summary>
    /// Most state is static and shared by every caller; the only per-instance field is the cached
    /// active filter data set.
    /// </summary>
    public class DropDownListManagerBase
    {
        /// <summary>
        /// None is the member FindListDefinition treats as "no list"; the comparison is by integer
        /// value, so any enum member equal to None's integer also counts as no list.
        /// </summary>
        public enum DefinedLists
        {
            None,
            CALCULATORDROPDOWN,
            CALCULATORDROPDOWNDOLLAR,
            CALCULATORDROPDOWNHOURS,
            CALCULATORDROPDOWNPERCENT,
            CALCULATORDROPDOWNRATE,
            CALENDARDROPDOWN,
        }

        /// <summary>
        /// Binds an enum member to the table it fills from and the column used as the value member.
        /// </summary>
        public class ListDefinition
        {
            /// <summary>
            /// Leaves Table and ValueMember as empty strings when only the enum member is known.
            /// </summary>
            public ListDefinition(Enum definedList)
                : this(definedList, string.Empty, string.Empty)
            {
            }

            public ListDefinition(Enum definedList, string tableName, string value)
            {
                DefinedList = definedList;
                Table = tableName;
                ValueMember = value;
            }

            public Enum DefinedList { get; set; }

            public string Table { get; set; }

            public string ValueMember { get; set; }
        }

        /// <summary>
        /// Gets one entry per AddListDefinitions call that had at least one definition, so
        /// registering the same enum twice lists its type twice.
        /// </summary>
        private static readonly List<Type> _definedListEnumerationTypes = new List<Type>();
        /// <summary>
        /// Kept in registration order; FindListDefinition returns the first match, so an earlier
        /// registration hides a later one with the same integer value.
        /// </summary>
        private static readonly List<ListDefinition> _definedLists = new List<ListDefinition>();

        /// <summary>
        /// Fetched lazily on the first Configure call for this instance and then handed to every
        /// list it configures.
        /// </summary>
        private DataSet _activeFilterDataSet;
        /// <summary>
        /// Backing field for Instance; stays null until first read or until a subclass assigns it.
        /// </summary>
        private static DropDownListManagerBase _instance;
        /// <summary>
        /// Parent work item for ShowOnTheFlyDialog; it is null until assigned.
        /// </summary>
        private static WorkItem _workItem;

        #region Public methods

        /// <summary>
        /// Registers the given ListDefinitions and the enumeration type of the first one
        /// </summary>
        /// <param name="definedLists"></param>
        public static void AddListDefinitions(IEnumerable<ListDefinition> definedLists)
        {
            // Only the first definition's enum type is recorded, so every definition in one call
            // is taken to share that type; an empty sequence records nothing.
            var addType = true;
            foreach (var listDefinition in definedLists)
            {
                if (addType)
                {
                    _definedListEnumerationTypes.Add(listDefinition.DefinedList.GetType());
                    addType = false;
                }

                _definedLists.Add(listDefinition);
            }
        }

        /// <summary>
        /// Resizes a Combobox width to accommodate the length of the item with the longest text.
        /// </summary>
        public static void UpdateMinWidthFromListText([NotNull] Control control, [NotNull] DataColumn displayColumn)
        {
            // Retrieve the appropriate display text from the DataRow and send it to the work method for calc
            Func<object, string> getDisplayText = obj =>
            {
                // The rows come from displayColumn.Table, so indexing by displayColumn is valid
                // for any row that passes this check.
                var dataRow = obj as DataRow;
                if (!(obj is DataRow))
                {
                    throw new InvalidOperationException("DataRow type expected");
                }

                return dataRow[displayColumn].ToString();
            };

            // Measures every row of the column's table, not only the rows a bound view would show.
            updateMinWidthHelper(
                    control,
                    displayColumn.Table.AsEnumerable(),
                    getDisplayText
                );
        }

        /// <summary>
        /// Resizes a Combobox width to accommodate the length of the item with the longest text.
        /// </summary>
        public static void UpdateMinWidthDisplayMemberText([NotNull] ComboBox comboBox)
        {
            // Both are needed because the text is read by reflection from the property
            // DisplayMember names.
            if (string.IsNullOrEmpty(comboBox.DisplayMember) || comboBox.DataSource == null)
            {
                throw new InvalidOperationException("DataSource and DataMember are required.");
            }

            Func<object, string> getDisplayText = obj =>
            {
                // Reads the property named by DisplayMember from each item, so each item must
                // expose it as a readable public property.
                return obj.GetType()
                    .InvokeMember(
                        comboBox.DisplayMember,
                        BindingFlags.GetProperty,
                        null,
                        obj,
                        null,
                        Formatter.CurrentCulture
                    )
                    .ToString();
            };

            // Measures the combo's Items collection, which holds what the combo currently lists.
            updateMinWidthHelper(
                    comboBox,
                    comboBox.Items,
                    getDisplayText
                );
        }


        /// <summary>
        /// Resizes a Combobox width to accommodate the length of the item with the longest text.
        /// </summary>
        private static void updateMinWidthHelper(Control control, System.Collections.IEnumerable collection, Func<object, string> getText)
        {
            // With an empty collection this stays 0 and the control ends up as wide as a vertical
            // scroll bar.
            float maxWidth = 0;
            // The Graphics object renders with the control's font metrics and is disposed after
            // the loop.
            using (var g = control.CreateGraphics())
            {
                foreach (var item in collection)
                {
                    var displayText = getText(item);

                    // measure string returns float
                    var currWidth = g.MeasureString(displayText, control.Font).Width;
                    if (currWidth > maxWidth)
                    {
                        maxWidth = currWidth;
                    }
                }
            }

            // Example: a widest text of 87.3 pixels rounds up to 88, and with a 17-pixel scroll
            // bar the width becomes 105.
            var wholeInt = (int)Math.Ceiling(maxWidth);

            // The scroll bar width is added so the longest text still fits when the list shows a
            // vertical scroll bar.
            var usedWidth = wholeInt + SystemInformation.VerticalScrollBarWidth;

            // Heights are kept; only widths change.
            control.MinimumSize = new Size((usedWidth), control.MinimumSize.Height);
            // The width is set outright, so a control wider than needed is also narrowed to the
            // measured width.
            control.Size = new Size(usedWidth, control.Size.Height);
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the registry through the array.
        /// </summary>
        public static Type[] DefinedListEnumerationTypes { get { return _definedListEnumerationTypes.ToArray(); } }

        public static ListDefinition[] ListDefinitions { get { return _definedLists.ToArray(); } }

        ///<summary>
        /// Converts the enumeration string to a valid enumeration object
        ///</summary>
        ///<param name="enumerationString">A valid enumeration represented by a string</param>
        public static Enum ConvertToKnownEnumeration(string enumerationString)
        {
            // Types are tried in registration order and the first that parses wins; a numeric
            // string such as "5" parses into the first type even if it defines no member 5.
            foreach (var type in DefinedListEnumerationTypes)
            {
                try
                {
                    var value = (Enum)Enum.Parse(type, enumerationString);
                    return value;
                }
                catch (ArgumentNullException)
                {
                    // we are going to ignore this exception and keep going
                    // with the next enumerable type in the list.
                    continue;
                }
                catch (ArgumentException)
                {
                    // we are going to ignore this exception and keep going
                    // with the next enumerable type in the list.
                    continue;
                }
            }

            // Reached when no type is registered, when every parse fails, or for a null string.
            return null;
        }

        ///<summary>
        /// Converts the enumeration integer to a valid enumeration object
        ///</summary>
        ///<param name="enumerationValue">A valid enumeration represented by an integer</param>
        public static Enum ConvertToKnownEnumeration(int enumerationValue)
        {
            // Scans each registered type's members in turn, so with two types both defining value
            // 3 the earlier registered type's member is returned.
            foreach (var type in DefinedListEnumerationTypes)
            {
                try
                {
                    foreach (var value in Enum.GetValues(type))
                    {
                        // Guards the cast and conversion below; a matched value is returned as its
                        // own enum type.
                        if (value == null)
                        {
                            continue;
                        }

                        if (Convert.ToInt32(value, Formatter.CurrentCulture) == enumerationValue)
                        {
                            return (Enum)value;
                        }
                    }
                }
                catch (ArgumentNullException)
                {
                    // we are going to ignore this exception and keep going
                    // with the next enumerable type in the list.
                }
                catch (ArgumentException)
                {
                    // we are going to ignore this exception and keep going
                    // with the next enumerable type in the list.
                }
            }

            // Null means no registered enum has a member with this integer value.
            return null;
        }

        public static ListDefinition FindListDefinition(Enum listDefinition)
        {
            var cultureInfo = Formatter.CurrentCulture;
            // A null argument converts to 0, so it is treated like None and yields null.
            var definitionInt = Convert.ToInt32(listDefinition, cultureInfo);
            // Only the integer value is compared, so a member of any registered enum equal to
            // None's integer also returns null here.
            if (definitionInt == Convert.ToInt32(DefinedLists.None, cultureInfo))
            {
                return null;
            }

            // Linear scan over a fresh copy of the registry; the first definition whose integer
            // value matches wins.
            foreach (var definedList in ListDefinitions)
            {
                if (Convert.ToInt32(definedList.DefinedList, cultureInfo) == definitionInt)
                {
                    return definedList;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing when the enum member has no registered definition.
        /// </summary>
        public void ConfigureDropDownList(SmartComboBase combo, Enum definedList)
        {
            var listDefinition = FindListDefinition(definedList);

            if (listDefinition != null)
            {
                // Always forces a refresh and passes the registered member, not the argument, as
                // the definition.
                Configure(combo, listDefinition.Table, true, listDefinition.DefinedList);
            }
        }

        /// <summary>
        /// Used to configure the dropdown control with appropriate list values
        /// </summary>
        /// <param name="dropDownList">The dropdown control to configure</param>
        /// <param name="listTable">The list to configure the control with</param>
        /// <param name="forceRefresh">Tell the Dropdown manager to refresh the list from the lookup or use the local copy <br />
        /// True -  refresh from lookup tables
        /// False - use the local copy if it exists
        /// </param>
        /// <param name="definedListParm">
        /// The definition data that drives the DropDownListManager
        /// </param>
        public virtual void Configure(CommonDropDownList dropDownList, string listTable, bool forceRefresh = true,
            Enum definedListParm = null)
        {
            // A null definition is treated as DefinedLists.None
            var definedList = definedListParm ?? DefinedLists.None;

            // Gives subclasses a chance to drop schema-based handlers from an earlier Configure
            // before new ones are attached.
            RemoveEventSubscriptionsDependentOnAppSchema(dropDownList);

            var strSubListTable = string.Empty;
            // if listTable contains subtable np., parse it.
            if (listTable.IndexOf(".", StringComparison.Ordinal) > 0)
            {
                // A count of 2 keeps later dots in the sub-table, so "A.B.C" becomes "A" and
                // "B.C".
                var parts = listTable.Split(".".ToCharArray(), 2);
                listTable = parts[0];
                strSubListTable = parts[1];
            }

            ConfigureDropDownUsingAppSchema(dropDownList, listTable, strSubListTable, definedList);

            // Removing first makes Configure repeatable on the same control without stacking
            // duplicate handlers; removing an unattached handler has no effect.
            dropDownList.AddItem -= DropDownList_AddItem;
            dropDownList.EditItem -= DropDownList_EditItem;
            dropDownList.DeleteItem -= DropDownList_DeleteItem;
            dropDownList.InitializeLayout -= DropDownList_InitializeLayout;
            dropDownList.ChangeFilter -= DropDownList_ChangeFilter;
            dropDownList.ChangedFilter -= DropDownList_ChangedFilter;

            dropDownList.AddItem += DropDownList_AddItem;
            dropDownList.EditItem += DropDownList_EditItem;
            dropDownList.DeleteItem += DropDownList_DeleteItem;
            // Lists that opt out of layout work get no InitializeLayout handler, so they get no
            // active-status filter from it.
            if (!dropDownList.SkipDropDownLayoutWork)
            {
                dropDownList.InitializeLayout += DropDownList_InitializeLayout;
            }

            //Adding code to track active filters
            if (_activeFilterDataSet == null)
            {
                // The data set is read once per manager instance and reused for later lists.
                _activeFilterDataSet = CommonServiceManager.ActiveFilterManager.ActiveFilterDataSet;
            }

            dropDownList.ActiveFiltersDataSet = _activeFilterDataSet;
            // ChangedFilter reapplies filters through SetupFilters whenever the list reports a
            // changed filter.
            dropDownList.ChangedFilter += DropDownList_ChangedFilter;

            //Do not allow the filter table to change filters.
            if (!listTable.Equals("Filter"))
            {
                dropDownList.ChangeFilter += DropDownList_ChangeFilter;
            }

            // Lets dropDownList_Disposed detach what Configure attached, which keeps the manager
            // from holding handlers for a disposed control.
            dropDownList.Disposed += dropDownList_Disposed;

            // Null when definedList is None or not registered; the finishing hook receives it as
            // is.
            var listDefinition = FindListDefinition(definedList);

            // A list with no bands yet gets no Tag.
            if (dropDownList.DisplayLayout.Bands.Count > 0)
            {
                // Store method enumeration in band0 Tag so that when formatting the caption in GetCaption method we will
                //   know if we need to go to the AOF or use a static table schema stored in database
                dropDownList.DisplayLayout.Bands[0].Tag = definedList;
            }


            // 2nd half of ConfigureDropDownUsingAppSchema
            FinishConfigureDropDownUsingAppSchema(dropDownList, forceRefresh, listTable, definedList, listDefinition);

            if (!listTable.Equals("Filter"))
            {
                // Applied last so the filter condition lands on the layout the finishing hook has
                // produced.
                SetupFilters(dropDownList);
            }
        }

        /// <summary>
        /// No-op in the base; Configure calls it before reconfiguring and the Disposed handler
        /// calls it during cleanup.
        /// </summary>
        protected virtual void RemoveEventSubscriptionsDependentOnAppSchema(CommonDropDownList dropDownList)
        {
        }

        /// <summary>
        /// No-op in the base; called after handlers are attached and band 0 is tagged, with the
        /// forceRefresh flag from Configure.
        /// </summary>
        protected virtual void FinishConfigureDropDownUsingAppSchema(CommonDropDownList dropDownList, bool forceRefresh, string listTable, Enum definedList, ListDefinition ti)
        {
        }

        /// <summary>
        /// No-op in the base; receives the table name already split from any sub-table part.
        /// </summary>
        protected virtual void ConfigureDropDownUsingAppSchema(CommonDropDownList dropDownList, string listTable, string subListTable, Enum definedList)
        {
        }

        /// <summary>
        /// The first read creates a plain base manager if nothing has been assigned; a subclass can
        /// install itself through the protected setter.
        /// </summary>
        public static DropDownListManagerBase Instance
        {
            get
            {
                return _instance ?? (_instance = new DropDownListManagerBase());
            }
            protected set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Makes the list pick-only: entries must match an item, typing free text is not allowed,
        /// and the popup menu is off.
        /// </summary>
        protected static void ConfigureSimpleNonAOF(CommonDropDownList dropDownList, string description, string value, int? maxLength)
        {
            dropDownList.DisplayMember = description;
            dropDownList.ValueMember = value;

            dropDownList.RequireValidEntry = true;
            dropDownList.DropDownStyle = UltraComboStyle.DropDownList;
            dropDownList.AllowPopupMenu = false;

            // Without a value the control's existing MaxLength is left unchanged.
            if (maxLength.HasValue)
            {
                dropDownList.MaxLength = maxLength.Value;
            }
        }

        /// <summary>
        /// Same setup with no length limit applied.
        /// </summary>
        protected static void ConfigureSimpleNonAOF(CommonDropDownList dropDownList, string description, string ValueType)
        {
            ConfigureSimpleNonAOF(dropDownList, description, ValueType, null);


        }

        /// <summary>
        /// No-op in the base; subclasses supply reloading of a list's data.
        /// </summary>
        public virtual void RefreshData(string listTable)
        {
        }

        /// <summary>
        /// Turns filtering on or off for a list and reapplies the stored active filter; it also
        /// runs after every ChangedFilter event.
        /// </summary>
        public void SetupFilters(CommonDropDownList dropDownList)
        {
            //Setup filter based on Active Filters storage.
            if (CommonServiceManager.ActiveFilterManager.ConvertFilterListNameToID(dropDownList.FilterTypeListName) != -1)
            {
                dropDownList.AllowFilter = true;
                // Drop-down filters are stored under this type name, the same one the change and
                // close handlers use.
                const TelveTro.Common.Controls.Filters.ActiveFilterType ACTIVE_FILTER_TYPE = ActiveFilterType.DropDown;

                // Returns -1 when no filter is active for this list.
                var activeFilterID = CommonServiceManager.ActiveFilterManager.GetActiveFilter(dropDownList.FilterTypeListName, ACTIVE_FILTER_TYPE.ToString());

                //Setup filter information.
                if (activeFilterID != -1)
                {
                    //Get all reference IDs for current Filter
                    var filteredData = CommonServiceManager.ActiveFilterManager.GetFilterResultData(
                        activeFilterID, dropDownList.FilterTypeListName,
                        ACTIVE_FILTER_TYPE.ToString(),
                        dropDownList.KeysForFilterGetRequests as NameValuePair[], true);

                    //Apply this data to the band 0 custom filter.
                    if (filteredData != null)
                    {
                        IEntity entity;
                        // The list's Tag holds the entity name, and the entity supplies the key
                        // column the filter compares against.
                        CommonServiceManager.CurrentDataService.TryGetEntity(dropDownList.Tag.ToString(), out entity);

                        var primaryKeyName = entity.PrimaryKeyName;
                        //First remove filter conditions already there. This will happen when filter changes.
                        dropDownList.ClearNonSystemFilterConditions();

                        //After clearing filter conditions see if band 0 even still exists. Will not exist on combo with no values.
                        if (dropDownList.DisplayLayout.Bands.Count > 0 && dropDownList.DisplayLayout.Bands[0].Columns.Count > 0)
                        {
                            // The custom condition matches rows whose primary key column value is
                            // among the filtered data.
                            var userCustomFilterCondition = new UserCustomFilterCondition(dropDownList.DisplayLayout.Bands[0].Columns[primaryKeyName], filteredData);

                            dropDownList.DisplayLayout.Bands[0].ColumnFilters[primaryKeyName].FilterConditions.Add(userCustomFilterCondition);
                        }
                    }
                }
                else
                {
                    //No filter use so clear out any existing filters.
                    dropDownList.ClearNonSystemFilterConditions();
                }
            }
            else
            {
                //No need to ask to add a filter for this type of drop down.
                dropDownList.AllowFilter = false;
            }
        }

        /// <summary>
        /// Virtual so a subclass can change how the list is updated after an add; AddOnTheFly calls
        /// this overload.
        /// </summary>
        public virtual void UpdateCurrentValue(CommonDropDownList dropDownList, string tableName, string identifierName,
            string newItem, Object currentValue)
        {
            CommonDropDownList.UpdateCurrentValue(dropDownList, tableName, identifierName, newItem, currentValue);
        }

        /// <summary>
        /// Overload used after edit and delete, when no new text or new value is passed.
        /// </summary>
        public virtual void UpdateCurrentValue(CommonDropDownList dropDownList, string tableName)
        {
            CommonDropDownList.UpdateCurrentValue(dropDownList, tableName);
        }

        /// <summary>
        /// The ID column is listed first, so it gets the ascending sort indicator; with two entries
        /// the headers are shown.
        /// </summary>
        public static void InitializeDropDown(UltraGridBand band, string id, string description)
        {
            var map = new Dictionary<string, string>
            {
                { id, ControlStrings.SingleFilterControl_IDColumnCaption },
                { description, ControlStrings.SingleFilterControl_DescriptionColumnName }
            };

            InitializeDropDown(band, map);
        }

        /// <summary>
        /// A single mapped column with an empty caption; headers are hidden because the map has one
        /// entry.
        /// </summary>
        protected static void InitializeDropDown(UltraGridBand band, string description)
        {
            var map = new Dictionary<string, string>
            {
                { description, "" }
            };

            InitializeDropDown(band, map);
        }

        /// <summary>
        /// Shows only the mapped columns, ordered and captioned by the map, and hides all others.
        /// </summary>
        protected static void InitializeDropDown(UltraGridBand band, Dictionary<string, string> map)
        {
            // Headers appear only when more than one column is mapped.
            band.ColHeadersVisible = map.Count > 1;
            foreach (UltraGridColumn column in band.Columns)
            {
                var i = 0;
                // i ends as the key's position in the map's enumeration order, or as map.Count
                // when the column is not mapped.
                foreach (var pair in map)
                {
                    if (!pair.Key.Equals(column.Key))
                    {
                        i++;
                        continue;
                    }

                    // Only the first mapped column gets a sort indicator.
                    if (i == 0)
                    {
                        column.SortIndicator = SortIndicator.Ascending;
                    }

                    column.Header.Caption = pair.Value;

                    // Example: with map {ID, Desc} a column keyed "Desc" gets position 1, while a
                    // column keyed "Notes" matches nothing, leaves i at 2 and is hidden.
                    column.Header.VisiblePosition = i;
                    break;
                }

                column.Hidden = (i >= map.Count);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shows the setup screen modally, starts the add once the form activates, then passes the
        /// typed text and the new value back to the list.
        /// </summary>
        private void AddOnTheFly(CommonDropDownList dropDownList, Control setupScreen, string newItem, IEntity entity)
        {
            var form = CreateOnTheFlyForm(dropDownList, setupScreen, entity, newItem);

            form.Activated += AddActivated;
            form.ShowDialog(dropDownList.FindForm());

            // The identifier name is passed only when the entity has one; otherwise it stays null.
            string currentIdentifierName = null;
            if (entity.HasIdentifier)
            {
                currentIdentifierName = entity.IdentifierName;
            }

            // The value is read from the setup control after the dialog closes, so it reflects
            // what was saved.
            UpdateCurrentValue(dropDownList, dropDownList.Tag.ToString(), currentIdentifierName, newItem, form.OnTheFlyControl.GetCurrentValueFromList(dropDownList.ValueMember));

            // Disposed only after the current value has been read from the setup control.
            form.Dispose();
        }

        /// <summary>
        /// When the setup control has no list, the item is loaded before showing, and the form is
        /// skipped if that load fails.
        /// </summary>
        private void EditOnTheFly(CommonDropDownList dropDownList, Control setupScreen, Object itemValue, IEntity entity)
        {
            var form = CreateOnTheFlyForm(dropDownList, setupScreen, entity, itemValue);

            var canSetupControl = true;
            if (!form.OnTheFlyControl.HasList)
            {
                //Move data (if available) for item to edit into setup view.
                canSetupControl = form.OnTheFlyControl.LoadItem(form.DropDownList.ValueMember, (int)form.ItemValue);
            }

            if (canSetupControl)
            {
                form.Activated += EditActivated;
                form.ShowDialog(dropDownList.FindForm());
            }

            // The list is updated whether or not the dialog was shown.
            UpdateCurrentValue(dropDownList, dropDownList.Tag.ToString());
            form.Dispose();
        }

        /// <summary>
        /// Same flow as editing, but the activated handler starts a delete.
        /// </summary>
        private void DeleteOnTheFly(CommonDropDownList dropDownList, Control setupScreen, Object itemValue, IEntity entity)
        {
            var form = CreateOnTheFlyForm(dropDownList, setupScreen, entity, itemValue);

            var canSetupControl = true;
            if (!form.OnTheFlyControl.HasList)
            {
                //Move data (if available) for item to edit into setup view.
                canSetupControl = form.OnTheFlyControl.LoadItem(form.DropDownList.ValueMember, (int)form.ItemValue);
            }

            if (canSetupControl)
            {
                form.Activated += DeleteActivated;
                form.ShowDialog(dropDownList.FindForm());
            }

            // Runs even when the item could not be loaded and no dialog was shown.
            UpdateCurrentValue(dropDownList, dropDownList.Tag.ToString());
            form.Dispose();
        }

        /// <summary>
        /// No-op in the base; runs before the form is built, so subclasses can hand the entity and
        /// value to the setup control.
        /// </summary>
        protected virtual void ConfigureControlsEntity(IOnTheFlyControl onTheFlyControl, CommonDropDownList dropDownList,
            Control setupScreen, IEntity entity, Object itemValue)
        {
        }

        public static WorkItem WorkItem
        {
            get
            {
                return _workItem;
            }
            set
            {
                _workItem = value;
            }
        }

        /// <summary>
        /// Shows a fixed-size dialog.
        /// </summary>
        public static void ShowOnTheFlyDialog<DETAILWORKITEM>(OnTheFlyContext context)
            where DETAILWORKITEM : SetupViewWorkItemBase, new()
        {
            ShowOnTheFlyDialog<DETAILWORKITEM>(context, false);
        }

        public static void ShowOnTheFlyDialog<DETAILWORKITEM>(OnTheFlyContext context, bool resizable)
            where DETAILWORKITEM : SetupViewWorkItemBase, new()
        {
            // The dialog gets a parent view only when WorkItem is a setup view work item;
            // otherwise it is passed null.
            Control parentView = null;
            if (WorkItem is SetupViewWorkItemBase baseParent)
            {
                parentView = baseParent.SetupView as Control;
            }
            MainMenuController.ShowDialog<DETAILWORKITEM, SetupDialog.SetupDialog>(WorkItem, parentView, false, resizable,
                                                                       context);
        }

        /// <summary>
        /// No-op in the base; handlers call it when GetSetupScreen returns no setup screen.
        /// </summary>
        public virtual void PerformOnTheFlyOperation(OnTheFlyContext context)
        {
        }

        /// <summary>
        /// Creates a form that contains the setup screen
        /// </summary>
        /// <param name="dropDownList">The drop down list of the parent form</param>
        /// <param name="setupScreen">The set up screen</param>
        /// <param name="entity">Entity being worked with</param>
        /// <param name="itemValue">The current value being worked with </param>
        private DropDownListForm CreateOnTheFlyForm(CommonDropDownList dropDownList, Control setupScreen, IEntity entity, Object itemValue)
        {
            // The setup screen must contain a setup control; it is configured before it is placed
            // in the form.
            var setupControl = OnTheFlyStarter.FindSetupControl(setupScreen);

            ConfigureControlsEntity(setupControl, dropDownList, setupScreen, entity, itemValue);
            var dockStyle = DockStyle.Left;
            // Docks the setup's list pane where the main form's list pane is, or on the left when
            // there is no current main form.
            if (IUI.MainForm.CurrentMainForm != null)
            {
                dockStyle = IUI.MainForm.CurrentMainForm.CurrentListPaneDockStyle();
            }
            setupControl.DockListPaneAtNewPosition(dockStyle, true);
            setupControl.DoneButtonVisible = true;
            // The setup screen fills the form, and ClientSize starts from its size.
            setupScreen.Dock = DockStyle.Fill;

            var form = new DropDownListForm
                       {
                           Name = "OnTheFlyForm." + setupScreen.GetType().Name,
                           DropDownList = dropDownList,
                           OnTheFlyControl = setupControl,
                           ItemValue = itemValue,
                           MinimizeBox = false,
                           MaximizeBox = false,
                           StartPosition = FormStartPosition.CenterParent,
                           ClientSize = setupScreen.Size,
                           PreferredSizeControl = setupScreen,
                           Text = setupControl.Text,
                           Controls = { setupScreen }
                       };
            // Closing saves through the setup control, Close hides the form, and text changes
            // update the title.
            form.Closing += OnTheFlyForm_Closing;
            setupControl.Close += OnTheFlySetupControl_Close;
            setupControl.TextChanged += OnTheFlySetupControl_TextChanged;

            // Folds up an open drop-down before the modal form appears over it.
            if (dropDownList.IsDroppedDown)
            {
                dropDownList.ToggleDropdown();
            }
            return form;
        }

        /// <summary>
        /// Returning null, as the base does, sends add, edit and delete through
        /// PerformOnTheFlyOperation.
        /// </summary>
        protected virtual Control GetSetupScreen(string tableName, CommonDropDownList dropDownList)
        {
            return null;
        }

        private void DropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Both values are filled by the hook; if it leaves the column name empty, no status
            // filter is added.
            var statusColumnName = "";
            var activeStatusKey = 0;

            var dropDownList = (CommonDropDownList)sender;
            InitializeLayoutUsingAppSchema(ref activeStatusKey, dropDownList, e, ref statusColumnName);
            if (statusColumnName.Length > 0)
            {
                // The tag marks this as the system active-status condition for band 0, separate
                // from user filter conditions.
                e.Layout.Bands[0].ColumnFilters[statusColumnName].FilterConditions.Add(FilterComparisionOperator.Equals, activeStatusKey).Tag = "SYSTEM_ACTIVESTATUSONLY";
            }
        }

        /// <summary>
        /// No-op in the base; a subclass sets the status column name and the key that means active.
        /// </summary>
        protected virtual void InitializeLayoutUsingAppSchema(ref int activeStatusKey, CommonDropDownList dropDownList, InitializeLayoutEventArgs e, ref string statusColumnName)
        {
        }

        /// <summary>
        /// The list's Tag holds the table name used both to pick a setup screen and to look up the
        /// entity.
        /// </summary>
        private void DropDownList_AddItem(object sender, AddNewItemEventArgs e)
        {
            var dropDownList = (CommonDropDownList)sender;
            var tableName = dropDownList.Tag.ToString();
            Control setupScreen = GetSetupScreen(tableName, dropDownList);
            IEntity entity;
            CommonServiceManager.CurrentDataService.TryGetEntity(tableName, out entity);

            //Check if create on the fly using a setup view or static list edit.
            if (setupScreen != null)
            {
                AddOnTheFly(dropDownList, setupScreen, e.NewItem, entity);
                return;
            }

            // An add carries the typed text and no item value; the list receives the context
            // before the operation runs.
            var context = new OnTheFlyContext(tableName, dropDownList, null, e.NewItem, OnTheFlyOperations.Add, entity);
            dropDownList.UpdateOnTheFlyContext(context);
            PerformOnTheFlyOperation(context);
        }

        /// <summary>
        /// Same dispatch as adding, but passes the existing item value instead of typed text.
        /// </summary>
        private void DropDownList_EditItem(object sender, EditExistingItemEventArgs e)
        {
            var dropDownList = (CommonDropDownList)sender;

            var tableName = dropDownList.Tag.ToString();
            Control setupScreen = GetSetupScreen(tableName, dropDownList);
            IEntity entity;
            CommonServiceManager.CurrentDataService.TryGetEntity(tableName, out entity);

            //Check if create on the fly using a setup view or static list edit.
            if (setupScreen != null)
            {
                EditOnTheFly(dropDownList, setupScreen, e.ItemValue, entity);
                return;
            }

            var context = new OnTheFlyContext(tableName, dropDownList, e.ItemValue, null, OnTheFlyOperations.Edit, entity);
            dropDownList.UpdateOnTheFlyContext(context);
            PerformOnTheFlyOperation(context);
        }

        /// <summary>
        /// Same dispatch as editing, with the Delete operation.
        /// </summary>
        private void DropDownList_DeleteItem(object sender, EditExistingItemEventArgs e)
        {
            var dropDownList = (CommonDropDownList)sender;
            var tableName = dropDownList.Tag.ToString();
            Control setupScreen = GetSetupScreen(tableName, dropDownList);
            IEntity entity;
            CommonServiceManager.CurrentDataService.TryGetEntity(tableName, out entity);

            //Check if create on the fly using a setup view or static list edit.
            if (setupScreen != null)
            {
                DeleteOnTheFly(dropDownList, setupScreen, e.ItemValue, entity);
                return;
            }

            var context = new OnTheFlyContext(tableName, dropDownList, e.ItemValue, null, OnTheFlyOperations.Delete, entity);
            dropDownList.UpdateOnTheFlyContext(context);
            PerformOnTheFlyOperation(context);
        }

        /// <summary>
        /// Opens the filter picker modally on the list's parent and preselects the active filter.
        /// </summary>
        private static void DropDownList_ChangeFilter(object sender, ChangeFilterEventArgs e)
        {
            var activeFilterResult = CommonServiceManager.ActiveFilterManager.GetActiveFilter(e.ListName, ActiveFilterType.DropDown.ToString());

            var filterSelectionForm = new FilterSelectionForm(e.ListName, activeFilterResult);

            //Attach the event handler for filter closed event.
            filterSelectionForm.FilterSelectionClose += FilterSelectionClose;

            filterSelectionForm.ShowDialog(((Control)sender).Parent);

            //Detach the event handler for the filter closed event.
            filterSelectionForm.FilterSelectionClose -= FilterSelectionClose;
        }

        /// <summary>
        /// An event handler for the Filter Selection dialog's close filter event.
        /// </summary>
        private static void FilterSelectionClose(object sender, FilterSelectionCloseArgs e)
        {
            if (!e.IsCancelled)
            {
                if (e.NewFilterId != -1)
                {
                    // Stores the choice under the list name derived from the filter type, as a
                    // drop-down filter.
                    CommonServiceManager.ActiveFilterManager.UpdateActiveFilter(e.NewFilterId, CommonServiceManager.ActiveFilterManager.ConvertFilterTypeIDToListName(e.FilterType), ActiveFilterType.DropDown.ToString(), true);
                }
                else
                {
                    CommonServiceManager.ActiveFilterManager.RemoveActiveFilter(CommonServiceManager.ActiveFilterManager.ConvertFilterTypeIDToListName(e.FilterType), ActiveFilterType.DropDown.ToString());
                }
            }
        }

        /// <summary>
        /// Reapplies filters on the list that raised the event.
        /// </summary>
        private void DropDownList_ChangedFilter(object sender, ChangeFilterEventArgs e)
        {
            SetupFilters((CommonDropDownList)sender);
        }

        /// <summary>
        /// Hides the form instead of closing it, so the manager can still read the setup control
        /// and dispose the form itself.
        /// </summary>
        private static void OnTheFlySetupControl_Close(object sender, EventArgs e)
        {
            ((IOnTheFlyControl)sender).FindForm().Hide();
        }

        /// <summary>
        /// Keeps the form's title in step with the setup control's text.
        /// </summary>
        private static void OnTheFlySetupControl_TextChanged(object sender, EventArgs e)
        {
            OnTheFlyStarter.UpdateFormText((IOnTheFlyControl)sender);
        }

        /// <summary>
        /// Runs once: it unsubscribes itself, then queues the add so it starts after the form has
        /// finished activating.
        /// </summary>
        private static void AddActivated(object sender, EventArgs e)
        {
            MultimonitorTools.AdjustFormSizeToScreen(sender as Form);

            var form = (DropDownListForm)sender;
            form.Activated -= AddActivated;
            form.BeginInvoke(new OnTheFlyInvokeDelegate(AddInvoked), new object[] { form });
        }

        /// <summary>
        /// Signature used to queue the add, edit or delete start on the form's UI thread.
        /// </summary>
        private delegate void OnTheFlyInvokeDelegate(DropDownListForm onTheFlyForm);

        /// <summary>
        /// For an add, ItemValue holds the text typed into the list, so it must be a string.
        /// </summary>
        private static void AddInvoked(DropDownListForm onTheFlyForm)
        {
            onTheFlyForm.OnTheFlyControl.AddItem((string)onTheFlyForm.ItemValue);
        }

        /// <summary>
        /// Same one-time pattern as AddActivated, queuing the edit.
        /// </summary>
        private static void EditActivated(object sender, EventArgs e)
        {
            MultimonitorTools.AdjustFormSizeToScreen(sender as Form);

            var form = (DropDownListForm)sender;
            form.Activated -= EditActivated;
            form.BeginInvoke(new OnTheFlyInvokeDelegate(EditInvoked), new object[] { form });
        }

        /// <summary>
        /// When the setup control has a list, the item is loaded here after showing; without a list
        /// it was loaded before showing.
        /// </summary>
        private static void EditInvoked(DropDownListForm onTheFlyForm)
        {
            var canContinue = true;

            var control = onTheFlyForm.OnTheFlyControl;
            if (onTheFlyForm.OnTheFlyControl.HasList)
            {
                //Ask user to open item if list is available.
                canContinue = control.LoadItem(onTheFlyForm.DropDownList.ValueMember, (int)onTheFlyForm.ItemValue);
            }

            if (canContinue)
            {
                control.Edit();
            }
        }

        /// <summary>
        /// Same one-time pattern as AddActivated, queuing the delete.
        /// </summary>
        private static void DeleteActivated(object sender, EventArgs e)
        {
            MultimonitorTools.AdjustFormSizeToScreen(sender as Form);

            var form = (DropDownListForm)sender;
            form.Activated -= DeleteActivated;
            form.BeginInvoke(new OnTheFlyInvokeDelegate(DeleteInvoked), new object[] { form });
        }

        /// <summary>
        /// Deletes only if the item could be loaded; the true argument is passed to Delete.
        /// </summary>
        private static void DeleteInvoked(DropDownListForm onTheFlyForm)
        {
            var canContinue = true;

            var control = onTheFlyForm.OnTheFlyControl;
            if (onTheFlyForm.OnTheFlyControl.HasList)
            {
                //Ask user to open item if list is available.
                canContinue = control.LoadItem(onTheFlyForm.DropDownList.ValueMember, (int)onTheFlyForm.ItemValue);
            }

            if (canContinue)
            {
                control.Delete(true);
            }
        }

        /// <summary>
        /// A close already cancelled elsewhere is left alone; otherwise the form stays open while
        /// saving returns false.
        /// </summary>
        private static void OnTheFlyForm_Closing(object sender, CancelEventArgs e)
        {
            if (e.Cancel) return;
            var control = ((DropDownListForm)sender).OnTheFlyControl;
            e.Cancel = !control.Save(true);
        }

        // DO not mark static, sig depends on this being non-static
        private void dropDownList_Disposed(object sender, EventArgs e)
        {
            // Undoes what Configure attached; senders of other types are ignored.
            if (sender is CommonDropDownList dropDownList)
            {
                dropDownList.AddItem -= DropDownList_AddItem;
                dropDownList.EditItem -= DropDownList_EditItem;
                dropDownList.DeleteItem -= DropDownList_DeleteItem;
                dropDownList.InitializeLayout -= DropDownList_InitializeLayout;
                RemoveEventSubscriptionsDependentOnAppSchema(dropDownList);

                // Drops the list's reference to the shared active filter data set.
                dropDownList.ActiveFiltersDataSet = null;
                dropDownList.ChangedFilter -= DropDownList_ChangedFilter;
                var listName = dropDownList.Tag as string;
                // Mirrors Configure, which attached ChangeFilter only for tables other than
                // "Filter"; here the Tag string is tested.
                if (!"Filter".Equals(listName)) { dropDownList.ChangeFilter -= DropDownList_ChangeFilter; }

                dropDownList.Disposed -= dropDownList_Disposed;
            }
        }

        #endregion
        /// <summary>
        /// The base ignores the enum member and returns a plain SmartComboBase; subclasses can
        /// override this to choose the combo by member.
        /// </summary>
        public virtual SmartComboBase CreateSmartCombo(Enum definedList)
        {
            return new SmartComboBase();
        }
    }
}
