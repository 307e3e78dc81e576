/*
 * Defines what every multi-selection control exposes to its host: a read-only switch, a
 * description text and a Clear operation.
 */
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Interface for all multi selection controls.
    /// </summary>
    public interface IMultiSelectionControl
    {
        bool ReadOnly { get; set; }
        /// <summary>
        /// Only a getter is declared, so hosts can read the description but cannot set it through
        /// this interface.
        /// </summary>
        string Description { get; }
        void Clear();
    }
}
