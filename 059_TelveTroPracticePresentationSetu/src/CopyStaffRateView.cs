/*
 * A user control for choosing a staff member and an effective date from the dates already in a
 * staff rate table. It also shows a read-only grid of billing rates and raises an event when
 * either choice changes. BillingRateTableDataSource fills the date list from the
 * "Staff_Rate_Table" table. StaffKey and EffectiveDate report the current choices. The grid shows
 * whatever DataSet is assigned to StaffBillingRatesDataSource, so refilling it after a selection
 * event is left to the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class CopyStaffRateView : UserControl, ITranslator
    {
        private System.Data.DataSet _staffBillingRatesDatasource;
        private System.Data.DataSet _billingRateTableDatasource;

        public event EventHandler<EventArgs> StaffSelectionChanged;
        public event EventHandler<EventArgs> EffectDateChanged;

        public CopyStaffRateView()
        {
            InitializeComponent();
            // Together with the designer's AllowDelete and AllowUpdate set to false, this leaves
            // the rate grid without an add-row.
            staffBillingRateUltraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;

            // The list can hold only the dates supplied through BillingRateTableDataSource.
            effectiveDateDropDownList.AllowAdd = false;
            effectiveDateDropDownList.AllowEdit = false;
            effectiveDateDropDownList.AllowDelete = false;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public System.Data.DataSet StaffBillingRatesDataSource
        {
            get { return _staffBillingRatesDatasource; }
            set
            {
                _staffBillingRatesDatasource = value;
                // Rebinding the grid leads to staffBillingRateUltraGrid_InitializeLayout, which
                // hides and captions the columns.
                staffBillingRateUltraGrid.DataSource = _staffBillingRatesDatasource;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public System.Data.DataSet BillingRateTableDataSource
        {
            get { return _billingRateTableDatasource; }
            set
            {
                _billingRateTableDatasource = value;
                // Each row becomes a pair: Key is the short-date text in the current culture and
                // Value is the DateTime, e.g. 2020-03-01 shows as "3/1/2020" under en-US. Rows
                // keep table order and duplicates are kept. A null DataSet, a missing table or a
                // DBNull date throws.
                var list =
                    _billingRateTableDatasource.Tables["Staff_Rate_Table"].Rows.Cast<System.Data.DataRow>()
                                               .Select(dataRow => dataRow.Field<DateTime>(StaffRateTableEntity.EffectiveDate))
                                               .Select(date => new KeyValuePair<string, DateTime>(date.ToString("d", Formatter.CurrentCulture), date)).ToList();
                // These are set before DataSource, so binding uses Value as the selected value and
                // Key as the shown text. effectiveDateDropDownList_InitializeLayout also keeps
                // only the DisplayMember column visible.
                effectiveDateDropDownList.ValueMember = "Value";
                effectiveDateDropDownList.DisplayMember = "Key";
                // Set Infragistics datasource
                effectiveDateDropDownList.DataSource = new BindingList<KeyValuePair<string, DateTime>>(list);
            }
        }

        private void effectiveDateDropDownList_Validated(object sender, EventArgs e)
        {
            // This is deferred until validation has finished. It then writes back the
            // EffectiveDate getter's result, so text that matches no listed date sets Value to
            // null.
            BeginInvoke(new Action(() =>
            {
                effectiveDateDropDownList.Value = EffectiveDate;
            }));
        }

        private void _supervisorSearchTextBox_ValueChanged(object sender, EventArgs e)
        {
            OnStaffSelectionChanged();
        }

        protected virtual void OnStaffSelectionChanged()
        {
            // The handler is copied first, so an unsubscribe between the check and the call cannot
            // leave a null delegate.
            var handler = StaffSelectionChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public int? StaffKey
        {
            get
            {
                // Empty text means no staff is chosen, even if a key is still held.
                if (String.IsNullOrEmpty(staffSearchTextBox.Text) ||
                    staffSearchTextBox.Key == null)
                {
                    return null;
                }

                // A DBNull key also gives null. Any other key is unboxed to int, so a key of
                // another type would throw.
                return (staffSearchTextBox.Key != null && staffSearchTextBox.Key != DBNull.Value)
                           ? (int?)staffSearchTextBox.Key
                           : null;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(null)]
        public DateTime? EffectiveDate
        {
            get
            {
                // The typed text is parsed rather than Value being read, so a date typed but not
                // yet committed still counts.
                var typedDate = Formatter.ParseDate(effectiveDateDropDownList.Text, Formatter.CurrentCulture);
                if (typedDate != null)
                {
                    // Validation for min max Dates
                    if (typedDate.Value.Year >= 1900 && typedDate.Value.Year <= 9999)
                    {
                        // The date is returned only if it equals a row's Value exactly, time
                        // included. E.g. "3/1/2020" matches a 2020-03-01 00:00 row, while an
                        // unlisted date gives null.
                        return effectiveDateDropDownList.Rows.Any(row => typedDate == (DateTime)row.Cells[effectiveDateDropDownList.ValueMember].Value)
                        ? typedDate
                        : null;
                    }
                }
                
                return null;
            }
            
            set
            {
                effectiveDateDropDownList.Value = value;
            }
        }

        private void effectiveDateDropDownList_ValueChanged(object sender, EventArgs e)
        {
            OnEffectiveDateChanged();
        }

        protected virtual void OnEffectiveDateChanged()
        {
            var handler = EffectDateChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void staffBillingRateUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Only the rate and description columns stay visible, each half the grid width less
            // one pixel; a 548-wide grid gives 273 each.
            foreach (var column in e.Layout.Bands[0].Columns)
            {
                if (column.Key == StaffBillingRateEntity.BillableRate)
                {
                    column.Header.Caption = SetupStrings.CopyStaffRateView_Rate;
                    column.Width = (e.Layout.Grid.Width/2) - 1;
                    continue;
                }
                if (column.Key == "billing_rate_type__description")
                {
                    column.Header.Caption = SetupStrings.CopyStaffRateView_Description;
                    column.Width = (e.Layout.Grid.Width / 2) - 1;
                    continue;
                }
                column.Hidden = true;
            }

            int position = 0;
            // Only when columns are bound, description is placed first and rate second. Indexing
            // by key throws if either column is absent.
            if (e.Layout.Bands[0].Columns.BoundColumnsCount > 0)
            {
                e.Layout.Bands[0].Columns["billing_rate_type__description"].Header.VisiblePosition = position++;
                e.Layout.Bands[0].Columns[StaffBillingRateEntity.BillableRate].Header.VisiblePosition = position;
            }
        }

        private void effectiveDateDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            foreach (var column in e.Layout.Bands[0].Columns)
            {
                // Only the Key text column is shown; the DateTime Value column stays hidden.
                if (column.Key == effectiveDateDropDownList.DisplayMember)
                {
                    column.Header.Caption = SetupStrings.CopyStaffRateView_EffectiveDate;
                    continue;
                }
                column.Hidden = true;
            }
        }
        
        #region Implementation of ITranslator

        public void PerformTranslation()
        {
            var singularGlossaryStaffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff, null, null).Singular;
            label1.Text = StringFormatter.Format(SetupStrings.CopyStaffRateView_SelectStaffAndEffectiveDate, singularGlossaryStaffTerm);
            // This translated text is overwritten at the end of the method, so the label finally
            // shows the singular staff glossary term.
            staffSelectionLabel.Text = GlossaryTerms.Instance.Translate(staffSelectionLabel.Text);
            staffSearchTextBox.PerformTranslation();
            effectiveDateLabel.Text = SetupStrings.CopyStaffRateView_EffectiveDateLabel;
            staffSelectionLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff, null, null).Singular;
        }

        #endregion
    }
}
