/*
 * Builds the text shown when printing fails by appending a permission notice that names either the
 * given printer or the default one.
 */
using System;
using System.Drawing.Printing;
using TelveTro.Common;

namespace TelveTro.Practice.Controls.Extensions {
    public static class PrinterError {
        public static string GetInvalidPrinterMessage( string printerName, string failureText, InvalidPrinterException e ) {
            // If the exception text lacks the quoted name, such as no 'Lab' for printerName "Lab",
            // the default-printer wording is used.
            var noPrinter = !e.Message.Contains( "'" + printerName + "'" );
            return GetPrintPermissionMessage( printerName, failureText, noPrinter );
        }


        public static string GetPrintPermissionMessage( string printerName, string failureText, bool noPrinter = false ) {
            failureText = failureText + Environment.NewLine + Environment.NewLine;
            return failureText + ControlStrings.ErrorFormat_PrintPermission.Format( noPrinter
                                                                                        ? ControlStrings.PrinterName_Default
                                                                                        : ControlStrings.PrinterName_Format.Format( printerName ) );
        }
    }
}
