using System;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Allows configuration of a column depending on its state.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ColumnKey}")]
    public class ColumnConfiguration
    {
        /// <summary>
        /// Creates an instance of the <see cref="ColumnConfiguration"/> class.
        /// </summary>
        /// <param name="columnKey">An identifier for the column.</param>
        /// <param name="performTranslationBlock">Block used to perform translation.  Typically used with <see cref="TranslationViaDelegateDataFilter{TTypeToTranslate}"/>, <see cref="EnumToTypeDescriptionDataFilter{TEnumType}"/> or <see cref="ImageDataFilter"/>.</param>
        /// <param name="initializeLayoutBlock">Block defining a custom initialization.</param>
        public ColumnConfiguration([NotNull] string columnKey, [CanBeNull] Action<UltraGridColumn> performTranslationBlock = null, [CanBeNull] Action<UltraGridColumn> initializeLayoutBlock = null)
        {
            // ColumnKey is matched against a column Key but is not checked here, so a key that
            // matches no column is kept as it stands.
            ColumnKey = columnKey;
            // Both blocks may be null, so callers must check before invoking them. Layout and
            // translation are kept as two separate blocks so each can run at its own stage.
            InitializeLayout = initializeLayoutBlock;
            PerformTranslation = performTranslationBlock;
        }

        /// <summary>
        /// Gets the identifier for the column.  Typically, this will match a <see cref="UltraGridColumn.Key"/> value.
        /// </summary>
        public string ColumnKey { get; private set; }

        /// <summary>
        /// Gets an action to perform during grid initialization.  Can be NULL.
        /// </summary>
        public Action<UltraGridColumn> InitializeLayout { get; private set; }

        /// <summary>
        /// Gets an action to perform a translation.  Typically used with <see cref="TranslationViaDelegateDataFilter{TTypeToTranslate}"/>, <see cref="EnumToTypeDescriptionDataFilter{TEnumType}"/> or <see cref="ImageDataFilter"/>.
        /// </summary>
        public Action<UltraGridColumn> PerformTranslation { get; private set; }
    }
}
