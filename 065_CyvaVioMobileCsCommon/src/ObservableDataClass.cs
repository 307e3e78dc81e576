/*
 * Base for data contracts whose setters report changes by name through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CyvaVio.MobileCs.Common
{
    [DataContract]
    public abstract class ObservableDataClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps a handler removed after the null check from causing a null
            // call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
