using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Reports.Variables;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
{
	internal partial class WizardInvoiceForm : WizardBaseForm
	{
		#region Private

		/// <summary>
		/// Read once when the type is first used, so the keys below follow the practice-management
		/// mode in effect at that moment and do not change later in the process.
		/// </summary>
		private static readonly bool IsGarrirel = ServiceManager.IsDigita;
		/// <summary>
		/// In Garrirel mode the wizard's units and amounts settings are stored under tax-rate and
		/// tax-amount keys instead.
		/// </summary>
		private static readonly string ShowUnitsWizardTag = IsGarrirel ? "show_tax_rates" : "show_units";
		private static readonly string ShowAmountsWizardTag = IsGarrirel ? "show_tax_amounts" : "show_billed_amounts";
		/// <summary>
		/// Only Garrirel has a taxable-amounts setting. Other modes get a fixed key that names no
		/// real setting.
		/// </summary>
		private static readonly string ShowTaxableWizardTag = IsGarrirel ? "show_taxable_amounts" : "__NOT__APPLICABLE__";

		#endregion
	}
}
