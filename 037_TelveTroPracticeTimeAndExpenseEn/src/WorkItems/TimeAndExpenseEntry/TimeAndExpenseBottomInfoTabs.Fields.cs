using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using TelveTro.Common;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup;

using Timer = System.Windows.Forms.Timer;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	/// <summary>
	/// The controls, state and settings of the bottom tabs of the time and expense views.
	/// </summary>
	public partial class TimeAndExpenseBottomInfoTabs
	{
		/// <summary>
		/// Settings key of the screen; the selected tab is stored under ParentKey + TabSuffixKey.
		/// </summary>
		private const string ScreenSettingsKey = "TimeAndExpenseBottomInfoTabs";
		private const string TabSuffixKey = ".SelectedTab";

		private IContainer components = null;
		private UltraTabControl ultraTabControl1;
		private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private UltraTabPageControl _entryInfoTabPageControl;
		private UltraTabPageControl _timeRecapPageControl;
		private UltraTabPageControl _linksTabPageControl;
		private UltraTabPageControl _customFieldsTabPageControl;
		private UltraTabPageControl _historyTabPageControl;
		private TimeRecapGrid _timeRecapGrid;
		private LinksControl _linksControl;
		private CustomValueGrid _customValueGrid;
		private HistoryGridControl _historyGrid;

		private readonly Timer _delayedRefreshTimer;
		private readonly DynamicallyBindable<bool> _isLoading;
		private readonly DateRangeEnteredOnSheetDateCalculator _dateRangeEnteredOnSheetDateCalculator;
		private CommonStringKeyValueSettings _stringSettings;
		private bool _linksControlReadOnly;
		private bool _refreshSelectedTab;
		private bool _refreshTimeRecap;
		private int? _sheetEntryKey;
		private DataSet _dataSet;
		private Control _infoTab;
		private DateTime? _dateToSelect;

		/// <summary>
		/// Names the host screen, so each host remembers its own selected tab.
		/// </summary>
		[DefaultValue( null )]
		public string ParentKey { get; set; }

		[DefaultValue( true )]
		public bool LinksTabCanBeVisible { get; set; }

		[DefaultValue( true )]
		public bool CustomFieldsTabCanBeVisible { get; set; }

		[DefaultValue( true )]
		public bool TimeRecapTabCanBeVisible { get; set; }

		[DefaultValue( true )]
		public bool HistoryTabCanBeVisible { get; set; }

		/// <summary>
		/// When set, loads the custom field values of the entry instead of the default load.
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Action<DataSet, int> RefreshCustomFieldsDelegate { get; set; }
	}
}
