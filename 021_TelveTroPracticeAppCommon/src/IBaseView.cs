namespace TelveTro.Practice.AppCommon
{
    using TelveTro.Common.Controls.SmartControls.UserControl;

    /// <summary>
    /// What presenters need of every view derived from BaseView: the control itself (handed to
    /// PresenterBase), its caption, and how its smart grids look outside edit mode.
    /// </summary>
    public interface IBaseView
    {
        SmartUserControl SmartPart { get; }

        string Text { get; set; }

        bool ShowSmartGridsDisabledNonEditMode { set; }
    }
}
