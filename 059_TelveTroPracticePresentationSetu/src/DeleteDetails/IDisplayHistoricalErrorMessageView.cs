/*
 * Defines a view that shows an error message and raises events to view details or dismiss it.
 */
using System;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal interface IDisplayHistoricalErrorMessageView
    {
        string ErrorMessage { get; set; }

        event EventHandler ViewDetails;
        event EventHandler DismissDialog;
    }
}
