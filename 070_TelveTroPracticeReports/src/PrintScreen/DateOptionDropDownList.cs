/*
 * A drop-down-list grid combo that shows one Description column and keeps the value column hidden.
 * Initialize must run before ActivateRow. It builds the band layout, sets the value member and
 * binds to "DateRange." plus the band key on the data source. ActivateRow then finds a row by that
 * value.
 */
using TelveTro.Common.Controls.Grid;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Reports.PrintScreen
{
	internal class DateOptionDropDownList : CommonDropDownList
	{
        #region Initialize Control

		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// DateOptionDropDownList
			// 
			this.AllowPopupMenu = false;
			this.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
			this.Cursor = Cursors.Default;
			appearance1.BorderAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
			this.DisplayLayout.Override.CellAppearance = appearance1;
			appearance2.BackColor = System.Drawing.SystemColors.Control;
			this.DisplayLayout.Override.RowAlternateAppearance = appearance2;
			appearance3.BorderColor = System.Drawing.SystemColors.ControlDark;
			this.DisplayLayout.Override.RowAppearance = appearance3;
			this.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
			this.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.DisplayMember = "Description";
			this.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this.Name = "DateOptionDropDownList";
			this.RequireValidEntry = true;
			this.Size = new System.Drawing.Size(120, 22);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

        #endregion Initialize Control

        public DateOptionDropDownList() : base()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

        internal void Initialize(Object dataSource, string bandKey, string valueMember)
        {
            #region DateOptionsTable
            UltraGridBand band = new UltraGridBand(bandKey, -1);
            UltraGridColumn col1 = new UltraGridColumn("Description");
            UltraGridColumn col2 = new UltraGridColumn(valueMember);

            band.ColHeadersVisible = false;
            col1.Header.VisiblePosition = 0;
            col2.Header.VisiblePosition = 1;
            col2.Hidden = true;
            band.Columns.AddRange(new object[] { col1, col2 });

            // The band layout is added before SetDataBinding, so it is already in place when the
            // data binds.
            DisplayLayout.BandsSerializer.Add(band);
            this.ValueMember = valueMember;

            this.SetDataBinding(dataSource, "DateRange." + bandKey);
            this.Rows.Refresh(RefreshRow.ReloadData);
            #endregion DateOptionsTable
        }

        internal void ActivateRow(Object dateOption)
        {
            foreach (UltraGridRow row in Rows)
            {
                // The argument is cast to int, so passing anything that is not a boxed int throws.
                // Only the first matching row is activated, and if no row matches, nothing
                // changes.
                if (row.Cells[ValueMember].Value.Equals((int)dateOption))
                {
                    row.Activate();
                    return;
                }
            }
        }
	}
}
