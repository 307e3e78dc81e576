/*
 * Turns a report request row into a cached generated report. It picks the definition table (one
 * embedded in the invoice's composed data, or the shared Report_Definition table), runs a
 * CustomReport through ActiveReports and may run a second, Excel-marked copy. The batch manager's
 * CancelSession is checked between stages, and a cancelled session yields null instead of a
 * result. A failed run is replaced by a generated ErrorReport unless the exception is a
 * ReportUpdateDataException or testing is on.
 */
using System;
using System.Data;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Reports.Custom;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;

using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.ReportOutput
{
	internal static class ReportGenerator
	{
		internal static Tuple<DataTable, DataRow> GetReportDefinitions(DataRow reportRequest, DataSet reportInformation)
		{
			var composedData = reportRequest["invoice_composed_data"];
			var invoiceFormat = new InvoiceFormat(InvariantCulture.ToString(composedData));
			var reportDefinitionTable = GetReportDefinitionTable(reportInformation, invoiceFormat);

			var reportDefinitionKey = reportRequest["report_definition_KEY"];
			// Indexing [0] needs at least one matching definition; a key that matches no row
			// throws IndexOutOfRangeException.
			var reportDefinitionRow = reportDefinitionTable.Select(PracticeFormula.FormatSelectEquals("report_definition_KEY", reportDefinitionKey))[0];
			return new Tuple<DataTable, DataRow>(reportDefinitionTable, reportDefinitionRow);
		}

		internal static DataTable GetReportDefinitionTable(DataSet reportInformation, InvoiceFormat invoiceFormat)
		{
			var embeddedReportDefinitionTable = invoiceFormat.EmbeddedReportDefinitionTable;
			// An embedded definition table wins only when it has rows; an empty one falls back to
			// the shared table.
			return embeddedReportDefinitionTable.Rows.Count > 0 ? embeddedReportDefinitionTable : reportInformation.Tables["Report_Definition"];
		}

		internal static CachedGeneratedReport GetCachedGeneratedReport(IDataService dataService, DataRow reportRequest, DataSet reportInformation, DataSet updateData, MultiReportViewer viewer, GenerateType generateType)
		{
			var reportDataContext = ReportDataContext.GetReportBatchManager(reportInformation);

			var generatePreview = generateType == GenerateType.GeneratePreview;
			var generatePrintExcelOnly = generateType == GenerateType.GeneratePrintExcelOnly;

			var reportDefinitions = GetReportDefinitions(reportRequest, reportInformation);

			if (reportDataContext.CancelSession())
			{
				return null;
			}

			var name = new ReportDocumentName(reportRequest);

			// Both reports are disposed when this method leaves, on every return path including
			// cancellation.
			var updatedLayout = CustomReportLayout.GetUpdatedLayoutAndSaveInRow(reportDefinitions.Item2, dataService);
			using (var schemaReport = new CustomReport(updatedLayout, reportRequest, reportDefinitions.Item1, generatePreview, generatePrintExcelOnly, updateData, dataService, reportDataContext))
			{
				using (var generatedReport = GetGeneratedReport(schemaReport, viewer, name, reportDataContext))
				{
					if (generatedReport == null)
					{
						return null;
					}

					var cachedGeneratedReport = new CachedGeneratedReport(generatedReport, updatedLayout.ReportType, reportRequest, viewer, generatePrintExcelOnly);

					// NOTE: Generate Excel document if asked.
					if (generatePreview || generateType == GenerateType.GeneratePrintExcelAlso)
					{
						var customReport = generatedReport as CustomReport;
						// Preview, a result that is not a CustomReport, or a report without data
						// keeps the normal version as the Excel document instead of running a
						// second report.
						if (generatePreview || customReport == null || !customReport.HasData)
						{
							cachedGeneratedReport.SetExcelDocumentToNormalVersion();
						}
						else
						{
							if (reportDataContext.CancelSession())
							{
								return null;
							}

							name.IsExcelReport = true;
							// The layout is fetched again so the Excel copy is built from its own
							// layout object rather than the one already used.
							updatedLayout = CustomReportLayout.GetUpdatedLayoutAndSaveInRow(reportDefinitions.Item2, dataService);

							using (var excelSchemaReport = new CustomReport(updatedLayout, customReport))
							{
								using (var generatedCopy = GetGeneratedReport(excelSchemaReport, null, name, reportDataContext)) //no viewer for excel side
								{
									if (generatedCopy == null)
									{
										return null;
									}

									cachedGeneratedReport.SaveExcelDocument(generatedCopy);
								}
							}
						}
					}

					if (reportDataContext.CancelSession())
					{
						return null;
					}

					return cachedGeneratedReport;
				}
			}
		}

		/// <summary>
		/// Runs the report, returning null on cancellation. ReportUpdateDataException, or any
		/// exception while testing, is rethrown; other failures are replaced by an ErrorReport run
		/// without a viewer, and a failure of that run is wrapped in ReportException.
		/// </summary>
		private static ActiveReport GetGeneratedReport(CustomReport customReport, MultiReportViewer viewer, ReportDocumentName reportDocumentName, ReportBatchManager reportBatchManager)
		{
			var uniqueNameNotCached = reportDocumentName.UniqueNameNotCached;

			if (reportBatchManager.CancelSession())
			{
				return null;
			}

			var tt = new TelveTro.Common.TimingTrace();
			tt.Begin("RunActiveReport():  " + uniqueNameNotCached, true);

			MultiReportViewer.SetViewerAndReportAssociation(viewer, customReport);

			ActiveReport toReturn = customReport;
			var exception = RunActiveReport(toReturn, viewer, uniqueNameNotCached);

			// RunActiveReport catches every exception, so this clearing is reached after any run.
			MultiReportViewer.ClearViewerAndReportAssociation(viewer, customReport);

			tt.WriteDetail("report page count", toReturn.PageNumber);
			tt.End();

			// NOTE: If an error occurred, determine the cause.
			if (exception != null)
			{
				if (exception is ReportUpdateDataException || ReportGeneratorTester.IsTesting)
				{
					throw exception;
				}

				// NOTE: Generate the error report now.
				toReturn = new ErrorReport(exception, reportDocumentName.ReportName, customReport.CustomLayout);

				if (reportBatchManager.CancelSession())
				{
					return null;
				}

				reportDocumentName.IsErrorReport = true;

				// NOTE: Pass the null viewer to force a batch print.
				exception = RunActiveReport(toReturn, null, reportDocumentName.UniqueNameNotCached);
				if (exception != null)
				{
					throw new ReportException(ReportStrings.Error_FailedToGenerateAnErrorReport, exception);
				}
			}

			return toReturn;
		}

		/// <summary>
		/// Returns the exception instead of throwing it. Without a viewer, or while drilling down,
		/// the report is generated with false; otherwise, off the UI thread, preview data is
		/// gathered here and the method reruns itself on the viewer's thread, passing back any
		/// exception through the captured variable.
		/// </summary>
		private static Exception RunActiveReport(ActiveReport report, MultiReportViewer viewer, string documentName)
		{
			try
			{
				if (viewer == null || viewer.IsDrillingDownToAnotherReport)
				{							
					// Always cache! Saving the document to disk is what allows us to have any reliability and performance whatsoever
					// relating to these reports (not to mention multiple printers)
					report.Generate(documentName, false);
				}
				else
				{
					if (viewer.InvokeRequired)
					{
						// This cast needs a CustomReport; the ErrorReport run passes a null
						// viewer, so it never reaches this branch.
						var customReport = (CustomReport)report;
						customReport.GatherPreviewData();

						Exception returnException = null;
						viewer.InvokeSafely(
							delegate
							{
								returnException = RunActiveReport(report, viewer, documentName);
							});

						return returnException;
					}

					if (viewer.CurrentReportRequestPreviewBeingGenerated != null)
					{
						// The viewer is given the document only while a preview request is being
						// generated, before the report is generated with true.
						viewer.SetViewerDocument(report);
					}

					// Always cache! Saving the document to disk is what allows us to have any reliability and performance whatsoever
					// relating to these reports (not to mention multiple printers)
					report.Generate(documentName, true);
				}
			}
			catch (Exception ex)
			{
				return ex;
			}

			return null;
		}
	}
}
