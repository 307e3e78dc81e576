// Missing from the tree: written from this program's calls.
using TelveTro.Common.Controls.SmartControls.Panel;

namespace TelveTro.Common.Controls.SmartControls {
    /// <summary>A smart user control as its containers see it: its panel and how it enables its children.</summary>
    public interface ISmartUserControlBase {
        SmartPanel SmartPanel { get; }
        bool ShowSmartGridsDisabledNonEditMode { get; set; }
        /// <summary>True when the control set its children's state itself.</summary>
        bool HandleControlState(bool enable);
    }
}
