using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema;

using Infragistics.Win.UltraWinGrid;

using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup {
	/// <summary>
	/// A component used to allow the user to select a datasharing path.
	/// </summary>
	public partial class DatasharingPathGroupControl : UserControl, ITranslator {
		#region Events

		/// <summary>
		/// Occurs when <see cref="SelectedPathGroup"/> changes
		/// </summary>
		public event RowSelectedEventHandler RowSelected {
			// Handlers are forwarded straight to the inner dropdown, so the sender seen by
			// subscribers is the dropdown, not this control.
			add {
				_datasharingPathDropDownList.RowSelected += value;
			}
			remove {
				_datasharingPathDropDownList.RowSelected -= value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance.
		/// </summary>
		public DatasharingPathGroupControl() {
			// Must run before the layout handler is attached so the handler targets the created
			// dropdown.
			InitializeComponent();

			//the layout event handler cannot be defined in the designer
			_datasharingPathDropDownList.InitializeLayout += _datasharingPathDropDownList_InitializeLayout;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the model of the selected datasharing path group.
		/// </summary>
		[CanBeNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatasharingGroupModel SelectedPathGroup {
			// Null when no row is selected or the selected row is not bound to a
			// DatasharingGroupModel.
			get {
				if (_datasharingPathDropDownList.SelectedRow == null) {
					return null;
				}
				return _datasharingPathDropDownList.SelectedRow.ListObject as DatasharingGroupModel;
			}
		}

		/// <summary>
		/// Sets the selected path group to the model with PathGroupKey = value
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedPathGroupKey {
			// Write-only: rows are matched by PathGroupKey and the first match is selected. If no
			// row matches, the current selection is left unchanged.
			set {
				foreach (UltraGridRow row in _datasharingPathDropDownList.Rows) {
					var model = row.ListObject as DatasharingGroupModel;
					if (model != null && model.PathGroupKey == value) {
						_datasharingPathDropDownList.SelectedRow = row;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the list of datasharing path group models that can be selected in this control.
		/// </summary>
		[CanBeNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList<DatasharingGroupModel> Models {
			// Write-only; assigning a new list rebinds the dropdown and rebuilds its rows, so
			// SelectedPathGroupKey should be set after this.
			set {
				_datasharingPathDropDownList.DataSource = value;

				// This MUST occur AFTER the DataSource has been set so UltraCombo
				// does not attempt to initialize anything.
				_datasharingPathDropDownList.DisplayMember = "Description";
			}
		}

		#endregion

		#region Grid Layout Support

		/// <summary>
		/// A new array is built on each read, so captions pick up the current UI culture whenever
		/// layout or translation runs.
		/// </summary>
		private static IEnumerable<ColumnConfiguration> ColumnConfigurations {
			get {
				return new[] {
					//UltraTaxPath:
					new ColumnConfiguration("UltraTaxPath",
						//Initialize:
						column => column.Header.Caption = StringFormatter.Format(SetupStrings.DatasharingPathGroupControl_ProductDataPath, StringConstants.UltraTaxCS.DisplayName),
						//Effects:
						column => column.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand
					),
					//AccountingPath:
					new ColumnConfiguration("AccountingPath",
						//Initialize:
						column => column.Header.Caption = StringFormatter.Format(SetupStrings.DatasharingPathGroupControl_ProductDataPath, StringConstants.Csa.DisplayName),
						//Effects:
						column => column.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand
					),
					//AcsPath:
					new ColumnConfiguration("AcsPath",
						//Initialize:
						column => column.Header.Caption = StringFormatter.Format(SetupStrings.DatasharingPathGroupControl_ProductDataPath, BrandManager.GetString("Accounting_CS", Formatter.CurrentUICulture)),
						//Effects:
						column => column.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand
					),
					//SbprPath:
					new ColumnConfiguration("SbprPath",
						//Initialize:
						column => column.Header.Caption = StringFormatter.Format(SetupStrings.DatasharingPathGroupControl_ProductDataPath, StringConstants.SbprCS.DisplayName),
						//Effects:
						column => column.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand
					),
					//FileCabinetPath:
					new ColumnConfiguration("FileCabinetPath",
						//Initialize:
						column => column.Header.Caption = StringFormatter.Format(SetupStrings.DatasharingPathGroupControl_ProductDataPath, BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)),
						//Effects:
						column => column.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand
					),
					//FixedAssetsPath:
					new ColumnConfiguration("FixedAssetsPath",
						//Initialize:
						column => column.Header.Caption = StringFormatter.Format(SetupStrings.DatasharingPathGroupControl_ProductDataPath, StringConstants.FixedAssetsCS.DisplayName),
						//Effects:
						column => column.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand
					)
				};
			}
		}

		/// <summary>
		/// Applies captions and auto-sizing to the first band only; the list models are flat, so
		/// that band holds every path column.
		/// </summary>
		private void _datasharingPathDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
			GridEffects.InitializeLayout(
				GridEffects.FirstOrDefault(
					_datasharingPathDropDownList.DisplayLayout.Bands),
					ColumnConfigurations,
					null);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Searches for and resolves the <see cref="IPathGroup"/> to use with this control.
		/// </summary>
		/// <returns>The <see cref="IPathGroup"/> to use.</returns>
		[NotNull]
		public IPathGroup ResolvePathGroup() {
			// An explicit pick in the dropdown always wins over the stored groups and the default
			// path.
			if (SelectedPathGroup != null) {
				return SelectedPathGroup;
			}

			// Only reached when nothing is selected; a single configured group is used as-is,
			// while zero or several groups fall through to the default path.
			var pathGroups = PracticeDatasharingService.GetPaths(ServiceManager.CurrentDataService);
			if (pathGroups.Count == 1) {
				return pathGroups[0];
			}

			// Default group built from the common datasharing path alone; every product-specific
			// path is left null.
			return new PathGroup(
				DatasharingLogicBase.Instance.DatasharingPath,
				null, null, null, null, null, null, null);
		}

		#endregion

		#region Interface Methods

		/// <summary>
		/// Translates the control.
		/// </summary>
		public void PerformTranslation() {
			// Called on a culture change; it re-applies the column captions as well as the label
			// text.
			_datasharingPathLabel.Text = SetupStrings.DatasharingPathGroupControl_DatasharingPath;

			GridEffects.PerformTranslation(
				GridEffects.FirstOrDefault(
					_datasharingPathDropDownList.DisplayLayout.Bands),
					ColumnConfigurations);
		}

		#endregion
	}
}
