/*
 * Holds a drill-down definition whose configuration string starts as the name of a DrillDownClass
 * value. Subclasses check that string against a custom report's layout, may extend a report target
 * with destination parts, build a configured copy and add formulas to a text box. The copy
 * constructor carries over the configuration and the enabled flag but not the GUID, which stays
 * Guid.Empty until SetDrillDownGuid runs.
 */
using System;
using TelveTro.Practice.Reports.Custom;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports
{
    public abstract class DrillDownBase
    {
        private string _drillDownConfiguration;
        private Guid _drillDownGuid;

        protected bool DrillDownEnabled { get; set; }

        internal string DrillDownConfiguration => _drillDownConfiguration;

        internal Guid DrillDownGuid => _drillDownGuid;

        protected void SetDrillDownGuid()
        {
            // A new GUID is issued only when drill-down is enabled, so DrillDownEnabled has to be
            // set before this call.
            _drillDownGuid = DrillDownEnabled ? Guid.NewGuid() : Guid.Empty;
        }

        protected void ValidateDrillDownType(CustomReport customReport)
        {
            // The whole string is compared, so once the configuration has been extended it must
            // equal the layout's DrillDownType exactly.
            if (_drillDownConfiguration != customReport.CustomLayout.Options.DrillDownType)
            {
                throw new InvalidOperationException(DoNotTranslate.Error_DrillDownInvalidType);
            }

            if (customReport.DrillDownSecurity == null)
            {
                throw new InvalidOperationException(DoNotTranslate.Error_DrillDownMissingSecurity);
            }
        }

        protected void AdjustConfigurationForDrillDownToReport(string destination, string level, string filter, bool isDetailLine2)
        {
            if (_drillDownConfiguration != DrillDownClass.DrillDownToReport.ToString())
            {
                throw new InvalidOperationException();
            }

            // Example: destination "Sales", level "2", an empty filter and isDetailLine2 true give
            // DrillDownToReport.Sales.2.DetailLine2. A second call throws above, because the text
            // no longer equals the bare class name.
            _drillDownConfiguration += "." + destination + "." + level + (filter.Length == 0 ? string.Empty : "." + filter) + (!isDetailLine2 ? string.Empty : ".DetailLine2");
        }

        public abstract void AddFormulas(CustomReport customReport, TextBox textBox);

        public abstract DrillDownBase BuildDrillDown(CustomReport customReport);

        protected DrillDownBase(DrillDownClass drillDownClass)
        {
            _drillDownConfiguration = drillDownClass.ToString();
            DrillDownEnabled = false;
        }

        protected DrillDownBase(DrillDownBase copy)
        {
            _drillDownConfiguration = copy._drillDownConfiguration;
            DrillDownEnabled = copy.DrillDownEnabled;
        }

        protected enum DrillDownClass
        {
            None,
            DrillDownToDialog,
            DrillDownToInvoice,
            DrillDownToLedgerEntry,
            DrillDownToReport,
            DrillDownToScreen
        }
    }
}
