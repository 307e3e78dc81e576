/*
 * Watches a toolbar tool's edit-mode events so that a rich text box can leave design-time mode
 * while the tool is edited and return to it afterwards. A tool calls Update to get a helper that
 * listens for the tool entering edit mode. On entry, the supplied delegate is called with false;
 * if it returns true, the helper listens for three leave events. The first of those to fire calls
 * the delegate with true and removes all three listeners. Clear removes every handler and releases
 * the references.
 */
namespace TelveTro.Practice.Controls
{
    using System;
    using Infragistics.Win.UltraWinToolbars;
    using JetBrains.Annotations;

    internal class RichTextUtility
    {
        private ToolBase _toolbase;
        private object _richTextBoxInEditMode;
        private Func<object, bool, bool> _setRichTextDesignTimeIsActive;

        /// <summary>
        /// Returns the helper, which the caller must store. On first use it builds one and
        /// subscribes to the enter event. On later calls only the text box is replaced, and the
        /// toolbase and delegate from the first call are kept.
        /// </summary>
        internal static RichTextUtility Update([CanBeNull]
                                               RichTextUtility utility,
                                               [NotNull]
                                               ToolBase toolbase,
                                               [CanBeNull]
                                               object richTextBoxInEditMode,
                                               [NotNull]
                                               Func<object, bool, bool> setRichTextDesignTimeIsActive)
        {
            if (toolbase == null)
            {
                throw new ArgumentNullException(nameof(toolbase));
            }

            if (setRichTextDesignTimeIsActive == null)
            {
                throw new ArgumentNullException(nameof(setRichTextDesignTimeIsActive));
            }

            if (utility != null)
            {
                utility._richTextBoxInEditMode = richTextBoxInEditMode;
            }
            else
            {
                utility = new RichTextUtility
                          {
                              _toolbase = toolbase,
                              _richTextBoxInEditMode = richTextBoxInEditMode,
                              _setRichTextDesignTimeIsActive = setRichTextDesignTimeIsActive
                          };
                utility._toolbase.BeforeToolEnterEditMode += utility.ToolBase_BeforeToolEnterEditMode;
            }

            return utility;
        }

        internal static RichTextUtility Clear([CanBeNull]
                                              RichTextUtility utility)
        {
            // Unsubscribes all four handlers, including any leave handlers still attached because
            // the tool never left edit mode. It returns null so the caller can overwrite its field
            // with the result.
            if (utility != null)
            {
                utility._toolbase.BeforeToolEnterEditMode -= utility.ToolBase_BeforeToolEnterEditMode;
                utility._toolbase.BeforeToolExitEditMode -= utility.ToolBase_BeforeToolExitEditMode;
                utility._toolbase.AfterToolExitEditMode -= utility.ToolBase_AfterToolExitEditMode;
                utility._toolbase.AfterToolDeactivate -= utility.ToolBase_AfterToolDeactivate;
                utility._setRichTextDesignTimeIsActive = null;
                utility._richTextBoxInEditMode = null;
                utility._toolbase = null;
            }

            return null;
        }

        private void ToolBase_BeforeToolEnterEditMode(object sender,
                                                      BeforeToolEnterEditModeEventArgs e)
        {
            // The leave handlers are attached only when the delegate reports true, so a false
            // result means nothing is restored later.
            if (_setRichTextDesignTimeIsActive(_richTextBoxInEditMode, false))
            {
                _toolbase.BeforeToolExitEditMode += ToolBase_BeforeToolExitEditMode;
                _toolbase.AfterToolExitEditMode += ToolBase_AfterToolExitEditMode;
                _toolbase.AfterToolDeactivate += ToolBase_AfterToolDeactivate;
            }
        }

        /// <summary>
        /// Restores design-time mode and detaches all three leave handlers. Whichever leave event
        /// fires first does the restore, and the others do not repeat it.
        /// </summary>
        private void HandleBeforeLeave()
        {
            _setRichTextDesignTimeIsActive(_richTextBoxInEditMode, true);
            _toolbase.BeforeToolExitEditMode -= ToolBase_BeforeToolExitEditMode;
            _toolbase.AfterToolExitEditMode -= ToolBase_AfterToolExitEditMode;
            _toolbase.AfterToolDeactivate -= ToolBase_AfterToolDeactivate;
        }

        private void ToolBase_BeforeToolExitEditMode(object sender,
                                                     BeforeToolExitEditModeEventArgs e)
        {
            HandleBeforeLeave();
        }

        private void ToolBase_AfterToolExitEditMode(object sender,
                                                    AfterToolExitEditModeEventArgs e)
        {
            HandleBeforeLeave();
        }

        private void ToolBase_AfterToolDeactivate(object sender,
                                                  ToolEventArgs e)
        {
            HandleBeforeLeave();
        }
    }
}
