/*
 * Event data holding the list of items to move. The list is never null: the parameterless
 * constructor starts with an empty ArrayList, and both the other constructor and the setter throw
 * ArgumentNullException when given null.
 */
using System;
using System.Collections;

namespace TelveTro.Common.Controls.DoubleList
{
    public class MoveItemsEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the caller's list by reference, so the caller's later changes show here.
        /// </summary>
        private ArrayList itemsToMove;

        public ArrayList ItemsToMove
        {
            get
            {
                return this.itemsToMove;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.itemsToMove = value;
            }
        }

        public MoveItemsEventArgs()
        {
            this.itemsToMove = new ArrayList();
        }

        public MoveItemsEventArgs(ArrayList itemsToMove)
        {
            if (itemsToMove == null)
            {
                throw new ArgumentNullException("itemsToMove");
            }

            this.itemsToMove = itemsToMove;
        }
    }
}
