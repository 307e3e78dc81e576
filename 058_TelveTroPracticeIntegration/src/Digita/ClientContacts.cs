/*
 * Holds the contacts of one client in a bindable list, along with the client id and the selected
 * contact id. Changes to all three are reported through PropertyChanged, and any edit to the list
 * is reported as a change of "List".
 */
using System.ComponentModel;

using System.Data;

namespace TelveTro.Practice.Integration.Digita {

  public class ClientContacts : INotifyPropertyChanged {

    #region Properties

    public BindingList<ClientContact> List { get; private set; }

    private int _ClientId;
    public int ClientId {
      get { return _ClientId; }
      set {
        if (_ClientId != value) {
          _ClientId = value;
          NotifyPropertyChanged("ClientId");
        }
      }
    }

    private int _SelectedContactId;
    public int SelectedContactId {
      get { return _SelectedContactId; }
      set {
        if (_SelectedContactId != value) {
          _SelectedContactId = value;
          NotifyPropertyChanged("SelectedContactId");
        }
      }
    }
    #endregion
    #region Constructors

    /// <summary>
    /// Setting SelectedContactId to 0 here raises no event, because the field already holds 0.
    /// </summary>
    public ClientContacts() {
      List = new BindingList<ClientContact>();
      List.ListChanged += delegate(object s, ListChangedEventArgs e) {
        NotifyPropertyChanged("List");
      };

      SelectedContactId = 0;
    }

    public ClientContacts(DataRow dataSource) : this() {
      // Builds a single contact from the row, marks it primary, billing and preferred, and then
      // selects it by its Id.
      this.List.Add(new ClientContact { DataSource = dataSource, IsPrimary = true, IsBilling = true, IsPreferred = true });
      SelectedContactId = List[0].Id;
    }
    #endregion

    private void NotifyPropertyChanged(string propertyName) {
      if (PropertyChanged != null) {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #region INotifyPropertyChanged Members
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

  }

}
