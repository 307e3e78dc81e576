/*
 * Lets a component receive a system filter expression and a qualification-check flag.
 */
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.Setup
{
    public interface ISupportsSystemFilter
    {
        Expression SystemFilter { get; set; }
        bool CheckQualifications { get; set; }
    }
}
