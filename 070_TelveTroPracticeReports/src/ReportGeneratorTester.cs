/*
 * Test hooks for report generation. Setting TestFormulaLists to a non-null dictionary turns on
 * testing mode, and every other member here does something only in that mode or when its own flag
 * is set. Test runs one report request through ReportOutputManager.OutputReportRequests and can
 * write each cached report as a PDF into an output folder. It turns any failure into a
 * ReportException that names the report title. Verify is the shared check that raises such an
 * exception, with a list of report titles allowed to produce no data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.Common.DataService;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using DataDynamics.ActiveReports;
using Constants = TelveTro.Practice.AppCommon.Constants;

namespace TelveTro.Practice.Reports
{
    public static class ReportGeneratorTester
   {
      /// <summary>
      /// Each value's Description is put into the failure message, so NoData gives "Failed to
      /// generate a report: no data for &lt;title&gt;".
      /// </summary>
      internal enum VerifyCondition {
         [Description("inner exception")]
         InnerException,

         [Description("no data")]
         NoData,

         [Description("no test controls")]
         NoTestControls,

         [Description("null report")]
         NullReport
      }
      
      /// <summary>
      /// True only when testing mode is on and SkipTestControls is false.
      /// </summary>
      internal static bool AddTestControls {get {return IsTesting && !SkipTestControls;}}
      public static Dictionary<string, List<string>> TestFormulaLists {get; set;}
      /// <summary>
      /// Testing mode depends only on TestFormulaLists being non-null, so an empty dictionary still
      /// counts as testing.
      /// </summary>
      public static bool IsTesting {get {return TestFormulaLists != null;}}
      public static bool SkipTestControls {get; set;}
      public static bool ImportLibraryTest {get; set;}


      /// <summary>
      /// Clears EntityExtensions.ResourceRequiredForTest before throwing, so every failure raised
      /// through here leaves that flag false. The condition text comes from the enum Description
      /// for the current UI culture.
      /// </summary>
      private static void ThrowReportException(VerifyCondition verifyCondition, string reportTitle, Exception innerException) {
         EntityExtensions.ResourceRequiredForTest = false;

         var message = StringFormatter.Format("Failed to generate a report: {0} for {1}", EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, verifyCondition), reportTitle);
         throw new ReportException(message, innerException);
      }

      /// <summary>
      /// Does nothing outside testing mode or when the condition holds. Otherwise it reads
      /// report_title from the request row, and the cast throws if that column does not hold a
      /// string.
      /// </summary>
      internal static void Verify(bool condition, VerifyCondition verifyCondition, DataRow reportRequest) {
         if (IsTesting && !condition) {
            var reportTitle = (string)reportRequest["report_title"];

            // Some tests will fail because there no data for the report and
            // we don't want to fail the test they they are passing.
            if ((verifyCondition != VerifyCondition.NoData) ||
                (!StringOrdinal.StartsWith(reportTitle, "Billed Tax Summary") && 
                 !StringOrdinal.StartsWith(reportTitle, "Calendar Listing") &&
                 !StringOrdinal.StartsWith(reportTitle, "CPE Course Cost Analysis") &&
                 !StringOrdinal.StartsWith(reportTitle, "CPE Course Credit Listing") &&
                 !StringOrdinal.StartsWith(reportTitle, "Digita_VATDetail.xml") &&
                 !StringOrdinal.StartsWith(reportTitle, "Digita_VATSummary.xml") &&
                 !StringOrdinal.StartsWith(reportTitle, "Staff Benefits Summary") &&
                 !StringOrdinal.StartsWith(reportTitle, "StaffMgmt-AccruedPTO.cfx"))) {
               // Reached for any failing condition other than NoData. For NoData it is reached
               // only when the title starts with none of the listed prefixes, using ordinal
               // comparison.
               ThrowReportException(verifyCondition, reportTitle, null);
            }            
         }
      }

      /// <summary>
      /// Returns true only when ImportLibraryTest is set and the title starts with
      /// "Production-WIPSummary-Days.cfx". If options are given, they must already be
      /// detail-by-firm, or InvalidOperationException is thrown, and their detail group is then
      /// replaced with the fixed group id. With null options it still returns true and changes
      /// nothing.
      /// </summary>
      public static bool OverrideDetailByFirmForImportLibraryTest(string reportTitle, UserReportOptions userOptions = null) {
         if (ImportLibraryTest && StringOrdinal.StartsWith(reportTitle, "Production-WIPSummary-Days.cfx")) {
            if (userOptions != null) {
               if (!userOptions.IsDetailByFirm()) {
                  throw new InvalidOperationException();
               }
            userOptions.DetailGroup.SetGroupById(
               "Production And Billing Posted sheet entry  client(Production And Billing Posted)");
            }
            return true;
         }
         return false;
      }

      public static void Test(IDataService dataService, DataSet reportInformation, ReportBatchManager reportBatchManager, string outputFolder) {
         if (IsTesting) {
            // The first row of the ReportRequest table supplies the title for any failure message,
            // so that table must have at least one row.
            var reportRequest = reportInformation.Tables["ReportRequest"].Rows[0];
            try {
               Action<CachedGeneratedReport> outputReportAction = null;

               // this is all for testing -- only used when there is an outputFolder defined
               if (outputFolder != null) {
                  // Exports each generated report to outputFolder as a PDF file. With no folder, a
                  // null action is passed and nothing is written to disk.
                  outputReportAction = cachedReport => 
                     ReportOutputUtility.OutputToFile(cachedReport, Constants.ReportExportType.PDFExport, Constants.ReportExportDestination.File, outputFolder, null);
               }

               var outputToPreview = ReportOutputManager.OutputReportRequests(dataService, reportInformation, reportBatchManager, GenerateType.GeneratePrintExcelAlso, outputReportAction);
               // A false result from OutputReportRequests is reported as a NullReport failure.
               Verify(outputToPreview, VerifyCondition.NullReport, reportRequest);
            }
            catch (Exception e) {
               // ReportExceptions, such as the one Verify raises just above, are rethrown
               // unchanged so they are not wrapped twice. Any other exception becomes the inner
               // exception of an InnerException failure.
               if (e is ReportException) {
                  throw;
               }
               else {
                  var reportTitle = (string)reportRequest["report_title"];
                  ThrowReportException(VerifyCondition.InnerException, reportTitle, e);
               }
            }
         }
      }

      /// <summary>
      /// Lets the formula engine override timestamps during tests.
      /// </summary>
      public static void Reset(ICommonDataService dataService) {
         PracticeReportFormulaEngine.EnableTimestampOverrideForTests(dataService);
      }
   }
}
