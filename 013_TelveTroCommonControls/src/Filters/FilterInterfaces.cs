/*
 * Declares the contracts of the filter subsystem: enums for where an active filter is used and
 * which role a value control plays, a manager for active filters, factories that build single,
 * range and multiple-selection controls, and small role interfaces. IFilterControlCreator builds
 * controls from typed FilterConfigurationDataSet rows, while IFilterControlFactory and
 * IModuleFilterControlFactory take lookup list names, columns and ids. Multiple-selection controls
 * and forms get their items through a MultipleSelectionTypes.LoadData delegate, which is called
 * with a table name and a filter Expression.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.Controls.Filters {
    /// <summary>
    /// Where an active filter is used.
    /// </summary>
    public enum ActiveFilterType {
        DropDown,
        ListGrid,
        MainGrid
    }

    /// <summary>
    /// How a filter control is used.
    /// </summary>
    public enum FilterControlUsage {
        /// <summary>
        /// Passed to GetRangeControl and GetFilterSingleSelectionControl, so one factory method can
        /// return the control for a single value or for either end of a range.
        /// </summary>
        FromSingle,
        FromRange,
        ToRange
    }

    /// <summary>
    /// Manages the active filters.
    /// </summary>
    public interface IActiveFilterManager {
        DataSet ActiveFilterDataSet { get; }
        /// <summary>
        /// Filter types are known by a list name, an integer id and a description; these three
        /// methods convert between those forms.
        /// </summary>
        int ConvertFilterListNameToID(string filterListName);
        string ConvertFilterTypeIDToDescription(int filterTypeID);
        string ConvertFilterTypeIDToListName(int filterTypeID);
        /// <summary>
        /// An active filter is addressed by the pair of filter type list name and description, the
        /// same pair taken by GetFilterResultData, RemoveActiveFilter and UpdateActiveFilter.
        /// </summary>
        int GetActiveFilter(string filterTypeListName, string activeFilterDescription);
        /// <summary>
        /// Returns the result rows as a DataTable; keys passes name/value pairs alongside the
        /// filter key, and forceRefresh is a flag the caller sets per call.
        /// </summary>
        DataTable GetFilterResultData(int filterKEY, string filterTypeListName, string activeFilterDescription, NameValuePair[] keys, bool forceRefresh);
        void RemoveActiveFilter(string filterTypeListName, string activeFilterDescription);
        void UpdateActiveFilter(int filterKey, string filterTypeListName, string activeFilterDescription, bool addIfDoesNotExist);
    }

    /// <summary>
    /// Creates the controls for filter lines.
    /// </summary>
    public interface IFilterControlCreator {
        /// <summary>
        /// Each method takes a typed filter configuration row instead of the separate list names
        /// and columns that IFilterControlFactory takes.
        /// </summary>
        IMultipleSelectionControl GetSelectedControl(FilterConfigurationDataSet.FilterLineRow filterLineRow);
        IMultipleSelectionForm GetFilterMultipleSelectionForm(FilterConfigurationDataSet.FilterLineRow filterLineRow);
        IValueControl GetSingleControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow);
        /// <summary>
        /// Unlike GetSingleControl, the range version also takes the display member and the usage,
        /// so it can return the from or to control of a range.
        /// </summary>
        IValueControl GetRangeControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, string lookupDisplayMember, FilterControlUsage filterControlUsage);
    }

    /// <summary>
    /// Creates the controls used by filters.
    /// </summary>
    public interface IFilterControlFactory {
        IValueControl GetSingleControl(string lookupListName, string lookupValueMember);
        /// <summary>
        /// Takes the configuration data set and the filter line id as well as the list and column
        /// names.
        /// </summary>
        IMultipleSelectionControl GetSelectedControl(string listName, string filterColumn, int filterLineID, FilterConfigurationDataSet dataSet);
        IValueControl GetRangeControl(string lookupListName, string lookupValueMember, string lookupDisplayMember, FilterControlUsage filterControlUsage);
        /// <summary>
        /// Takes a filter type id and the id of the current filter.
        /// </summary>
        IValueControl GetSubfilterControl(int filterTypeID, int currentFilterID);
        IValueControl GetIndustryCodeControl();
        IMultipleSelectionForm GetFilterMultipleSelectionForm(string listName, string filterColumn);
        string GetFilterDisplaySelectedColumnName(string listName, string filterColumn);
    }

    /// <summary>
    /// Has one parameterless method, so implementers are notified without being told what changed.
    /// </summary>
    public interface IFilterMultipleSelectionUser {
        void UpdateFilterMultipleSelectionGlobal();
    }

    /// <summary>
    /// Maps one string to another.
    /// </summary>
    public interface IGlossaryTranslator {
        string Translate(string input);
    }

    /// <summary>
    /// Creates the filter controls of a module.
    /// </summary>
    public interface IModuleFilterControlFactory {
        /// <summary>
        /// Name is the only member with no counterpart in IFilterControlFactory.
        /// </summary>
        string Name { get; }
        IValueControl GetFilterSingleSelectionControl(string lookupListName, string lookupValueMember, string lookupDisplayMember, FilterControlUsage filterControlUsage);
        IMultipleSelectionForm GetFilterMultipleSelectionForm(string listName, string filterColumn);
        string GetFilterDisplaySelectedColumnName(string listName, string filterColumn);
    }

    /// <summary>
    /// A control that allows the selection of multiple items.
    /// </summary>
    public interface IMultipleSelectionControl {
        event EventHandler SelectionChanged;
        IList Items { get; }
        /// <summary>
        /// Keys is settable as well as readable, so a caller can preset the selection by integer
        /// keys.
        /// </summary>
        int[] Keys { get; set; }
        /// <summary>
        /// Writes the selection into the given configuration data set under filterID.
        /// </summary>
        void SaveItems(FilterConfigurationDataSet dataSet, int filterID);
        string Text { get; }
        /// <summary>
        /// The loader delegate is held as a property so the control can fetch its items.
        /// </summary>
        MultipleSelectionTypes.LoadData FilterMultipleSelection { get; set; }
    }

    /// <summary>
    /// A form that allows the selection of multiple items.
    /// </summary>
    public interface IMultipleSelectionForm {
        Form Form { get; }
        IList SelectedItems { get; }
        /// <summary>
        /// Receives the lookup list and value member, the parent control, the items as an ArrayList
        /// and the loader delegate used to fetch data.
        /// </summary>
        void LoadMultipleSelectionForm(string lookupListName, string lookupValueMember, Control parent, ArrayList listOfItems, MultipleSelectionTypes.LoadData filterMultipleSelection);
    }

    public interface ISingleFilterControlUser {
        /// <summary>
        /// Holds a callback that receives a Control.
        /// </summary>
        Action<Control> SingleFilterControlAction { get; set; }
    }

    public interface ISupportsRefreshFilter {
        void RefreshFilter();
    }

    public static class MultipleSelectionTypes {
        /// <summary>
        /// Returns object, so each caller casts the loaded data to the type it expects.
        /// </summary>
        public delegate object LoadData(string tableName, Expression filterExpression);
    }
}
