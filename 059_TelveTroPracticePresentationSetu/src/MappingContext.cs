using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.Models;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Presentation.Setup.ManageStaff;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// This enum specifies the mapping context
    /// it's used by settings screens that employ
    /// client field mapping.
    /// </summary>
    public enum MappingContext
    {
        /// <summary>
        /// Tells a client field mapping screen which output the mapped fields serve.
        /// </summary>
        PrintReports,
        PrintInvoices,
        ClientDashboard,
        /// <summary>
        /// Used where a screen has no client fields to map.
        /// </summary>
        NoClientFields
    }
}
