/*
 * Exposes the detail section's page and column settings to the designer's property grid. Column
 * count, direction and spacing are linked: changing the count re-checks the other two. Both limits
 * derive from the report's print width and a minimum column width. The property grid is refreshed
 * whenever a value the user did not type is changed.
 */
using System;
using System.ComponentModel;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerSectionDetail : DesignerSection
    {
        /// <summary>
        /// Smallest width a column may have; it sets both the largest column count and the largest
        /// spacing.
        /// </summary>
        private const float MinimumColumnWidth = 0.0625f;
        private readonly Detail _arDetail;

        internal DesignerSectionDetail(Detail arDetail, ReportSection csDetail, LayoutDesigner layoutDesigner)
            : base(arDetail, csDetail, layoutDesigner)
        {
            _arDetail = arDetail;
        }

        [DefaultValue(false)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_KeepTogether_Section")]
        [DesignDisplayName("DisplayName_KeepTogether")]
        public bool KeepTogether
        {
            get { return _arDetail.KeepTogether; }
            set { _arDetail.KeepTogether = value; }
        }

        [DefaultValue(NewPage.None)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_NewPage_Section")]
        [DesignDisplayName("DisplayName_NewPage")]
        public NewPage NewPage
        {
            get { return _arDetail.NewPage; }
            set { _arDetail.NewPage = value; }
        }

        [DefaultValue(1)]
        [DesignCategory("Category_Columns")]
        [DesignDescription("Description_Columns_ColumnCount_SectionDetail")]
        [DesignDisplayName("DisplayName_ColumnCount")]
        public int ColumnCount
        {
            get { return _arDetail.ColumnCount; }
            set
            {
                // Values below 1 are ignored without any message, so the count stays as it was.
                if (value >= 1)
                {
                    // Convert.ToInt32 rounds the quotient to the nearest integer: a print width of
                    // 6.5 gives 6.5 / 0.0625 = 104 columns at most, so entering 200 stores 104.
                    int maxColumns = Convert.ToInt32(_designer.CustomLayout.Report.PrintWidth/MinimumColumnWidth);
                    _arDetail.ColumnCount = (value > maxColumns) ? maxColumns : value;
                    // Direction and spacing are checked after the count is stored, because both
                    // rules depend on the new count.
                    ValidateColumnDirection();
                    ValidateColumnSpacing();
                    _designer.RefreshPropertyGrid();
                }
            }
        }

        [DefaultValue(ColumnDirection.DownAcross)]
        [DesignCategory("Category_Columns")]
        [DesignDescription("Description_Columns_ColumnDirection_SectionDetail")]
        [DesignDisplayName("DisplayName_ColumnDirection")]
        public ColumnDirection ColumnDirection
        {
            get { return _arDetail.ColumnDirection; }
            set
            {
                // Stored first, then undone by ValidateColumnDirection if only one column exists.
                _arDetail.ColumnDirection = value;
                ValidateColumnDirection();
            }
        }

        [DefaultValue(0f)]
        [TypeConverter(typeof(DesignerFloatMetricConverter))]
        [DesignCategory("Category_Columns")]
        [DesignDescription("Description_Columns_ColumnSpacing_SectionDetail")]
        [DesignDisplayName("DisplayName_ColumnSpacing")]
        public float ColumnSpacing
        {
            get { return CustomReportLayout.FloatRound4(_arDetail.ColumnSpacing); }
            set
            {
                // Any float is stored first; ValidateColumnSpacing then resets or limits it
                // against the current count.
                _arDetail.ColumnSpacing = value;
                ValidateColumnSpacing();
            }
        }

        private void ValidateColumnDirection()
        {
            // With one column the direction has no effect, so any other value is forced back to
            // DownAcross and the grid is redrawn to show it.
            if (_arDetail.ColumnDirection != ColumnDirection.DownAcross && _arDetail.ColumnCount == 1)
            {
                _arDetail.ColumnDirection = ColumnDirection.DownAcross;
                _designer.RefreshPropertyGrid();
            }
        }

        private void ValidateColumnSpacing()
        {
            // Zero spacing is always valid and skips every check.
            if (!_arDetail.ColumnSpacing.Equals(0f))
            {
                if (_arDetail.ColumnCount == 1)
                {
                    _arDetail.ColumnSpacing = 0f;
                    _designer.RefreshPropertyGrid();
                }
                else
                {
                    // Leaves room for every column at minimum width and shares the rest among the
                    // gaps: print width 6.5 with 3 columns gives (6.5 - 0.1875) / 2 = 3.15625. The
                    // else branch runs only with two or more columns, so the divisor is at least
                    // 1.
                    float maxColumnSpacing = (_designer.CustomLayout.Report.PrintWidth -
                                              _arDetail.ColumnCount*MinimumColumnWidth)/(_arDetail.ColumnCount - 1);
                    // The limited value is written back without refreshing the grid, unlike the
                    // single-column reset above.
                    _arDetail.ColumnSpacing = DesignerLayout.FloatRound4(_arDetail.ColumnSpacing, 0f, maxColumnSpacing);
                }
            }
        }
    }
}
