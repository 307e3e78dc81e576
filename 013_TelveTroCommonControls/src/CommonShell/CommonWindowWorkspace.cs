/*
 * A window workspace that shows each smart part in its own form and then styles that form. OnShow
 * makes sure the form exists before applying settings, because OnApplySmartPartInfo reaches the
 * form through the Windows lookup. Settings come in three layers: the back colour of the first
 * open form, then any keyed values in a CommonWindowSmartPartInfo, then a transparent background
 * on activated user controls so the form colour shows through. An owner passed at construction
 * keeps the forms out of the taskbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Common.Controls.CommonShell
{
    public class CommonWindowWorkspace : WindowWorkspace
    {
        private readonly IWin32Window _owner;

        /// <summary>
        /// With no owner, _owner stays null, so every form created here is shown in the taskbar.
        /// </summary>
        public CommonWindowWorkspace()
        {
        }

        public CommonWindowWorkspace(IWin32Window owner)
            : base(owner)
        {
            this._owner = owner;
        }

        protected override void OnShow(Control smartPart, WindowSmartPartInfo smartPartInfo)
        {
            // Done first so the form exists, and is sized on first creation, before the smart-part
            // info below indexes Windows[smartPart].
            this.GetOrCreateForm(smartPart);
            this.OnApplySmartPartInfo(smartPart, smartPartInfo);
            base.OnShow(smartPart, smartPartInfo);
        }

        protected override void OnClose(Control smartPart)
        {
            // The form is hidden before the base close runs.
            this.Windows[smartPart].Hide();
            base.OnClose(smartPart);
        }

        protected override void OnApplySmartPartInfo(Control smartPart, WindowSmartPartInfo smartPartInfo)
        {
            base.OnApplySmartPartInfo(smartPart, smartPartInfo);

            // By default, the content will fill all the window's client area.
            smartPart.Dock = DockStyle.Fill;

            // The default back colour comes from the first entry in OpenForms; a BackColor key in
            // the smart-part info below replaces it because it is applied later.
            if (Application.OpenForms.Count > 0 && Application.OpenForms[0] != null)
            {
                this.Windows[smartPart].BackColor = Application.OpenForms[0].BackColor;
            }

            if (smartPartInfo is CommonWindowSmartPartInfo)
            {
                // Each value is cast to the type its setting needs, so a key holding a value of
                // the wrong type throws InvalidCastException.
                var info = (CommonWindowSmartPartInfo)smartPartInfo;
                var form = this.Windows[smartPart];

                if (info.Keys.ContainsKey(CommonWindowWorkspaceSetting.AcceptButton))
                {
                    form.AcceptButton = (IButtonControl)info.Keys[CommonWindowWorkspaceSetting.AcceptButton];
                }

                if (info.Keys.ContainsKey(CommonWindowWorkspaceSetting.CancelButton))
                {
                    form.CancelButton = (IButtonControl)info.Keys[CommonWindowWorkspaceSetting.CancelButton];
                }

                if (info.Keys.ContainsKey(CommonWindowWorkspaceSetting.FormBorderStyle))
                {
                    form.FormBorderStyle = (FormBorderStyle)info.Keys[CommonWindowWorkspaceSetting.FormBorderStyle];
                }

                if (info.Keys.ContainsKey(CommonWindowWorkspaceSetting.BackColor))
                {
                    form.BackColor = (Color)info.Keys[CommonWindowWorkspaceSetting.BackColor];
                }

                if (info.Keys.ContainsKey(CommonWindowWorkspaceSetting.FormStartPosition))
                {
                    form.StartPosition = (FormStartPosition)info.Keys[CommonWindowWorkspaceSetting.FormStartPosition];
                }
            }
        }

        /// <summary>
        /// Hides the base method so this workspace can adjust every form it looks up. The "create"
        /// flag is read before the base call, which adds the control to Windows.
        /// </summary>
        protected Form GetOrCreateForm(Control control)
        {
            var create = !this.Windows.ContainsKey(control);

            Form form = base.GetOrCreateForm(control);

            // A form with an owner window stays out of the taskbar, and one without an owner
            // appears in it.
            form.ShowInTaskbar = _owner == null;

            // ClientSize is taken from the control only when the form is new, so a size the user
            // has changed is kept when the form is shown again.
            if (create)
            {
                form.ClientSize = control.Size;
            }

            return form;
        }

        public object CurrentSmartPart
        {
            get
            {
                return this.ActiveSmartPart;
            }

            // Null is ignored. A part that isn't yet in SmartParts is shown; one that is already
            // there is just activated.
            set
            {
                if (value != null)
                {
                    if (!this.SmartParts.Contains(value as Control))
                    {
                        this.Show(value);
                    }
                    else
                    {
                        this.Activate(value);
                    }
                }
            }
        }

        protected override void OnActivate(Control smartPart)
        {
            base.OnActivate(smartPart);

            var userControl = smartPart as UserControl;

            if (userControl != null)
            {
                // Transparent lets the form's back colour, set in OnApplySmartPartInfo, show
                // through the control.
                userControl.BackColor = Color.Transparent;
            }
        }
    }
}
