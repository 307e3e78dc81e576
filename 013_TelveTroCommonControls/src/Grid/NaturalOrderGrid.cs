/*
 * Makes every string column of every band sort through one shared NaturalOrderGridComparer each
 * time the layout initializes, unless UseNaturalOrderSort is off. The comparers are assigned
 * before the base class's OnInitializeLayout runs.
 */
using System.ComponentModel;

using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid  {
    /// <summary>
    /// Provides a common <see cref="UltraGrid"/> that yields Explorer-like sorting for its strings.
    /// </summary>
    /// <remarks>
    /// Actual usage: Simply Add a natural order grid to your project.
    /// </remarks>
    public class NaturalOrderGrid : CommonPreferenceGrid {
        #region Private/Protected Instance Fields

        /// <summary>
        /// One comparer instance is shared by all string columns. Its identity is also what the
        /// loop checks to avoid reassigning it.
        /// </summary>
        private readonly NaturalOrderGridComparer _comparer = new NaturalOrderGridComparer();
        private bool _bUseNaturalOrderSort = true;

        #endregion

        #region Constructors

        public NaturalOrderGrid() {
        }
        #endregion
        #region Public Properties


        /// <summary>
        /// Read at each layout initialization. Turning it off later does not remove comparers
        /// already assigned.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Determines if the grid will automatically sort or not (useful for developers when performance tuning.")]
        public bool UseNaturalOrderSort {
            get { return _bUseNaturalOrderSort; }
            set { _bUseNaturalOrderSort = value; }
        }


        #endregion
        #region Public Overrides

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e) {
            if (UseNaturalOrderSort) {
                using (var bandEnumerator = e.Layout.Bands.GetEnumerator()) {
                    while (bandEnumerator.MoveNext()) {
                        using (var columnEnumerator = bandEnumerator.Current.Columns.GetEnumerator       ()) {
                            while (columnEnumerator.MoveNext()) {
                                UltraGridColumn column =columnEnumerator.Current;
                                // Only columns typed string get natural ordering; others keep
                                // their own comparer. The identity check skips columns already
                                // using this instance.
                                if (column.DataType == typeof(string) && column.SortComparer != _comparer) {
                                    column.SortComparer = _comparer;
                                }
                            }
                        }
                    }
                }
            }
            base.OnInitializeLayout(e);
        }

        #endregion
    }
}
