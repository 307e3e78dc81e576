/*
 * Holds one client's display fields for the export grid, which GridLoader fills record by record.
 * Each text field starts as an empty string, so an unset field shows blank instead of null. The
 * setters still store null if they are given it.
 */
#region

using TelveTro.Common;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    [UsedImplicitly]
    public class GridRow : GridRowBase
    {
        private string _name = string.Empty;
        private string _firstName = string.Empty;
        private string _lastName = string.Empty;
        private string _email = string.Empty;

        #region Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        #endregion     
    }
}
