/*
 * Sets up the shared result-limit indicator from the firm's result limit and increment size,
 * skipping that setup while running inside Visual Studio.
 */
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Controls
{
    public class ResultLimitIndicatorPanel : CommonResultLimitIndicatorPanel
    {
        public ResultLimitIndicatorPanel()
        {
            if (!ZenlelixEnvironment.InVisualStudio)
                Initialize(FirmSettings.Instance.ResultLimit,
                    FirmSettings.Instance.ResultLimitIncrementSize);
        }
    }
}
