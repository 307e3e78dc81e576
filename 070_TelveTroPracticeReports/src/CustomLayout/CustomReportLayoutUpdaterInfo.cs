/*
 * Holds what is needed to find a custom report layout and, for a subreport, its parent layout. The
 * layout comes either from XML files under a Layouts folder or from a column of a report
 * definition row read through a data service. When no parent layout column is given, the layout
 * description is used as the file name. The current layout must be supplied through
 * TradeCustomLayoutForDataService or SetParentLayoutForInternalDesigner before ParentLayout or
 * PageOrientationResolved is read. The parent layout is then loaded on first use, cached, and
 * disposed along with this object.
 */
using System;
using DataDynamics.ActiveReports.Document;
using JetBrains.Annotations;
using System.Data;
using TelveTro.Common;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Reports.CustomLayout
{
    /// <summary>
    /// Implementation details for <see cref="CustomReportLayoutUpdater"/>
    /// </summary>
    public sealed class CustomReportLayoutUpdaterInfo : IDisposable
    {
        #region Constants (1)

        /// <summary>
        /// Used both to validate designer file paths and to strip the folder prefix when the
        /// description is resolved.
        /// </summary>
        private const string ResourceFolder = @"Layouts\";

        #endregion

        #region Fields (4)

        private bool _isDisposed;
        private bool _isDisposing;

        private CustomReportLayout _customLayout;
        private readonly IDataService _dataService;
        private readonly string _layoutDescription;
        private readonly string _parentReportLayoutColumn;
        private readonly DataRow _parentReportDefinitionRow;
        private CustomReportLayout _parentLayout;
        /// <summary>
        /// Cached by LayoutDescriptionResolved on first read and never recomputed.
        /// </summary>
        private string _layoutDescriptionResolved;

        #endregion

        #region Constructors (1)

        /// <summary>
        /// A null parentReportLayoutColumn selects file mode, where layoutDescription is the XML
        /// file name. Otherwise the layout is read from parentReportDefinitionRow through
        /// dataService.
        /// </summary>
        internal CustomReportLayoutUpdaterInfo([NotNull] IDataService dataService, [NotNull] string layoutDescription, string parentReportLayoutColumn = null, DataRow parentReportDefinitionRow = null)
        {
            if (dataService == null) { throw new ArgumentNullException("dataService"); }
            if (layoutDescription == null) { throw new ArgumentNullException("layoutDescription"); }

            _dataService = dataService;
            _layoutDescription = layoutDescription;
            _parentReportLayoutColumn = parentReportLayoutColumn;
            _parentReportDefinitionRow = parentReportDefinitionRow;
        }

        #endregion

        #region Methods (14)

        /// <summary>
        /// The flags make a repeated or re-entrant call a no-op. Only the parent layout is disposed
        /// here; _customLayout is not. The finally block marks the object disposed even if the
        /// parent's Dispose throws.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed || _isDisposing)
            {
                return;
            }
            try
            {
                _isDisposing = true;
                if (_parentLayout != null)
                {
                    _parentLayout.Dispose();
                }
            }
            finally
            {
                _isDisposed = true;
                _isDisposing = false;
            }
        }

        /// <summary>
        /// Remembers the custom layout and returns the data service.
        /// </summary>
        /// <param name="customLayout"></param>
        internal IDataService TradeCustomLayoutForDataService(CustomReportLayout customLayout)
        {
            // Stores the layout that ParentLayout and PageOrientationResolved depend on. Until
            // this or the designer setter has run, those properties throw.
            _customLayout = customLayout;
            return _dataService;
        }

        internal void SetParentLayoutForInternalDesigner(CustomReportLayout customLayout, string xmlFileName, [CanBeNull] CustomReportLayout parentLayout)
        {
            // Throws unless the file path ends with "Layouts\" followed by the resolved
            // description, for example "...\Layouts\FooSubReport.xml" when the description
            // resolves to "FooSubReport.xml".
            if (!StringOrdinal.EndsWith(xmlFileName, ResourceFolder + LayoutDescriptionResolved)) { throw new InvalidOperationException(); }

            _customLayout = customLayout;
            _parentLayout = parentLayout;
        }

        // internal to expose CustomReportLayout
        internal CustomReportLayout ParentLayout
        {
            get
            {
                // A current layout has to be supplied before the parent can be resolved.
                if (_customLayout == null) { throw new InvalidOperationException("_customLayout == null"); }

                // prefer lazy evaluation here to avoid lots of unnecessary deserialization
                if (_customLayout.IsSubReport && _parentLayout == null)
                {
                    // ReSharper disable PossibleInvalidOperationException
                    string xmlFileName = XmlFileName;
                    if (xmlFileName != null)
                    {
                        // In file mode the parent's path is derived from the subreport's path and
                        // deserialized from that file.
                        string parentFileName = GetParentFileName(_customLayout, xmlFileName);
                        _parentLayout = CustomReportLayout.Deserialize(parentFileName);
                    }
                    else if (_parentReportDefinitionRow != null)
                    {
                        // In database mode the parent is deserialized from the parent definition
                        // row's layout column. If neither source is available, the check below
                        // throws.
                        _parentLayout = CustomReportLayout.Deserialize(_parentReportDefinitionRow, _parentReportLayoutColumn, _dataService);
                    }
                    // ReSharper restore PossibleInvalidOperationException
                    if (_parentLayout == null) { throw new InvalidOperationException("_parentLayout == null"); }
                }
                return _parentLayout;
            }
        }

        // internal to expose CustomReportLayout
        internal string LayoutDescriptionResolved
        {
            get
            {
                // Resolved once. In file mode the path is trimmed after the folder; otherwise the
                // text is built from the parent row.
                if (_layoutDescriptionResolved == null)
                {
                    string xmlFileName = XmlFileName;
                    if (xmlFileName != null)
                    {
                        int start = StringOrdinal.IndexOf(xmlFileName, ResourceFolder);
                        // "x\Layouts\Foo.xml" resolves to "Foo.xml". A path without "Layouts\" is
                        // kept whole.
                        _layoutDescriptionResolved = start == -1
                            ? xmlFileName
                            : xmlFileName.Substring(start + ResourceFolder.Length);
                    }
                    else
                    {
                        // Without a parent row the raw description is used. With one, the
                        // translated parent description and this description are combined through
                        // the MainReportSubReport format.
                        _layoutDescriptionResolved = _parentReportDefinitionRow == null
                            ? _layoutDescription
                            : StringFormatter.Format(DoNotTranslate.MainReportSubReport, ReportUtility.GetTranslatedDescription(_parentReportDefinitionRow), _layoutDescription);
                    }
                }
                return _layoutDescriptionResolved;
            }
        }

        // internal to expose CustomReportLayout
        internal PageOrientation PageOrientationResolved
        {
            get
            {
                // A subreport takes its orientation from the parent layout. For a non-subreport
                // with no parent set, ParentLayout returns null and the current layout's own
                // orientation is used.
                return (ParentLayout ?? _customLayout).Report.PageSettings.Orientation;
            }
        }

        private string XmlFileName
        {
            get
            {
                // Will return null when the layout is read from the database
                return _parentReportLayoutColumn == null
                    ? _layoutDescription
                    : null;
            }
        }

        #endregion Methods

        /// <summary>
        /// this method exists for the sole purpose of allowing cross assembly access
        /// </summary>
        [NotNull]
        public static string GetParentFileName(CustomReportLayout customLayout, string xmlFileName)
        {
            // Valid only for subreports, and it throws for any other layout.
            if (!customLayout.IsSubReport) { throw new InvalidOperationException("IsSubReport == false"); }

            // The checks run in order, and the first match wins. "AgingSubReport.xml" becomes
            // "Aging.xml". A path containing "BillingWorksheet", "DefaultInvoice" or
            // "DefaultStatement" is cut at that name and ends with that name plus ".xml", so
            // "..\DefaultInvoiceDetail.xml" becomes "..\DefaultInvoice.xml".
            string parentFileName =
                StringOrdinal.EndsWith(xmlFileName, "SubReport.xml") ? xmlFileName.Replace("SubReport.xml", ".xml") :
                StringOrdinal.Contains(xmlFileName, "BillingWorksheet") ? xmlFileName.Substring(0, StringOrdinal.IndexOf(xmlFileName, "BillingWorksheet")) + ("BillingWorksheet.xml") :
                StringOrdinal.Contains(xmlFileName, "DefaultInvoice") ? xmlFileName.Substring(0, StringOrdinal.IndexOf(xmlFileName, "DefaultInvoice")) + ("DefaultInvoice.xml") :
                StringOrdinal.Contains(xmlFileName, "DefaultStatement") ? xmlFileName.Substring(0, StringOrdinal.IndexOf(xmlFileName, "DefaultStatement")) + ("DefaultStatement.xml") :
                null;
            // A subreport file name that matches none of these patterns has no known parent, so
            // the method throws instead of returning null.
            if (parentFileName == null) { throw new InvalidOperationException("parentFileName == null"); }
            return parentFileName;
        }
    }
}
