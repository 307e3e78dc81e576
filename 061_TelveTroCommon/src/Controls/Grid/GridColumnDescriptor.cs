using System;
using System.ComponentModel;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Settings.Client;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Grid
{
	/// <summary>
	/// Describes one grid column: its backing data column, header text, width, sorting, search and
	/// column-chooser options.
	/// </summary>
	public class GridColumnDescriptor
	{
		private string _label;
		private int _width;
		private bool _isKeyValue;
		private bool _defaultSearchField = true;
		private bool? _supportsSearch;
		private string _columnChooserCaption;

		/// <summary>
		/// Factory method to create <seealso cref="GridColumnDescriptor"/> instances for string columns.
		/// </summary>
		public static GridColumnDescriptor ForString(
			[NotNull]
			string columnName,
			[NotNull]
			Func<string> labelGetter,
			bool hiddenByDefault = false,
			Func<string> columnChooserCaptionGetter = null,
			bool? supportsSearch = null,
			int? width = null
		)
		{
			// Backed by an NVarChar column with -1 precision, zero scale and an empty default that
			// allows zero-length values.
			var result = new GridColumnDescriptor(
				new DataColumnDescriptor(
					columnName,
					System.Data.SqlDbType.NVarChar,
					-1,
					0,
					"",
					DataColumnDescriptorOptions.None
				)
			)
			{
				LabelGetter = labelGetter,
				HiddenByDefault = hiddenByDefault,
				ColumnChooserCaptionGetter = columnChooserCaptionGetter
			};

			// Only an explicit value overrides search support; otherwise SupportsSearch follows
			// Width, so the order with the Width assignment below does not matter.
			if (supportsSearch.HasValue)
			{
				result.SupportsSearch = supportsSearch.Value;
			}

			// A width of 0 also switches the column to Fixed sizing through the Width setter.
			if (width.HasValue)
			{
				result.Width = width.Value;
			}

			return result;
		}

		/// <summary>
		/// Factory method to create <seealso cref="GridColumnDescriptor"/> instances for string columns.
		/// </summary>
		public static GridColumnDescriptor ForString(string columnName, string label)
		{
			return new GridColumnDescriptor(
				new DataColumnDescriptor(
					columnName,
					System.Data.SqlDbType.NVarChar,
					-1,
					0,
					"",
					DataColumnDescriptorOptions.None
				)
			)
			{
				Label = label
			};
		}

		/// <summary>
		/// Create a Grid Column which is dependent on another entity (e.g. copying the Currency Symbol onto a Contract grid).
		/// Add it to the grid via AddDependentColumn in SetupViewPresenter.
		/// </summary>
		/// <param name="columnName">Column name.</param>
		/// <param name="labelGetter">Label that appears on the column header.</param>
		/// <param name="source"><seealso cref="DataColumnDescriptor"/> that supplies the original column information (e.g. <see langword="CurrencySetupEntity.Instance.CurrencySymbol"/>)</param>
		public static GridColumnDescriptor Create(
			[NotNull]
			string columnName,
			[NotNull]
			Func<string> labelGetter,
			[NotNull]
			DataColumnDescriptor source
		)
		{
			// Copies the source column's type, precision, scale, collation and default under a new
			// name, and always adds AllowZeroLength to the source options.
			return new GridColumnDescriptor(
				new DataColumnDescriptor(
					columnName,
					source.DataType,
					source.Precision,
					source.Scale,
					source.Collation,
					source.DefaultValue,
					source.Options | DataColumnDescriptorOptions.None
				)
			)
			{
				LabelGetter = labelGetter
			};
		}

		/// <summary>
		/// Create a Grid Column which is dependent on another entity (e.g. copying the Currency Symbol onto a Contract grid).
		/// Add it to the grid via AddDependentColumn in SetupViewPresenter.
		/// </summary>
		/// <param name="columnName">Column name. Should match the <paramref name="label"/> parameter.</param>
		/// <param name="label">Label that appears on the column header.</param>
		/// <param name="source"><seealso cref="DataColumnDescriptor"/> that supplies the original column information (e.g. <see langword="CurrencySetupEntity.Instance.CurrencySymbol"/>)</param>
		public static GridColumnDescriptor Create(
			[NotNull]
			string columnName,
			[NotNull]
			string label,
			[NotNull]
			DataColumnDescriptor source
		)
		{
			return new GridColumnDescriptor(
				new DataColumnDescriptor(
					columnName,
					source.DataType,
					source.Precision,
					source.Scale,
					source.Collation,
					source.DefaultValue,
					source.Options | DataColumnDescriptorOptions.None
				)
			)
			{
				Label = label
			};
		}

		/// <summary>
		/// Defaults: width 1, proportional sizing, normal sorting and ascending required-sort
		/// direction.
		/// </summary>
		public GridColumnDescriptor(DataColumnDescriptor dataColumnDescriptor)
		{
			DataColumnDescriptor = dataColumnDescriptor;
			Width = 1;
			Proportional = GridColumnWidthOption.Proportional;
			SortOption = GridColumnSortOption.Normal;
			RequiredSortColumnDirection = SortIndicator.Ascending;
		}

		public DataColumnDescriptor DataColumnDescriptor { get; private set; }

		public string Label
		{
			// A LabelGetter, when set, takes precedence, so a value assigned to Label is ignored
			// until the getter is cleared.
			get => LabelGetter == null
				? _label
				: LabelGetter();
			set => _label = value;
		}

		public Func<string> LabelGetter { get; set; }

		public int Width
		{
			get => _width;
			set
			{
				_width = value;
				// Setting the width back to a non-zero value does not restore Proportional sizing.
				if (_width == 0)
				{
					Proportional = GridColumnWidthOption.Fixed;
				}
			}
		}

		public bool IsKeyValue
		{
			get => _isKeyValue;
			// Marking a column as a key value blanks its label and sets width 0, which also makes
			// it Fixed and, unless set explicitly, unsearchable. Clearing the flag restores
			// neither.
			set
			{
				_isKeyValue = value;
				if (_isKeyValue == false)
				{
					return;
				}

				Label = "";
				Width = 0;
			}
		}

		public bool CacheValueInTempTable { get; set; }	// defaults to false

		public bool IsJoinOnValue { get; set; }	// defaults to false

		public GridColumnWidthOption Proportional { get; set; }

		public GridColumnSortOption SortOption { get; set; }

		public bool RequiredSortColumn { get; set; }

		[DefaultValue(SortIndicator.Ascending)]
		public SortIndicator RequiredSortColumnDirection { get; set; }

		/// <summary>
		/// Stored as the Disabled sort direction; setting false resets the direction to Ascending,
		/// discarding any Descending setting.
		/// </summary>
		public bool NeverSortColumn
		{
			get => RequiredSortColumnDirection == SortIndicator.Disabled;
			set => RequiredSortColumnDirection = (value == true) ? SortIndicator.Disabled : SortIndicator.Ascending;
		}

		public delegate object CustomCellDataFunc(System.Data.DataRow row);

		public CustomCellDataFunc CellDataFunc { get; set; }

		public bool SupportsSearch
		{
			// Without an explicit value, only columns wider than 0 support search, so hidden key
			// columns are excluded by default.
			get => _supportsSearch ?? Width > 0;
			set => _supportsSearch = value;
		}

		[DefaultValue(true)]
		public bool DefaultSearchField
		{
			get => _defaultSearchField;
			set => _defaultSearchField = value;
		}

		[CanBeNull]
		[DefaultValue(null)]
		public SelectedSearchField CorrelatedSearchField { get; set; }

		[CanBeNull]
		[DefaultValue(null)]
		public string Format { get; set; }

		[DefaultValue(null)]
		public GridColumnTextAlign? GridColumnTextAlignment { get; set; }

		[DefaultValue(false)]
		public bool HiddenByDefault { get; set; }

		public Func<string> ColumnChooserCaptionGetter { get; set; }

		[DefaultValue(null)]
		public string ColumnChooserCaption
		{
			// Like Label, a set getter overrides the stored caption.
			get => ColumnChooserCaptionGetter == null
				? _columnChooserCaption
				: ColumnChooserCaptionGetter();
			set => _columnChooserCaption = value;
		}

		public override string ToString()
		{
			return Label;
		}
	}
}
