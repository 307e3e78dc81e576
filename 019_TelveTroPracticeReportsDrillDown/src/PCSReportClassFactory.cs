/*
 * Serves report layouts embedded in its own assembly under a "Layouts." resource prefix, and
 * builds the drill-down objects that report hyperlinks use. Layout lookups check the assembly's
 * manifest resources, and GetReportLayoutList returns the matching names in sorted order.
 * Drill-down creation maps five fixed class-name strings to concrete types, and HandleHyperlink
 * then dispatches a created object by its runtime type and shows it in the viewer.
 * ContainingAssembly must be non-null before a layout is checked or loaded; the constructor sets
 * it to the assembly that holds this class.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using TelveTro.Common;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportViewer;

namespace TelveTro.Practice.Reports.DrillDown
{
	public class PCSReportClassFactory : IModuleReportClassFactory
	{
		/// <summary>
		/// Class-name keys accepted by CreateDrillDownClass and CanCreateDrillDownClass;
		/// "DrillDownToScreen" yields a DrillDownToScreenLink rather than a same-named type.
		/// </summary>
		private const string _DrillDownToDialog = "DrillDownToDialog";
		private const string _DrillDownToInvoice = "DrillDownToInvoice";
		private const string _DrillDownToLedgerEntry = "DrillDownToLedgerEntry";
		private const string _DrillDownToScreen = "DrillDownToScreen";
		private const string _DrillDownToReport = "DrillDownToReport";
		/// <summary>
		/// Resource path segment that marks embedded layout files; it is prepended to layout names
		/// on lookup and stripped from names when listing.
		/// </summary>
		private const string _SubfolderPrefix = "Layouts.";
	
		private string _factoryName = "Practice CS";
		private Assembly _containingAssembly;

		public PCSReportClassFactory()
		{
			this.Name = _factoryName;
			this.ContainingAssembly = typeof(PCSReportClassFactory).Assembly;
		}

		/// <summary>
		/// Returns true when the layout name, prefixed with "Layouts." and qualified against the
		/// assembly, names an embedded manifest resource; a null resource info means no such
		/// resource exists.
		/// </summary>
		public bool CanCreateCustomReportLayout(string customLayoutName)
		{
			this.ValidateContainingAssembly("CanCreateCustomReportLayout");

			string resourceName = 
				CustomReportLayout.GetQualifiedReportResourceName(
					this.ContainingAssembly, _SubfolderPrefix + customLayoutName);

			ManifestResourceInfo resourceInfo = 
				this.ContainingAssembly.GetManifestResourceInfo(resourceName);

			return !(resourceInfo == null);
		}

		public CustomReportLayout CreateCustomReportLayout(string customLayout, CustomReportLayoutUpdaterInfo updaterInfo)
		{
			this.ValidateContainingAssembly("CanCreateCustomReportLayout");

			return CustomReportLayout.Deserialize(customLayout, updaterInfo, this.ContainingAssembly, _SubfolderPrefix);
		}

		public DrillDownBase CreateDrillDownClass(string className)
		{
			// Names are compared exactly and case-sensitively, and any other name, null included,
			// throws NotSupportedException, so callers can test with CanCreateDrillDownClass
			// first.
			switch (className)
			{
				case _DrillDownToDialog:
					return new DrillDownToDialog();

				case _DrillDownToInvoice:
					return new DrillDownToInvoice();

				case _DrillDownToLedgerEntry:
					return new DrillDownToLedgerEntry();

				case _DrillDownToScreen:
					return new DrillDownToScreenLink();

				case _DrillDownToReport:
					return new DrillDownToReport();

				default:
					throw new NotSupportedException();
			}
		}

		public bool CanCreateDrillDownClass(string className)
		{
			return 
				(className == _DrillDownToDialog) ||
				(className == _DrillDownToInvoice) ||
				(className == _DrillDownToLedgerEntry) ||
				(className == _DrillDownToScreen) ||
				(className == _DrillDownToReport);
		}

		public bool CanHandleHyperlink(string hyperlink, DrillDownBase drillDownBase)
		{
			// The result depends only on the runtime type of drillDownBase; the hyperlink text is
			// not consulted.
			return 
				(drillDownBase is DrillDownToDialog) ||
				(drillDownBase is DrillDownToInvoice) ||
				(drillDownBase is DrillDownToLedgerEntry) ||
				(drillDownBase is DrillDownToScreenLink) ||
				(drillDownBase is DrillDownToReport);
		}

		public void HandleHyperlink(string hyperlink, DrillDownBase drillDownBase, MultiReportViewer viewer)
		{
			// Types are tried in order and the first match returns. A dialog drill-down also tells
			// the viewer, after it is shown, that it drilled into a modal dialog. An object that
			// matches none of these checks leaves the method without any action.
			DrillDownToDialog dialog = drillDownBase as DrillDownToDialog;
			if (dialog != null)
			{
				dialog.Show(viewer);
				viewer.DrilledDownToModalDialog();
				return;
			}
			
			DrillDownToInvoice invoice = drillDownBase as DrillDownToInvoice;
			if (invoice != null)
			{
				invoice.Show(viewer);
				return;
			}
			
			DrillDownToLedgerEntry clientLedgerEntry = drillDownBase as DrillDownToLedgerEntry;
			if (clientLedgerEntry != null)
			{
				clientLedgerEntry.Show(viewer);
				return;
			}
            DrillDownToScreenLink drillDownToScreen = drillDownBase as DrillDownToScreenLink;
            if (drillDownToScreen != null)
            {
                drillDownToScreen.Show(viewer);
                return;
            }
        }

		public string Name
		{
			get { return _factoryName; }
			set { _factoryName = value; }
		}

		public Assembly ContainingAssembly
		{
			get { return _containingAssembly; }
			set { _containingAssembly = value; }
		}

		public List<string> GetReportLayoutList()
		{
			string[] resources = this.ContainingAssembly.GetManifestResourceNames();

			// Ok, we don't know how many of these are valid reports, but it won't be more
			// than resources.Length
			List<string> matches = new List<string>(resources.Length);

			foreach (string resource in resources)
			{
				// Example: the resource "Asm.Layouts.Summary.xml" contains the prefix and ends in
				// ".xml", so "Summary.xml" is added; resources that lack either one are skipped.
				int index = StringOrdinal.IndexOf(resource, _SubfolderPrefix);
				if (index != -1 && StringOrdinal.EndsWith(resource, ".xml"))
				{
					matches.Add(resource.Substring(index + _SubfolderPrefix.Length));
				}
			}

			matches.Sort();

			return matches;
		}
		
		private void ValidateContainingAssembly(string source)
		{
			if (this.ContainingAssembly == null)
			{
				throw new MemberAccessException(StringFormatter.Format(DoNotTranslate.ErrorFormat_ContainingAssemblyMissing, source));
			}
		}

	}
}
