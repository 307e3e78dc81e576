using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Main {
    [NoZenlelixHelp]
    [RememberSizeAndLocation]
    internal partial class GridWithCopyButtonForm : JalsaLiaForm {
        /// <summary>
        /// An empty message leaves the message panel collapsed, and hideGrid is then ignored. The
        /// splitter only grows to fit the text and must leave its own width and Panel2MinSize for
        /// the grid. For example, with a height of 346 and a minimum of 25, a preferred height of
        /// 150 moves it from 96 to 150. A height of 40 or 330 leaves it at 96, and the text box
        /// scrolls.
        /// </summary>
        public GridWithCopyButtonForm(string message, bool hideGrid = false)
            : this() {
            if (!string.IsNullOrEmpty(message)) {
                _splitContainer.Panel1Collapsed = false;
                _messageLabel.Text = message;
                if (hideGrid) {
                    _splitContainer.Panel2Collapsed = true;
                }
                else {
                    int preferredHeight = _messageLabel.PreferredSize.Height;
                    if (preferredHeight > _splitContainer.SplitterDistance && preferredHeight < _splitContainer.Height - _splitContainer.Panel2MinSize - _splitContainer.SplitterWidth) {
                        _splitContainer.SplitterDistance = preferredHeight;
                    }
                }
            }
        }

        public GridWithCopyButtonForm() {
            InitializeComponent();
            _splitContainer.Panel1Collapsed = true; // It initializes to collapsed, then the above code expands it.
        }

        public UltraGrid Grid {
            get {
                return _grid;
            }
        }

        /// <summary>
        /// The copy bar shows once a handler is added and hides when the last one is removed.
        /// Adding null changes nothing.
        /// </summary>
        public event System.EventHandler CopyClicked {
            add {
                if (value != null) {
                    _copyClicked += value;
                    _flowLayoutPanelCopyToClipboard.Visible = true;
                }
            }

            remove {
                _copyClicked -= value;
                if (_copyClicked == null) {
                    _flowLayoutPanelCopyToClipboard.Visible = false;
                }
            }
        }

        protected virtual void OnCopyClick() {
            // Copied so that removing a handler between the check and the call cannot leave it
            // null.
            var handler = _copyClicked;
            if (handler != null) {
                handler(this, System.EventArgs.Empty);
            }
        }

        private void _copyButton_Click(object sender, System.EventArgs e) {
            OnCopyClick();
        }

        [CanBeNull]
        public string HelpFileName { get; set; }

        protected override void OnHelpRequested(HelpEventArgs hevent) {
            // Don't call base, or it tries to use an invalid file for mainPath.
            hevent.Handled = true;
            ZenlelixHelp.Default.RequestHelp();
        }

        public override void PerformTranslation() {
            _copyButton.Text = MainStrings.GridWithCopyButtonForm_CopyToClipboardButtonText;
            base.PerformTranslation();
        }
    }
}
