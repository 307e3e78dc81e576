/*
 * Stores and reads report objects in a DataSet's ExtendedProperties under fixed string keys. The
 * Set methods use Add, so setting a key a second time throws instead of replacing it. The
 * query-feedback key first holds true as a request flag; the first message replaces that flag with
 * a list of strings, and later messages append to the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
	public static class ReportDataContext
	{
		//NOTE: These strings must exist as 'const' because they will be accessed from other applications.
		private const string IFilterReportOptions = "IFilterReportOptions";
		private const string ReportBatchManager = "ReportBatchManager";
		private const string ReportQueryFeedback = "ReportQueryFeedback";
		private const string ReportEngineInfo = "ReportEngineInfo";

		#region IFilterReportOptions

		[CanBeNull]
		public static IFilterReportOptions GetFilterReportOptions(this DataSet context)
		{
			// A missing key or a value of another type gives null.
			return context.ExtendedProperties[IFilterReportOptions] as IFilterReportOptions;
		}

		public static void SetFilterReportOptions(this DataSet context, [NotNull] IFilterReportOptions filterReportOptions)
		{
			context.ExtendedProperties.Add(IFilterReportOptions, filterReportOptions);
		}

		#endregion

		#region ReportBatchManager

		[NotNull]
		public static ReportBatchManager GetReportBatchManager(this DataSet context)
		{
			// A missing key throws InvalidOperationException; a value of another type throws
			// InvalidCastException at the cast.
			var batchManager = context.ExtendedProperties[ReportBatchManager];
			if (batchManager == null)
				throw new InvalidOperationException();

			return (ReportBatchManager) batchManager;
		}

		public static void SetReportBatchManager(this DataSet context, [NotNull] ReportBatchManager reportBatchManager)
		{
			context.ExtendedProperties.Add(ReportBatchManager, reportBatchManager);
		}

		#endregion

		#region ReportQueryFeedback

		public static void AddReportQueryFeedbackRequest(this DataSet context)
		{
			// Throws if the key already exists, including once messages have replaced the flag.
			context.ExtendedProperties.Add(ReportQueryFeedback, true);
		}

		public static bool GotReportQueryFeedbackRequest(this DataSet context)
		{
			bool? gotRequest = context.ExtendedProperties[ReportQueryFeedback] as bool?;
			// Once a message list has replaced the flag, the as-cast gives null and this returns
			// false.
			return gotRequest != null && gotRequest.Value;
		}

		[CanBeNull]
		internal static List<string> GetReportQueryFeedbackMessages(this DataSet context)
		{
			var queryFeedback = context.ExtendedProperties[ReportQueryFeedback];
			return queryFeedback as List<string>;
		}

		public static void CopyReportQueryFeedbackMessages(this DataSet context, [NotNull] DataSet source)
		{
			var queryFeedback = source.GetReportQueryFeedbackMessages();
			// The same list instance is assigned, so both DataSets then share one message list.
			if (queryFeedback != null)
				context.ExtendedProperties[ReportQueryFeedback] = queryFeedback;
		}

		public static void AddReportQueryFeedbackMessage(this DataSet context, ReportQueryFeedback queryFeedback)
		{
			// The message stored is the value's ToString text.
			context.AddReportQueryFeedbackMessage(queryFeedback.ToString());
		}

		internal static void AddReportQueryFeedbackMessage(this DataSet context, [NotNull] string newMessage)
		{
			// While the flag is set, the first message starts a new list that replaces it; later
			// messages find the list and append. With no request there is no list, so the message
			// is dropped.
			var messages = context.GotReportQueryFeedbackRequest() ? new List<string>() : context.GetReportQueryFeedbackMessages();
			if (messages != null)
			{
				messages.Add(newMessage);
				context.ExtendedProperties[ReportQueryFeedback] = messages;
			}
		}

		#endregion

		#region ReportEngineInfo

		[CanBeNull]
		public static ReportEngineInfo GetReportEngineInfo(this DataSet context)
		{
			return context.ExtendedProperties[ReportEngineInfo] as ReportEngineInfo;
		}

		public static void SetReportEngineInfo(this DataSet context, [NotNull] ReportEngineInfo reportEngineInfo)
		{
			context.ExtendedProperties.Add(ReportEngineInfo, reportEngineInfo);
		}

		#endregion
	}
}
