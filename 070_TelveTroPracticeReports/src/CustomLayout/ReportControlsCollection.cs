/*
 * Keeps ReportControl records keyed by name. An ArrayList of names keeps insertion order beside a
 * Hashtable from name to control, and both must always hold the same names. Adding a control
 * subscribes to its rename events. NameChanging cancels any rename to a name already present, and
 * NameChanged moves the control from its old key to its new one at the end of the order. Remove
 * and Clear unsubscribe again, so a control that has left the collection no longer triggers the
 * handlers here.
 */
using System.Collections;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region ReportControlsCollection

    public class ReportControlsCollection : ICollection
    {
        #region Private Members

        /// <summary>
        /// Gives positional order for the int indexer, the enumerator and the wizard-tag searches.
        /// </summary>
        private readonly ArrayList _controlNames = new ArrayList();
        private readonly Hashtable _controls = new Hashtable();

        #endregion Private Members

        #region Properties

        public ReportControl this[string name]
        {
            // Returns null for an unknown name. Keys are compared case-sensitively, so "Total" and
            // "total" are different controls.
            get { return _controls[name] as ReportControl; }
        }

        public ReportControl this[int index]
        {
            // Goes from position to name to control, so positions follow insertion order. A
            // renamed control moves to the last position.
            get { return _controls[_controlNames[index]] as ReportControl; }
        }

        #endregion Properties

        #region ICollection Members

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return _controls.Count; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(System.Array array, int index)
        {
            // Copies Hashtable entries, which are DictionaryEntry pairs in hash order, not
            // ReportControl values in list order.
            _controls.CopyTo(array, index);
        }

        #endregion ICollection Members

        #region IEnumerable Members

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion IEnumerable Members

        #region ReportControlsCollection Methods

        public void Add(ReportControl control)
        {
            // Uses the control's current name as the key, so a duplicate name throws
            // ArgumentException.
            Add(control.Name, control);
        }

        public void Clear()
        {
            // Detaches the handlers before emptying both stores. Otherwise the handlers would keep
            // acting on controls that have left the collection.
            foreach (ReportControl control in this)
            {
                control.NameChanging -= Control_NameChanging;
                control.NameChanged -= Control_NameChanged;
            }
            _controls.Clear();
            _controlNames.Clear();
        }

        public void Remove(ReportControl control)
        {
            Remove(control.Name);
        }

        public void Remove(string name)
        {
            // An unknown name gives null here, and the unsubscribe then throws before anything is
            // removed.
            ReportControl control = this[name];
            control.NameChanging -= Control_NameChanging;
            control.NameChanged -= Control_NameChanged;

            _controls.Remove(name);
            _controlNames.Remove(name);
        }

        public void RemoveAt(int index)
        {
            // Resolves the position to a name first, then takes the same path as removing by name.
            string name = this[index].Name;
            Remove(name);
        }
        #endregion ReportControlsCollection Methods

        #region Methods

        public bool Exists(string name)
        {
            return _controls.ContainsKey(name);
        }

        public bool DoesWizardTagExist(string wizardTag)
        {
            // Searches in insertion order. A null tag matches controls that have no WizardTag.
            foreach (string name in _controlNames)
            {
                var control = (ReportControl)_controls[name];
                if (control.WizardTag == wizardTag)
                {
                    return true;
                }
            }
            return false;
        }

        public ReportControl[] FindByWizardTag(string wizardTag)
        {
            var controlsWithWizardTag = new ArrayList();

            foreach (string name in _controlNames)
            {
                var control = (ReportControl)_controls[name];
                if (control.WizardTag == wizardTag)
                {
                    controlsWithWizardTag.Add(control);
                }
            }

            // Returns a typed array in insertion order, which is empty when nothing matches.
            return (ReportControl[])controlsWithWizardTag.ToArray(typeof(ReportControl));
        }
        #endregion Methods

        #region Private Methods

        private void Add(string controlName, ReportControl control)
        {
            // The duplicate check runs before either store changes, so a rejected add leaves the
            // collection as it was.
            if (_controlNames.Contains(controlName))
            {
                throw new System.ArgumentException(TelveTro.Common.StringFormatter.Format(DoNotTranslate.ErrorFormat_ReportControlWithNameAlreadyExists, controlName),
                    "controlName");
            }

            _controlNames.Add(controlName);
            _controls.Add(controlName, control);

            // Subscribes only after the control is stored, so rename checks always see a
            // consistent state.
            control.NameChanging += Control_NameChanging;
            control.NameChanged += Control_NameChanged;
        }

        private void Control_NameChanging(object sender, NameChangingEventArgs e)
        {
            // Vetoing here stops ReportControl from raising NameChanged and from storing the
            // clashing name.
            if (Exists(e.NewName))
            {
                e.Cancel = true;
            }
        }

        private void Control_NameChanged(object sender, NameChangedEventArgs e)
        {
            // The control still reports its old name at this point, so Remove drops the old key
            // and unsubscribes. Add then re-inserts under the new name and subscribes again.
            // Example: order A, B, C; renaming A to D gives B, C, D.
            ReportControl control = this[e.OldName];
            Remove(control);
            Add(e.NewName, control);
        }

        #endregion Private Methods

        #region Enumerator

        public class Enumerator : IEnumerator
        {
            private readonly ReportControlsCollection _controls;
            private int _position = -1;

            public Enumerator(ReportControlsCollection controls)
            {
                _controls = controls;
            }

            public ReportControl Current
            {
                // Reads through the int indexer, so a rename during a foreach moves that control
                // and can shift later positions.
                get { return _controls[_position]; }
            }

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return _controls[_position]; }
            }

            public void Reset()
            {
                _position = -1;
            }

            public bool MoveNext()
            {
                // Uses the live Count: with 2 controls, MoveNext succeeds twice and then returns
                // false.
                if (_position < _controls.Count - 1)
                {
                    _position++;
                    return true;
                }
                return false;
            }

            #endregion IEnumerator Members
        }

        #endregion Enumerator
    }

    #endregion ReportControlsCollection
}
