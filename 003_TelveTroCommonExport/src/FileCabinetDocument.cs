/*
 * Holds one export document: its name, its page objects, the paper size and printer settings used
 * to measure and place them, and optional per-page notes. The exporter reads the internal fields
 * directly, and DocumentId is the only value that can change after construction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using JetBrains.Annotations;

namespace TelveTro.Common.Export
{
    public class FileCabinetDocument
    {
        internal readonly string _name;
        internal readonly ICollection _pages;
        internal readonly PaperSize _paperSize;
        internal readonly PrinterSettings _printerSettings;
        /// <summary>
        /// Keys are 1-based page numbers, matching the counter the exporter uses when it submits
        /// pages; this stays null when the four-argument constructor is used.
        /// </summary>
        internal readonly IDictionary<int, string> _pageDescriptions;

        public FileCabinetDocument(string name, ICollection pages, PaperSize paperSize, PrinterSettings printerSettings)
        {
            _name = name;
            _pages = pages;
            _paperSize = paperSize;
            _printerSettings = printerSettings;
        }

        public FileCabinetDocument(string name, ICollection pages, PaperSize paperSize, PrinterSettings printerSettings, IDictionary<int, string> pageDescriptions)
            : this(name, pages, paperSize, printerSettings)
        {
            _pageDescriptions = pageDescriptions;
        }

        public bool HasPageDescriptions
        {
            get { return _pageDescriptions != null && _pageDescriptions.Count > 0; }
        }

        /// <summary>
        /// Returns the empty string instead of null when there is no map or no entry for the page,
        /// e.g. a map holding only key 2 gives an empty string for page 1.
        /// </summary>
        public string PageDescription(int page)
        {
            return _pageDescriptions != null && _pageDescriptions.ContainsKey(page) ? _pageDescriptions[page] : string.Empty;
        }

        [CanBeNull]
        public string DocumentName
        {
            get { return _name; }
        }

        [CanBeNull]
        public string DocumentId { get; set; }

        public ICollection Pages
        {
            get { return _pages; }
        }
    }
}
