/*
 * Carries a property name, that property's previous value and the StaffTileModel involved, all set
 * once in the constructor and exposed through get-only properties.
 */
using System;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class StaffModelPropertyChangedEventArgs : EventArgs
    {
        private readonly string _propertyName;

        private readonly object _oldValue;

        private readonly StaffTileModel _model;

        public StaffModelPropertyChangedEventArgs(string propertyName, object oldValue, StaffTileModel model)
        {
            _propertyName = propertyName;
            _oldValue = oldValue;
            _model = model;
        }

        public object OldValue
        {
            get { return _oldValue; }
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        public StaffTileModel Model
        {
            get { return _model; }
        }
    }
}
