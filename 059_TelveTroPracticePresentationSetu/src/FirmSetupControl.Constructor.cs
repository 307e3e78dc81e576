/*
 * Sets up the firm setup screen. The constructor builds the designer controls, applies the
 * IsDigita layout changes, sets ranges and length limits from the firm and benefit-factor column
 * definitions, and links the facade to dirty tracking and both error providers. A holidays-grid
 * handler starts a new row when the grid is entered empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Practice.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI.EventBroker;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class FirmSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        private readonly DynamicallyBindable<bool> _skipCheckedChanged = new DynamicallyBindable<bool>();

        public FirmSetupControl()
        {
            // Must run first, because every later line works on controls that InitializeComponent
            // creates.
            InitializeComponent();

            if (ServiceManager.IsDigita)
                InitializeComponentsForGarrirelBranding();

            // The factor starts at 1.0 and runs from 0 to the largest value the Factor column can
            // hold. Its decimal places match the column scale, so any entered value fits the
            // column.
            _allowanceFactorDropDownCalculator.Value = 1.0M;
            _allowanceFactorDropDownCalculator.MinValue = 0M;
            _allowanceFactorDropDownCalculator.MaxValue = BenefitFactorEntity.Factor.DetermineMaxSupportedValue();
            _allowanceFactorDropDownCalculator.DecimalDigits = BenefitFactorEntity.Factor.Scale;
            // Zero decimal digits keeps the days-until-due value to whole days.
            _daysUntilInvoiceDueUltraCalculatorDropDown.DecimalDigits = 0;

            _checkEditorToRadioButtonGroupMaker = new CheckEditorToRadioButtonGroupMaker(null);
            _checkEditorToRadioButtonGroupMaker.AddRange(new[] { _allowanceFactorFixedRadioButton, _allowanceFactorSpecifiedRadioButton });

            _firmSetupFacade = new FirmSetupFacade
            {
                DataSetName = "FirmSetup",
                Locale = CultureInfo.InvariantCulture
            };

            // Facade dirty changes reach this control through FirmSetupFacade_IsDirtyChanged.
            _firmSetupFacade.IsDirtyChanged += FirmSetupFacade_IsDirtyChanged;

            // Both providers read errors from the same facade, so firm and office fields report
            // from one source.
            _firmErrorProvider.DataSource = _firmSetupFacade;
            _officeErrorProvider.DataSource = _firmSetupFacade;

            ListVisible = false;

            // Editor limits come from the column definitions, so typed text cannot exceed what
            // each Firm column stores.
            _name1UltraTextEditor.MaxLength = Firm.Name1ColumnDescriptor.MaxLength;
            _name2UltraTextEditor.MaxLength = Firm.Name2ColumnDescriptor.MaxLength;
            _fedTaxIdFormattedTextBox.MaxLength = Firm.FederalTinColumnDescriptor.MaxLength;
            _currencySymbolUltraTextEditor.MaxLength = Firm.CurrencySymbolColumnDescriptor.MaxLength;

            _topPanel.MinimumSize = new Size(0, 0);

            // Only the specified button marks the screen dirty directly; the fixed button goes
            // through its own handler.
            _allowanceFactorFixedRadioButton.CheckedChanged += _allowanceFactorFixedRadioButtion_CheckChanged;
            _allowanceFactorSpecifiedRadioButton.CheckedChanged += (sender, e) => SetDirty(true);

            // The list must exist before AddPhoneNumberFormats fills it.
            _phonenumberFormatList = new List<KeyValuePair<string, string>>();
            AddPhoneNumberFormats();
        }

        /// <summary>
        /// Hides the contact-options header and phone-format controls. The continuous-supply editor
        /// shows only when the user holds the proforma billing role.
        /// </summary>
        private void InitializeComponentsForGarrirelBranding()
        {
            // The constructor only calls this when ServiceManager.IsDigita is set, so the check
            // only matters for other callers.
            if (!ServiceManager.IsDigita)
                return;

            _contactSetupOptionsHeaderLabel.Visible = false;
            _phonenumberFormatLabel.Visible = false;
            _phonenumberFormatDropDownList.Visible = false;
            _digitaUsingContinuousSupplyUltraCheckEditor.Visible =
                ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_Proforma);
        }

        private void _holidaysGrid_Enter(object sender, EventArgs e)
        {
            // Acts only on an empty grid with no active cell, so the user can type a first holiday
            // at once. Entering a grid that already has rows does nothing.
            if (_holidaysGrid.Rows.Count <= 0 && _holidaysGrid.ActiveCell == null)
            {
                _holidaysGrid.Rows.TemplateAddRow.Activate();
                _holidaysGrid.PerformAction(UltraGridAction.AddNewRow);
                _holidaysGrid.PerformAction(UltraGridAction.EnterEditMode);
            }
        }

        /// <summary>
        /// Matches ListVisible being set to false in the constructor.
        /// </summary>
        public override bool ScreenHasListPane { get { return false; } }
    }
}
