/*
 * Contract for a screen that prints and raises an event when its printing permission changes.
 */
using System;

namespace TelveTro.Practice.Reports.ReportViewer
{
	public interface IPrintableScreen
	{
		event EventHandler AllowPrintingChanged;
		bool AllowPrinting { get; }
		void Print();
		void OnAllowPrintingChanged();
	}
}
