using System;
using System.Collections;
using System.Windows.Forms;
using TelveTro.Common.TypedDataSets;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Filters {
    #region MultipleSelectionTypes interface
#if DUPLICATE_OF_FILTERINTERFACES // IMultipleSelectionControl is declared in FilterInterfaces.cs too: that copy is built.

    /// <summary>
    /// Duck-type interface for controls used in <see cref="MultipleItemsCriteriaControl"/>.
    /// </summary>
    /// <remarks>
    /// <para>Modelled after <see cref="Control"/> but must be observed by duck-typing.</para>
    /// </remarks>
    public interface IMultipleSelectionControl : IValueControl {
        /// <summary>
        /// Callers can only depend on the members listed here.
        /// </summary>
        event EventHandler SelectionChanged;

        IList Items { get; }

        int[] Keys { get; set; }

        /// <summary>
        /// Control should insert itself into the dataset.
        /// </summary>
        void SaveItems(FilterConfigurationDataSet dataSet, int filterID);

        string Text { get; }

        /// <summary>
        /// Gets or Sets how this <see cref="FilterControl"/> should load its data if it has been set to FilterMethod.UseList.
        /// </summary>
        MultipleSelectionTypes.LoadData FilterMultipleSelection { get; set; }
    }
#endif

    #endregion

    #region MultipleSelectionMethodInvalid

    /// <summary>
    /// Class to produce an exception if code incorrectly assumes a multiple items binding.
    /// </summary>
    public sealed class FilterMethodInvalid : IMultipleSelectionControl, IValueControl {
        #region Interface IMultipleSelectionControl

        private static readonly FilterMethodInvalid _instance = new FilterMethodInvalid();

        public static FilterMethodInvalid Instance
        {
            get { return _instance; }
        }

        private FilterMethodInvalid() {
        }

        event EventHandler IMultipleSelectionControl.SelectionChanged {
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        IList IMultipleSelectionControl.Items {
            get { throw new NotSupportedException(); }
        }

        int[] IMultipleSelectionControl.Keys {
            get {
                throw new NotSupportedException();
            }
            set {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region Interface IValueControl

        event EventHandler IValueControl.ValueChanged {
            add{
                throw new NotSupportedException();
            }
            remove {
                throw new NotSupportedException();
            }
        }

        event EventHandler IValueControl.Leave {
            add {
                throw new NotSupportedException();
            }
            remove{
                throw new NotSupportedException();
            }
        }

        event KeyEventHandler IValueControl.KeyUp {
            add {
                throw new NotSupportedException();
            }
            remove {
                throw new NotSupportedException();
            }
        }

        object IValueControl.Value {
            get {
                throw new NotSupportedException();
            }
            set {
                throw new NotSupportedException();
            }
        }

        string IValueControl.Text {
            get {
                throw new NotSupportedException();
            }
            set {
                throw new NotSupportedException();
            }
        }

        string IValueControl.TextForLabel {
            // Delegates to Text, so it also throws.
            get { return ((IValueControl)this).Text; }
        }

        #endregion Interface IValueControl

        void IMultipleSelectionControl.SaveItems(FilterConfigurationDataSet dataSet, int filterID) {
            throw new NotSupportedException();
        }

        string IMultipleSelectionControl.Text {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Unlike every other member, this one is a normal stored property and does not throw.
        /// Because the instance is shared, a value set here is seen everywhere it is used.
        /// </summary>
        MultipleSelectionTypes.LoadData IMultipleSelectionControl.FilterMultipleSelection {
            get;
            set;
        }
    }

    #endregion
}
