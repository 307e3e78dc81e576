/*
 * Holds a single process-wide file cabinet drawer that must be assigned before it is read. Reading
 * it while unassigned throws InvalidOperationException, and assigning null returns it to that
 * state.
 */
using System;

namespace TelveTro.Practice.Reports.ReportOutput
{
    public static class FileCabinetIntegration
    {
        private static IFileCabinetDrawer _fileCabinetDrawer;
        public static IFileCabinetDrawer FileCabinetDrawer
        {
            get
            {
                if (_fileCabinetDrawer == null)
                {
                    throw new InvalidOperationException();
                }

                return _fileCabinetDrawer;
            }
            set
            {
                _fileCabinetDrawer = value;
            }
        }
    }
}
