/*
 * Chooses whether an assignments view lays items out as tiles or a grid.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal enum AssignmentsViewViewMode
    {
        Tiles,
        Grid
    }
}
