/*
 * Builds and reads the ActiveReports document names that link a generated document to its report
 * request. Each instance gets a new Guid, and UniqueNameNotCached joins the title, that Guid,
 * optional Excel and Error tags, and a fixed not-cached marker. Once a document is cached the
 * marker is removed, so the static helpers compare names with it stripped.
 */
using System;
using System.Data;
using DataDynamics.ActiveReports.Document;
using TelveTro.Common;

namespace TelveTro.Practice.Reports.ReportOutput {
   internal class ReportDocumentName {
      private const string NotCachedSuffix = "(60C09187-86C5-40AF-B14B-6A35C11A467B)(NotCached)";

      private readonly Guid _guid = Guid.NewGuid();

      internal ReportDocumentName(DataRow reportRequest) {
         // The report_title value must be a string, or the cast throws.
         ReportName = (string)reportRequest["report_title"];
      }

      internal string ReportName {get; private set;}
      internal bool IsExcelReport {private get; set;}
      internal bool IsErrorReport {private get; set;}

      internal string UniqueNameNotCached {
         get {
            // For example, title "Aging" with IsExcelReport set gives "Aging (<guid>)(Excel)"
            // followed by the marker.
            return InvariantCulture.Format("{0} ({1}){2}{3}{4}", ReportName, _guid, IsExcelReport ? "(Excel)" : string.Empty, IsErrorReport ? "(Error)" : string.Empty, NotCachedSuffix);
         }
      }

      internal static string GetCachedDocumentName(Document document) {
         // Replace removes the marker wherever it occurs, not only at the end.
         return document.Name.Replace(NotCachedSuffix, string.Empty);
      }

      internal static bool IsCachedDocument(Document document) {
         return !StringOrdinal.EndsWith(document.Name, NotCachedSuffix);
      }

      internal static bool IsSameDocument(Document document, CachedGeneratedReport cachedReport) {
         return GetCachedDocumentName(document) == cachedReport.DocumentNameGuid;
      }
   }
}
