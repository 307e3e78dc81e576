/*
 * Defines the result shape and numeric return codes for card-processing calls that return labels.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    internal interface ILabelResult
    {
        int ReturnCode { get; }
        string ReturnDescription { get; }
        IEnumerable<Label> Labels { get; }
    }

    /// <summary>
    /// ReturnCode is an int, so cast it to this enum to compare.
    /// </summary>
    internal enum ResultCode
    {
        Success = 0,
        Error = 1,
        ClientNotFound = 105,
        InvalidFirm = 107,
        InvalidData = 109,
        InvalidClient = 110,
        NotAuthenticated = 500,
    }
}
