/*
 * Event arguments that pair a DataRow supplied at construction with the Cancel flag inherited from
 * CancelEventArgs.
 */
using System.Data;
using System.ComponentModel;

namespace TelveTro.Common.Controls
{
    public class UpdatableGridControllerAddingRowEventArgs : CancelEventArgs
    {
        public UpdatableGridControllerAddingRowEventArgs(DataRow newRow)
        {
            this._newRow = newRow;
        }

        public DataRow Row
        {
            get
            {
                return this._newRow;
            }
            // Private, so handlers can read the row and cancel but cannot swap it.
            private set
            {
                this._newRow = value;
            }
        }

        private DataRow _newRow;
    }

}
