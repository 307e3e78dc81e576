namespace TelveTro.Common.Model.Controls
{
    /// <summary>
    /// A smart control a control that has some logic to be perfromed on it.
    /// For example validation, etc. etc. etc.
    /// </summary>
    public interface ISmartControl
    {
        /// <summary>
        /// Flags that control whether the smart control logic handles, edits or dirties this
        /// control.
        /// </summary>
        bool IgnoreControl { get; set; }
        bool IsEditable { get; set; }
        bool IsChangeable { get; set; }
        bool SupportInterface { get; set; }
        bool SetDirtyFlagOnValueChange { get; set; }

        // This is needed so that smart controlls can tell what the status of the userControl is at all times
        // This is mainly for PageUp and PageDown search filtering
        bool IsShown { get; set; }

        // This is needed so that smart controlls can tell what the status of the userControl is in terms of whether 
        // UserControl.Show / Hide was called.  This is important when recusrion is occuring inside of Show() / Hide()
        bool IsShownFramework { get; set; }
    }
}
