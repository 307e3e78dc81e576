/*
 * Shared default size for filter controls: width 100, height 21.
 */
namespace TelveTro.Practice.Controls.Filters
{
    public static class FilterControlFactoryDefault
    {
        public const int ControlWidth = 100;
        public const int ControlHeight = 21;
    }
}
