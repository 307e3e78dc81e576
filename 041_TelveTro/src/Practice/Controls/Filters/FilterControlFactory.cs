/*
 * Builds the editor controls that filter lines use to take values: single-value drop-downs, range
 * (from/to) editors, multiple-selection controls and forms, and a picker over saved filters of one
 * type. Most public requests first walk FilterControlFactories.Factories. Module factories, and
 * those that also implement IFilterControlCreator, may supply the control, and the first non-null
 * answer wins. The built-in choice runs only when no factory answers. It checks the column against
 * a fixed order of kinds (industry code, date, string, decimal, boolean) and then falls back to a
 * lookup-list drop-down bound to a table loaded through PracticeSchema.ListFacade. The
 * saved-filter picker wires add, edit and delete handlers that open the filter setup screen and
 * call LoadList for "Filter" again afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.TypedDataSets;
using TelveTro.Common.Security;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls.SelectIndustryCode;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls.Filters
{
    /// <summary>
    /// Factory to generate filter value controls.
    /// </summary>
    public partial class FilterControlFactory : IFilterControlFactoryEx
    {
        /// <summary>
        /// The one shared instance, set by the static constructor and never reassigned, so every
        /// read of Instance returns the same object.
        /// </summary>
        private static readonly FilterControlFactory _instance;

        /// <summary>
        /// The static constructor runs before the type is first used, so _instance is already set
        /// when Instance is read.
        /// </summary>
        static FilterControlFactory()
        {
            _instance = new FilterControlFactory();
        }

        /// <summary>
        /// Private, so Instance is the only way for outside code to obtain a factory.
        /// </summary>
        private FilterControlFactory()
        { }

        /// <summary>
        /// Gets the one and only instance of this factory.
        /// </summary>
        /// <value>The instance.</value>
        public static FilterControlFactory Instance
        {
            get { return _instance; }
        }

        #region IFilterControlFactory Members

        /// <summary>
        /// Gets an IValueControl (filter) for the passed in list and primary key column.
        /// </summary>
        /// <param name="lookupListName">lookup list name</param>
        /// <param name="lookupValueMember">lookup primary key column</param>
        /// <returns>IValueControl</returns>
        public IValueControl GetSingleControl(string lookupListName, string lookupValueMember)
        {
            // Because isSingleControl is true, module factories receive a null display member. If
            // no factory answers and the column is no special kind, a FilterSingleValueControl is
            // built instead of a FilterValueControl. With no base type row, the
            // IFilterControlCreator.GetSingleControl step is skipped.
            return this.GetFilterSingleSelectionControl(lookupListName, lookupValueMember, "description", // lookupDisplayMemeber
                true, null, FilterControlUsage.FromSingle);
        }

        /// <summary>
        /// Gets an IValueControl (filter) for the passed in list and primary key column.
        /// </summary>
        /// <param name="filterBaseTypeRow">filter base type row</param>
        /// <returns>IValueControl</returns>
        public IValueControl GetSingleControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow)
        {
            // Same path as the name-based overload, but the row is passed on, so module factories
            // that implement IFilterControlCreator are asked through GetSingleControl(row) first.
            // FilterLineTypeRow is read without a check, so the row must have one.
            return this.GetFilterSingleSelectionControl(filterBaseTypeRow.FilterLineTypeRow.LookupListName, filterBaseTypeRow.FilterLineTypeRow.LookupValueMember, "description", // lookupDisplayMemeber
                true, filterBaseTypeRow, FilterControlUsage.FromSingle);
        }

        /// <summary>
        /// Gets an IValueControl (filter) for the given filter type in which
        /// more than one instance of the filter is allowed.
        /// </summary>
        /// <param name="filterTypeKey">filter type key</param>
        /// <param name="currentFilterKey">filter key</param>
        /// <returns>IValueControl</returns>
        public IValueControl GetSubfilterControl(int filterTypeKey, int currentFilterKey)
        {
            // Zero or negative type keys produce no control, so callers must handle a null result.
            if (filterTypeKey <= 0)
            {
                return null;
            }

            //remove the filter pertaining to the filter type and the given key.  It's not needed because,
            //you cannot combined you with yourself
            FilterValueControl ddl = new FilterValueControl
                                         {
                                             RequireValidEntry = true,
                                             AllowShrinkingList = false
                                         };

            // Only the description column stays visible, captioned from the "Filter" entity and
            // marked with an ascending sort indicator; every other column of the Filter table is
            // hidden.
            ddl.InitializeLayout += delegate(Object sender, InitializeLayoutEventArgs e)
            {
                foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
                {
                    if (column.Key == "description")
                    {
                        column.Hidden = false;
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Filter", "description");
                        column.SortIndicator = SortIndicator.Ascending;
                    }
                    else
                    {
                        column.Hidden = true;
                    }
                }
            };

            // For type 4 and current filter 12 this yields filter_type_KEY = 4 AND filter_KEY <>
            // 12, so the list offers the other filters of the same type and never the one being
            // edited.
            string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} <> {3}",
                "filter_type_KEY", filterTypeKey, 
                "filter_KEY", currentFilterKey);

            //filter by the filter type and exclude this filter from the list
            string tableName = PracticeSchema.ListFacade.Instance.LoadList("Filter", true);
            // The view keeps current rows only and gets no sort expression.
            ddl.DataSource = new DataView(PracticeSchema.ListFacade.Instance.Tables[tableName], filter, string.Empty, DataViewRowState.CurrentRows);
            ddl.ValueMember = "filter_KEY";
            ddl.DisplayMember = "description";
            // The on-the-fly strings are built from the description that the active filter manager
            // gives for this filter type key.
            ddl.OnTheFlyStrings = new FilterOnTheFlyStrings(CommonServiceManager.ActiveFilterManager.ConvertFilterTypeIDToDescription(filterTypeKey));

            // The type key is parked on the context menu's Tag because the static add, edit and
            // delete handlers receive only the control as sender. GetFilterOnTheFlyStarter reads
            // it back and unboxes it to int.
            ddl.ContextMenu.Tag = filterTypeKey;
            ddl.AddItem += AddItem_Click;
            ddl.EditItem += EditItem_Click;
            ddl.DeleteItem += DeleteItem_Click;

            return ddl;
        }

        /// <summary>
        /// Wraps a screen factory in an OnTheFlyStarter. The delegate ignores its own argument and
        /// always opens the setup screen for the type key captured here. The cast to int happens
        /// only when the screen is created, so the Tag must hold a boxed int, as
        /// GetSubfilterControl stores it.
        /// </summary>
        private static OnTheFlyStarter GetFilterOnTheFlyStarter(object filterTypeKeyObject)
        {
            // UI dependent components
            OnTheFlyStarter.CreateScreenDelegate gettingScreen = delegate(object updatedTypeKey)
                {
                    //Default to filter setup screen when going on the fly
                    return FilterSetupControl.GetFilterSetupScreen((int)filterTypeKeyObject, null);
                };

            return new OnTheFlyStarter(gettingScreen);
        }

        /// <summary>
        /// Handles an add request typed into the picker; senders that are not a FilterValueControl
        /// are ignored.
        /// </summary>
        private static void AddItem_Click(object sender, AddNewItemEventArgs e)
        {
            var dropDownList = sender as FilterValueControl;
            if (dropDownList != null)
            {
                OnTheFlyStarter starter = GetFilterOnTheFlyStarter(dropDownList.ContextMenu.Tag);

                // The order is: open the add screen with the typed text and get back the new
                // filter id, call LoadList for "Filter" again, then hand the typed text and new id
                // to UpdateCurrentValue. This way the value update runs after the list load.
                object newFilterID = starter.AddOnTheFly(dropDownList.FindForm(), "FilterID", e.NewItem);
                PracticeSchema.ListFacade.Instance.LoadList("Filter", true);

                CommonDropDownList.UpdateCurrentValue(dropDownList, "Filter", dropDownList.DisplayMember, e.NewItem, newFilterID);
            }
        }

        /// <summary>
        /// Handles an edit request. Nothing happens unless the item value is a boxed int, so null
        /// or string values are ignored.
        /// </summary>
        private static void EditItem_Click(object sender, EditExistingItemEventArgs e)
        {
            var dropDownList = sender as FilterValueControl;
            if (dropDownList != null)
            {
                if (e.ItemValue is int)
                {
                    OnTheFlyStarter starter = GetFilterOnTheFlyStarter(dropDownList.ContextMenu.Tag);
                    // EditOnTheFly reports whether the filter was updated. LoadList for "Filter"
                    // and UpdateCurrentValue run in either case, before that flag is checked.
                    bool filterUpdated = starter.EditOnTheFly(dropDownList.FindForm(), "FilterID", e.ItemValue);
                    PracticeSchema.ListFacade.Instance.LoadList("Filter", true);

                    // updates the editted filter
                    CommonDropDownList.UpdateCurrentValue(dropDownList, "Filter");

                    // applying filter results
                    if (filterUpdated)
                    {
                        // The apply event is raised only when all three hold: the edit reported an
                        // update, the control's direct parent is a FilterSingleLine, and the
                        // starter says it was modified.
                        var singleFilterControl = dropDownList.Parent as FilterSingleLine;
                        if (singleFilterControl != null && starter.Modified)
                        {
                            singleFilterControl.FireRaiseApplyFilterEvent(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a delete request with the same sender and boxed-int guards as edit. The list is
        /// loaded again and the current value updated, but no apply event is raised.
        /// </summary>
        private static void DeleteItem_Click(object sender, EditExistingItemEventArgs e)
        {
            var dropDownList = sender as FilterValueControl;
            if (dropDownList != null)
            {
                if (e.ItemValue is int)
                {
                    OnTheFlyStarter starter = GetFilterOnTheFlyStarter(dropDownList.ContextMenu.Tag);
                    starter.DeleteOnTheFly(dropDownList.FindForm(), "FilterID", e.ItemValue);
                    PracticeSchema.ListFacade.Instance.LoadList("Filter", true);

                    // Clear the filter if needed.
                    CommonDropDownList.UpdateCurrentValue(dropDownList, "Filter");
                }
            }
        }

        /// <summary>
        /// Gets an IMultipleSelectionControl (filter) for the given list name, filter (database) column
        /// and description, suitable when the filter value set is drawn from a single database table.
        /// </summary>
        /// <param name="listName">list name</param>
        /// <param name="filterColumn">filter column name</param>
        /// <param name="filterLineID">filter line id</param>
        /// <param name="dataSet">selected items</param>
        /// <returns>IMultipleSelectionControl</returns>
        public IMultipleSelectionControl GetSelectedControl(string listName, string filterColumn, int filterLineID, FilterConfigurationDataSet dataSet)
        {
            // Name-based path: with no filter line row, the control is constructed from the list
            // name and column alone.
            return GetSelectedControlCore(listName, filterColumn, filterLineID, dataSet, null);
        }

        /// <summary>
        /// Gets an IMultipleSelectionControl (filter) given a filter line row.
        /// </summary>
        /// <param name="filterLineRow">filter line row</param>
        /// <returns>IMultipleSelectionControl</returns>
        public IMultipleSelectionControl GetSelectedControl(FilterConfigurationDataSet.FilterLineRow filterLineRow)
        {
            // Takes the list name and value member from the row's base type and line type rows.
            // The row's DataSet is cast to FilterConfigurationDataSet, so the row must belong to
            // one.
            FilterConfigurationDataSet.FilterBaseTypeRow baseTypeRow = filterLineRow.FilterBaseTypeRow;
            string lookupListName = baseTypeRow.FilterLineTypeRow.LookupListName;
            string lookupValueMember = baseTypeRow.FilterLineTypeRow.LookupValueMember;
            int filterLineID = filterLineRow.FilterLineID;
            FilterConfigurationDataSet dataSet = (FilterConfigurationDataSet)filterLineRow.Table.DataSet;

            return GetSelectedControlCore(lookupListName, lookupValueMember, filterLineID, dataSet, filterLineRow);
        }

        /// <summary>
        /// Returns null for excluded list/column pairs and for typed kinds. Otherwise it creates a
        /// FilterMultipleSelectionControl and, for a non-zero line id, preloads it with the saved
        /// selections, each looked up to get its description and id.
        /// </summary>
        private static IMultipleSelectionControl GetSelectedControlCore(string lookupListName, string lookupValueMember, int filterLineID, FilterConfigurationDataSet dataSet, FilterConfigurationDataSet.FilterLineRow filterLineRow)
        {
            // GetSelectionControl rejects empty list names and four specific list/key pairs; those
            // get no control at all.
            if (!GetSelectionControl(lookupListName, lookupValueMember))
            {
                return null;
            }

            // defaults to single selection control
            if (IsIndustryCodeFilter(lookupValueMember) ||
                IsDateFilter(lookupListName, lookupValueMember) ||
                IsStringFilter(lookupListName, lookupValueMember) ||
                IsDecimalFilter(lookupListName, lookupValueMember) ||
                IsBooleanFilter(lookupListName, lookupValueMember))
            {
                // A match on any typed kind means no multiple-selection control. The checks run in
                // the order written and stop at the first match.
                return null;
            }

            FilterMultipleSelectionControl multipleSelectionControl = null;

            // A control built from the row is preferred; the name-based constructor is used only
            // when no row was given.
            if (filterLineRow != null)
            {
                multipleSelectionControl = new FilterMultipleSelectionControl(filterLineRow);
            }

            if (multipleSelectionControl == null)
            {
                multipleSelectionControl = new FilterMultipleSelectionControl(lookupListName, lookupValueMember);
            }

            // load selected items onto control
            if (filterLineID != 0)
            {
                // A line id of zero means no saved selections are looked up, and the bare control
                // is returned.
                ArrayList selectedItems = new ArrayList();
                string dataPattern = string.Format(new DataSetExpressionFormatter(), "Selected Is Not Null AND FilterLineID = {0}",
                    filterLineID);

                DataTable filterSelectTable = dataSet.Tables["FilterSelect"];
                DataRow[] rows = filterSelectTable.Select(dataPattern);

                if (rows.Length > 0)
                {
                    // This temporary one-column int table, with invariant locale, serves as the
                    // key set for the In restriction below.
                    var descriptionTable = new DataTable
                                               {
                                                   Locale = CultureInfo.InvariantCulture
                                               };
                    descriptionTable.Columns.Add("Key", typeof(int));

                    // generate all the filter keys.
                    foreach (DataRow row in rows)
                    {
                        // Each saved selection becomes one Key row; selections 5 and 9 give a
                        // two-row key table.
                        DataRow newRow = descriptionTable.NewRow();
                        newRow[0] = row["selected"];
                        descriptionTable.Rows.Add(newRow);
                    }

                    // convert all the database values in description value
                    var keyExpression = new Expression(descriptionTable);
                    // The value column is used both to restrict the lookup and as a projected
                    // column, so the key can be read back from each result row.
                    var valueColumn = new FieldReference(lookupValueMember);
                    var columnsToLookUp = new List<FieldReference>();

                    // always retrieve key and description
                    columnsToLookUp.Add(valueColumn);
                    columnsToLookUp.Add(new FieldReference("description"));

                    // check if the column exist (id, ksc code, or name)
                    PracticeSchema.ServiceManager.CurrentDataService.TryGetEntity(lookupListName, out IEntity lookupEntity);
                    // The id column is optional. It is projected only when the list resolves to an
                    // entity whose column descriptors include the control's IdColumnName.
                    bool idColumnExist = lookupEntity != null && lookupEntity.ColumnDescriptors.Contains(multipleSelectionControl.IdColumnName);
                    if (idColumnExist)
                    {
                        columnsToLookUp.Add(new FieldReference(multipleSelectionControl.IdColumnName));
                    }

                    // The query keeps lookup rows whose value member is in the key table and drops
                    // all columns but the projected ones. Keys 5 and 9 return at most two rows,
                    // each with key, description and, if present, id.
                    var lookUpListExpression = new TableReference(lookupListName);

                    // retrieve all the filter components.
                    DataTable descriptionLookUpTable = PracticeSchema.ServiceManager.CurrentDataService
                        .QueryTable(
                            lookupListName,
                            lookUpListExpression.Restrict(valueColumn.In(keyExpression)).DropAllBut(columnsToLookUp.ToArray()));

                    // When the id column is absent, every item gets this empty id.
                    const string emptyString = "";
                    foreach (DataRow descriptionLookUpRow in descriptionLookUpTable.Rows)
                    {
                        string id;

                        if (idColumnExist)
                        {
                            // Field<string> needs the column to hold strings; a DBNull value gives
                            // a null id.
                            id = descriptionLookUpRow.Field<string>(multipleSelectionControl.IdColumnName);
                        }
                        else
                        {
                            id = emptyString;
                        }

                        // Each item carries description, id and the key converted to int with
                        // invariant culture, whatever numeric type the query returned.
                        selectedItems.Add(new FilterSelectItem(
                            descriptionLookUpRow.Field<string>("description"),
                            id,
                            Convert.ToInt32(descriptionLookUpRow[lookupValueMember], CultureInfo.InvariantCulture)));
                    }
                }

                // Items is replaced only when the lookup found rows; otherwise it is left as the
                // constructor set it.
                if (selectedItems.Count > 0)
                {
                    multipleSelectionControl.Items = selectedItems;
                }
            }

            return multipleSelectionControl;
        }

        /// <summary>
        /// Gets an IValueControl (filter) for use in a FilterLine, suitable for WHERE x BETWEEN y AND z type
        /// filters.
        /// </summary>
        /// <param name="filterBaseTypeRow">filter base type row</param>
        /// <param name="lookupDisplayMember">display column name</param>
        /// <param name="filterControlUsage">indicates where this value control is being used</param>
        /// <returns></returns>
        /// <remarks>
        /// This function is suitable for creating filter value controls on the fly.
        /// </remarks>
        public IValueControl GetRangeControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, string lookupDisplayMember, FilterControlUsage filterControlUsage)
        {
            // The row is checked here because its FilterLineTypeRow is read straight away.
            if (filterBaseTypeRow == null)
            {
                throw new ArgumentNullException("filterBaseTypeRow");
            }

            string lookupListName = filterBaseTypeRow.FilterLineTypeRow.LookupListName;
            string lookupValueMember = filterBaseTypeRow.FilterLineTypeRow.LookupValueMember;

            // Only factories that implement IFilterControlCreator are asked here, through
            // GetRangeControl(row), and the first non-null control is returned. The others are
            // consulted later in GetFilterSingleSelectionControl.
            foreach (IModuleFilterControlFactory filterControlFactory in FilterControlFactories.Factories)
            {
                IValueControl control = null;

                IFilterControlCreator creator = filterControlFactory as IFilterControlCreator;
                if (creator != null)
                {
                    control = creator.GetRangeControl(filterBaseTypeRow, lookupDisplayMember, filterControlUsage);
                }

                if (control != null)
                {
                    return control;
                }
            }

            // Fallback with isSingleControl false: the display member is forwarded to module
            // factories, and the last resort is a FilterValueControl. Creator factories are asked
            // again here, this time through GetSingleControl(row).
            return this.GetFilterSingleSelectionControl(
                lookupListName,
                lookupValueMember,
                lookupDisplayMember,
                false,
                filterBaseTypeRow,
                filterControlUsage);
        }

        /// <summary>
        /// Gets an IValueControl (filter) for use in a FilterLine, suitable for WHERE x BETWEEN y AND z type
        /// filters.
        /// </summary>
        /// <param name="lookupListName">lookup list name</param>
        /// <param name="lookupValueMember">lookup primary key column</param>
        /// <param name="lookupDisplayMember">display column name</param>
        /// <param name="filterControlUsage">indicates where this value control is being used</param>
        /// <returns></returns>
        /// <remarks>
        /// This function is suitable for creating filter value controls on the fly.
        /// </remarks>
        public IValueControl GetRangeControl(string lookupListName, string lookupValueMember, string lookupDisplayMember, FilterControlUsage filterControlUsage)
        {
            // No base type row, so every IFilterControlCreator step is skipped and only name-based
            // module lookups and the built-in kinds apply.
            return this.GetFilterSingleSelectionControl(lookupListName, lookupValueMember, lookupDisplayMember, false, null, filterControlUsage);
        }

        /// <summary>
        /// Gets an IValueControl (filter) for an industry code.
        /// </summary>
        /// <returns>IValueControl</returns>
        /// <remarks>
        /// This function is suitable for creating filter value controls on the fly.
        /// </remarks>
        public IValueControl GetIndustryCodeControl()
        {
            // A fixed 100 by 21 size with the description hidden, matching the other editors built
            // here.
            FilterIndustryCodeValueControl industryCodeControl = new FilterIndustryCodeValueControl();
            industryCodeControl.ShowDescription = false;
            industryCodeControl.Width = 100;
            industryCodeControl.Height = 21;

            return industryCodeControl;
        }

        private static IValueControl CreateDateControl(FilterControlUsage filterControlUsage)
        {
            // ToRange gets the "to" date control. Every other usage gets the "from" control, whose
            // flag is true only for FromRange, so FromSingle passes false.
            if (filterControlUsage == FilterControlUsage.ToRange)
            {
                return new FilterDynamicDateValueToControl
                           {
                               Text = string.Empty,
                               Width = 100,
                               Height = 21
                           };
            }

            FilterDynamicDateValueFromControl filterDynamicDateValueControl =
                new FilterDynamicDateValueFromControl(filterControlUsage == FilterControlUsage.FromRange)
                    {
                        Text = string.Empty,
                        Width = 100,
                        Height = 21
                    };

            return filterDynamicDateValueControl;
        }

        private static IValueControl GetTextEditorValueControl()
        {
            // A plain text editor starting empty, used for string-typed columns.
            UltraTextEditorValueControl textEditor = new UltraTextEditorValueControl();
            textEditor.Text = string.Empty;
            textEditor.Width = 100;
            textEditor.Height = 21;

            return textEditor;
        }

        internal static IValueControl GetIntEditorValueControl()
        {
            UltraTextEditorValueControl intEditor = new UltraTextEditorValueControl();
            // Same as the text editor but right-aligned. It is internal and is not picked by
            // GetFilterSingleSelectionControl.
            intEditor.Appearance.TextHAlign = HAlign.Right;
            intEditor.Text = string.Empty;
            intEditor.Width = 100;
            intEditor.Height = 21;

            return intEditor;
        }

        private static IValueControl GetDecimalEditorValueControl()
        {
            // Decimal columns get a calculator drop-down rather than a text box.
            CalculatorDropDownValueControl decimalEditor = new CalculatorDropDownValueControl();
            decimalEditor.Text = string.Empty;
            decimalEditor.Width = 100;
            decimalEditor.Height = 21;

            return decimalEditor;
        }

        #region MultipleSelectionForm

        /// <summary>
        /// Gets an IMultipleSelectionForm (filter) for the given list name and filter
        /// (database) column.
        /// </summary>
        /// <param name="listName">list name</param>
        /// <param name="filterColumn">filter column name</param>
        /// <returns>IMultipleSelectionForm</returns>
        public IMultipleSelectionForm GetFilterMultipleSelectionForm(string listName, string filterColumn)
        {
            // With no row, each factory is asked only through its name-based
            // GetFilterMultipleSelectionForm.
            return GetFilterMultipleSelectionFormCore(listName, filterColumn, null);
        }

        /// <summary>
        /// Gets an IMultipleSelectionForm (filter).
        /// </summary>
        /// <param name="filterLineRow">filter line row</param>
        /// <returns>IMultipleSelectionForm</returns>
        public IMultipleSelectionForm GetFilterMultipleSelectionForm(FilterConfigurationDataSet.FilterLineRow filterLineRow)
        {
            // The list name and column come from the row's base type and line type rows, which
            // must both be present.
            return GetFilterMultipleSelectionFormCore(
                filterLineRow.FilterBaseTypeRow.FilterLineTypeRow.LookupListName,
                filterLineRow.FilterBaseTypeRow.FilterLineTypeRow.LookupValueMember,
                filterLineRow);
        }

        private static IMultipleSelectionForm GetFilterMultipleSelectionFormCore(string listName, string filterColumn, FilterConfigurationDataSet.FilterLineRow filterLineRow)
        {
            // Each factory gets two chances before the next one is tried: the row-based creator
            // call (only when a row is given), then its name-based method. So an earlier factory's
            // name-based answer beats a later factory's row-based one.
            foreach (IModuleFilterControlFactory filterControlFactory in FilterControlFactories.Factories)
            {
                IMultipleSelectionForm selectionForm = null;

                IFilterControlCreator creator = filterControlFactory as IFilterControlCreator;
                if (creator != null && filterLineRow != null)
                {
                    selectionForm = creator.GetFilterMultipleSelectionForm(filterLineRow);
                }

                if (selectionForm == null)
                {
                    selectionForm = filterControlFactory.GetFilterMultipleSelectionForm(listName, filterColumn);
                }

                if (selectionForm != null)
                {
                    return selectionForm;
                }
            }

            // When no factory answers, the default form is returned, so this method never returns
            // null.
            return new FilterMultipleSelectionForm();
        }

        /// <summary>
        /// Gets the name of the column in the selection table to retrieve the contents of to display along
        /// with the selected value.
        /// </summary>
        /// <param name="listName">list name</param>
        /// <param name="filterColumn">filter column</param>
        /// <returns>string</returns>
        public string GetFilterDisplaySelectedColumnName(string listName, string filterColumn)
        {
            // Only null is skipped, so a factory returning an empty string ends the search with
            // that value.
            foreach (IModuleFilterControlFactory filterControlFactory in FilterControlFactories.Factories)
            {
                string selectedColumnName = filterControlFactory.GetFilterDisplaySelectedColumnName(listName, filterColumn);
                if (selectedColumnName != null)
                {
                    return selectedColumnName;
                }
            }

            // With no factory answer, the name is derived from the list name alone; filterColumn
            // plays no part.
            return StringTools.GetIdColumnNameFromTableName(listName);
        }
        #endregion

        /// <summary>
        /// The precedence is: the excluded-pair check, then module factories, then the built-in
        /// kinds in fixed order, then a lookup drop-down. isSingleControl picks between
        /// FilterSingleValueControl and FilterValueControl.
        /// </summary>
        private IValueControl GetFilterSingleSelectionControl(string lookupListName, string lookupValueMember, string lookupDisplayMember,
            bool isSingleControl, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, FilterControlUsage filterControlUsage)
        {
            // Excluded or empty list names get null before any factory is asked.
            if (!GetSelectionControl(lookupListName, lookupValueMember))
            {
                return null;
            }

            foreach (IModuleFilterControlFactory filterControlFactory in FilterControlFactories.Factories)
            {
                IValueControl control = null;

                IFilterControlCreator creator = filterControlFactory as IFilterControlCreator;
                if (creator != null && filterBaseTypeRow != null)
                {
                    control = creator.GetSingleControl(filterBaseTypeRow);
                }

                if (control == null)
                {
                    // For single controls the display member is withheld, null, from the
                    // name-based module call; range callers pass theirs through.
                    control = filterControlFactory.GetFilterSingleSelectionControl(
                        lookupListName,
                        lookupValueMember,
                        isSingleControl ? null : lookupDisplayMember,
                        filterControlUsage);
                }

                if (control != null)
                {
                    return control;
                }
            }

            // Built-in kinds are tried in order: industry code, date, string, decimal, boolean. A
            // column matching more than one gets the earlier kind.
            if (IsIndustryCodeFilter(lookupValueMember))
            {
                return this.GetIndustryCodeControl();
            }

            // Recorded_Event.create_date gets a date control even when IsDateFilter does not
            // report it as a date.
            if (IsDateFilter(lookupListName, lookupValueMember) || (lookupListName == "Recorded_Event" && lookupValueMember == "create_date"))
            {
                return CreateDateControl(filterControlUsage);
            }

            if (IsStringFilter(lookupListName, lookupValueMember))
            {
                return GetTextEditorValueControl();
            }

            if (IsDecimalFilter(lookupListName, lookupValueMember))
            {
                return GetDecimalEditorValueControl();
            }

            if (IsBooleanFilter(lookupListName, lookupValueMember))
            {
                return new CheckedValueControl();
            }

            // The single control takes its value member from the entity's primary key, while the
            // FilterValueControl uses lookupValueMember as passed. Both get an empty row filter
            // here.
            if (isSingleControl)
            {
                return CreateFilterSingleValueControl(lookupListName, lookupDisplayMember, string.Empty);
            }

            return CreateFilterValueControl(lookupListName, lookupValueMember, lookupDisplayMember, string.Empty);
        }

        internal static FilterSingleValueControl CreateFilterSingleValueControl(
            string lookupListName,
            string lookupDisplayMember,
            string rowFilter)
        {
            var singleValueControl = new FilterSingleValueControl();
            IEntity entity;
            CommonServiceManager.CurrentDataService.TryGetEntity(lookupListName, out entity);
            // The value member is the entity's primary key, not a caller argument. The list name
            // must resolve to an entity, because entity is dereferenced without a check.
            string lookupValueMember = entity.PrimaryKeyName;
            // The layout shows the description column and the id column derived from the list
            // name, and hides the rest.
            singleValueControl.InitializeLayout += (sender, e) => InitializeComboLayout(
                lookupListName.GetIdColumnNameFromTableName(), lookupDisplayMember, e);

            string tableName = PracticeSchema.ListFacade.Instance.LoadList(lookupListName, true);
            DataSet source = PracticeSchema.ListFacade.Instance;

            // An empty row filter binds to the whole ListFacade data set by table name. Otherwise
            // only matching rows are copied into a separate invariant-culture DataSet, leaving the
            // shared one untouched.
            if (!string.IsNullOrEmpty(rowFilter))
            {
                source = new DataSet
                             {
                                 Locale = System.Globalization.CultureInfo.InvariantCulture
                             };
                var table = PracticeSchema.ListFacade.Instance.Tables[tableName];
                var rows = table.Select(rowFilter);
                if (rows.Length == 0)
                {
                    // When no row matches, a schema-only clone is merged so a table named
                    // tableName still exists to bind to; merging an empty row array would add no
                    // table.
                    source.Merge(table.Clone());
                }
                else
                {
                    source.Merge(rows);
                }
            }

            // The binding uses tableName as data member in both cases, since merged tables keep
            // the source table's name.
            singleValueControl.SetDataBinding(source, tableName);

            singleValueControl.ValueMember = lookupValueMember;
            singleValueControl.DisplayMember = lookupDisplayMember;
            return singleValueControl;
        }

        internal static FilterValueControl CreateFilterValueControl(
            string lookupListName,
            string lookupValueMember,
            string lookupDisplayMember,
            string rowFilter)
        {
            // Unlike the saved-filter picker, the popup menu is off and no add, edit or delete
            // handlers are attached.
            FilterValueControl ddl = new FilterValueControl();
            ddl.RequireValidEntry = true;
            ddl.AllowShrinkingList = false;
            ddl.AllowPopupMenu = false;
            ddl.InitializeLayout += (sender, e) => InitializeComboLayout(lookupListName.GetIdColumnNameFromTableName(), lookupDisplayMember, e);

            string tableName = PracticeSchema.ListFacade.Instance.LoadList(lookupListName, true);
            ddl.DataSource = DataSetTools.GetDataView(PracticeSchema.ListFacade.Instance.Tables[tableName], rowFilter);
            ddl.ValueMember = lookupValueMember;
            // An empty display member falls back to the description column.
            ddl.DisplayMember = lookupDisplayMember.Length > 0 ? lookupDisplayMember : "description";

            return ddl;
        }

        private static bool GetSelectionControl(string lookupListName, string lookupValueMember)
        {
            // Each clause is false only when both the list name and the column match an excluded
            // pair. For example, ("Sheet_Entry", "sheet_entry_KEY") returns false, while
            // ("Sheet_Entry", "description") returns true. An empty list name always returns
            // false.
            if (lookupListName.Length > 0 &&
                    (!lookupListName.Equals("Schedule_Item") || !lookupValueMember.Equals((string)ScheduleItemEntity.ScheduleItemKey)) &&
                    (!lookupListName.Equals("Sheet_Entry") || !lookupValueMember.Equals("sheet_entry_KEY")) &&
                    (!lookupListName.Equals("Staff_Education_Credit") || !lookupValueMember.Equals((string)StaffEducationCreditEntity.ScheduleItemKey)) &&
                    (!lookupListName.Equals("Task") || !lookupValueMember.Equals((string)TaskEntity.TaskKey)))
            {
                return true;
            }

            return false;
        }

        private static bool IsIndustryCodeFilter(string filterColumn)
        {
            // An exact, case-sensitive match on the plain column name.
            if (filterColumn.Equals("industry_code", StringComparison.Ordinal))
            {
                return true;
            }

            // Formula columns count when they are conventional formulas whose text contains
            // "Client Industry Code(", ignoring case.
            if (CustomFormula.IsConventionalFormula(filterColumn) && StringOrdinal.ContainsIgnoreCase(filterColumn, "Client Industry Code("))
            {
                return true;
            }

            return false;
        }

        private static bool IsDateFilter(string listName, string filterColumn)
        {
            // Each typed check pairs a report variable type with a CLR type and leaves the
            // decision to IsFilterDataType for the given list and column.
            return IsFilterDataType<DateVariable, DateTime>(listName, filterColumn);
        }

        private static bool IsStringFilter(string listName, string filterColumn)
        {
            return IsFilterDataType<StringVariable, string>(listName, filterColumn);
        }

        private static bool IsDecimalFilter(string listName, string filterColumn)
        {
            return IsFilterDataType<DecimalVariable, decimal>(listName, filterColumn);
        }

        private static bool IsBooleanFilter(string listName, string filterColumn)
        {
            return IsFilterDataType<BooleanVariable, bool>(listName, filterColumn);
        }

        private static void InitializeComboLayout(string columnName, string displayMember, InitializeLayoutEventArgs e)
        {
            // Shows the description column and the column named columnName, and hides every other
            // column in the first band. Both visible captions come from the "Client" entity,
            // whatever list is bound.
            UltraGridBand mainBand = e.Layout.Bands[0];
            foreach (UltraGridColumn column in mainBand.Columns)
            {
                if (column.Key == "description" || column.Key == columnName)
                {
                    column.Hidden = false;
                    if (column.Key == "description")
                    {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Client", "description");
                        // The ascending indicator goes only on the visible column whose key equals
                        // displayMember. With displayMember "description" the id column stays
                        // visible but unmarked, and a display member matching neither column marks
                        // none.
                        if (displayMember == column.Key)
                        {
                            column.SortIndicator = SortIndicator.Ascending;
                        }
                    }
                    else
                    {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Client", "client_id");
                        if (displayMember == column.Key)
                        {
                            column.SortIndicator = SortIndicator.Ascending;
                        }
                    }
                }
                else
                {
                    column.Hidden = true;
                }
            }
        }
        #endregion IFilterControlFactory Members
    }
}
