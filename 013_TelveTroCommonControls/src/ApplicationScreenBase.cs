/*
 * Gives screens a dirty-state marker on their caption and checks for disposal before its public
 * members run. When the screen is shown, it also applies theming, translates text and applies user
 * preferences. SetDirty stores the flag and, through OnIsDirtyChanged, reassigns Text, so the Text
 * setter appends or strips the marker; ScreenTitle returns the caption with the marker removed.
 * OnShowScreen themes the controls, translates the whole control tree, then lets direct children
 * handle preferences before calling the base. One static help provider serves every instance, and
 * the static theme-change subscription made in the constructor is released in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using Infragistics.Win;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Implements ITranslator and IUserPreferencesHandler itself, so a parent that walks its
    /// children treats an embedded instance like any other translatable or preference-aware
    /// control.
    /// </summary>
    public class ApplicationScreenBase : ScreenBase, ITranslator, IUserPreferencesHandler
    {
        private bool _disposed;
        private bool _isDirty;  // This is used to properly maintain the IsDirty flag.

        private IContainer components;

        // This is the single HelpProvider for all descendent ScreenBase objects
        private static ZenlelixHelp helpProvider;

        /// <summary>
        /// Used as the default by ResetBackColor and compared by ShouldSerializeBackColor, so the
        /// designer writes BackColor only when it differs from the system control color.
        /// </summary>
        private readonly Color _defaultBackColor = SystemColors.Control;

        public ApplicationScreenBase()
        {
            InitializeComponent();

            // Goes through the guarded BackColor setter, which passes here because _disposed is
            // still false.
            ResetBackColor();

            // ThemeChanged is a static event, so the handler is removed in Dispose(true);
            // otherwise the static event would keep this screen reachable and keep re-theming it.
            Infragistics.Win.XPThemes.ThemeChanged += XPThemes_ThemeChanged;
        }

        private void InitializeComponent()
        {
            this.Name = "PracticeScreenBase";
        }

        public new Color BackColor
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(Name, "This object has been disposed");
                }
                return base.BackColor;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(Name, "This object has been disposed");
                }
                base.BackColor = value;
            }
        }

        public bool ShouldSerializeBackColor()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(Name, "This object has been disposed");
            }

            return BackColor != _defaultBackColor;
        }

        public override void ResetBackColor()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(Name, "This object has been disposed");
            }

            BackColor = _defaultBackColor;
        }

        public override string Text
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(Name, "This object has been disposed");
                }
                return base.Text;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(Name, "This object has been disposed");
                }

                // Rewrites the incoming caption to match the current IsDirty state, so callers can
                // assign a plain title and the marker is added or removed here.
                value = UpdateDirtyIndicator(value, IsDirty);

                // Skips the base assignment when nothing changed, which is the common case when
                // OnIsDirtyChanged reassigns Text to itself.
                if (Text != value) base.Text = value;
            }
        }

        /// <summary>
        /// Called when Screen is displayed.
        /// <remarks>
        /// This method should not be called from within constructers as it uses virtual methods.  If called 
        /// inside a constructor, you have no guarantee the class has been properly initialized.
        /// </remarks>
        /// </summary>
        protected override void OnShowScreen()
        {
            ApplyThemeToControls();

            // Passing this screen walks its children depth first and then calls the screen's own
            // PerformTranslation last, because the screen is itself an ITranslator.
            PerformTranslationOnThisAndChildControls(this);
            HandleUserPreferences();

            base.OnShowScreen();
        }

        protected override void Dispose(bool disposing)
        {
            // Locking on the instance stops two concurrent Dispose calls from both passing the
            // _disposed check.
            lock (this)
            {
                if (_disposed)
                {
                    return;
                }
                // The finally block makes base.Dispose run and the screen be marked disposed even
                // if disposing components or unsubscribing throws.
                try
                {
                    if (disposing)
                    {
                        // Dispose managed resources.
                        if (components != null)
                        {
                            components.Dispose();
                        }
                        Infragistics.Win.XPThemes.ThemeChanged -= XPThemes_ThemeChanged;
                    }
                }
                finally
                {
                    // Call Dispose on your base class.
                    base.Dispose(disposing);
                    // Set only after base.Dispose, so members reached during base disposal still
                    // pass the guards.
                    _disposed = true;
                }
            }
        }

        public override string ScreenTitle
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(Name, "This object has been disposed");
                }
                // Strips one trailing dirty marker, so the title reads the same whether or not
                // there are unsaved changes.
                return StringTools.RemoveEnd(Text, ControlStrings.SetupView_DirtyIndicator, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// The field is static, so this replaces the provider for every screen, including ones
        /// already created.
        /// </summary>
        public static void RegisterHelpProvider(ZenlelixHelp provider)
        {
            helpProvider = provider;
        }

        protected override ZenlelixHelp HelpProvider => helpProvider;

        [Category("Property Changed")]
        public event EventHandler IsDirtyChanged;

        [Category("Data")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Gets a value indicating if there are any changes that need to be saved.")]
        public bool IsDirty
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(Name, "This object has been disposed");
                }
                return _isDirty;
            }
        }

        /// <summary>
        /// Override this method to implement what is required to update the display of data when parent messages
        /// that the actual data may have changed.
        /// </summary>
        public virtual void RefreshData()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(Name, "This object has been disposed");
            }
        }

        /// <summary>
        /// Override this method to perform any translation of text for this control
        /// </summary>
        public virtual void PerformTranslation()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(Name, "This object has been disposed");
            }
        }

        /// <summary>
        /// Performs translations on this control and all child controls.
        /// </summary>
        /// <param name="parentControl"></param>
        public static void PerformTranslationOnThisAndChildControls(Control parentControl)
        {
            if (parentControl == null)
            {
                return;
            }

            // Children are translated before their parent, so a parent's PerformTranslation runs
            // after its children's text is already translated.
            foreach (Control control in parentControl.Controls)
            {
                PerformTranslationOnThisAndChildControls(control);
            }

            (parentControl as ITranslator)?.PerformTranslation();
        }

        /// <summary>
        /// Override this method to perform any need user preference characteristics of this user control
        /// </summary>
        public virtual void HandleUserPreferences()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(Name, "This object has been disposed");
            }

            // Only direct children are visited here; deeper controls are reached only if a child
            // forwards the call itself.
            foreach (Control control in Controls)
            {
                (control as IUserPreferencesHandler)?.HandleUserPreferences();
            }
        }

        public virtual void SpellCheck()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(Name, "This object has been disposed");
            }

            // Descends through nested containers to the innermost focused control; the result is
            // null when nothing is active, and IsEditable rejects null.
            Control activeControl = GetMostActiveControl(ActiveControl);
            if (IsEditable(activeControl))
            {
                string CheckedText = SpellCheckDialog.CheckSpelling(activeControl.Text);
                if (activeControl.Text != CheckedText)
                {
                    activeControl.Text = CheckedText;
                }
            }
        }

        protected virtual void OnIsDirtyChanged(EventArgs e)
        {
            // This self-assignment re-runs the Text setter, which appends or removes the dirty
            // marker according to the new IsDirty value.
            Text = Text;
            EventHandler copy = IsDirtyChanged;
            copy?.Invoke(this, e);
        }

        /// <summary>
        /// Call this method when the isDirty field should be set to true. This method will call
        /// the OnIsDirty method so that the IsDirty property in the parent object will also 
        /// get set to true.
        /// </summary>
        protected void SetDirty(bool value)
        {
            // Does nothing when the value is unchanged, so repeated SetDirty(true) calls raise
            // IsDirtyChanged only once.
            if (value != IsDirty)
            {
                // The field is updated before notifying, because OnIsDirtyChanged reads IsDirty
                // through the Text setter.
                _isDirty = value;
                OnIsDirtyChanged(EventArgs.Empty);
            }
        }

        protected void ApplyThemeToControls()
        {
            ThemeManagement.ApplyThemeToControls(this);
        }

        /// <summary>
        /// Example: with shouldBeMarkedDirty true, "Setup" becomes "Setup" plus the marker, and
        /// passing that result again leaves it unchanged; with false, the marker is stripped back
        /// to "Setup".
        /// </summary>
        public static string UpdateDirtyIndicator([NotNull] string text, bool shouldBeMarkedDirty)
        {
            string dirtyIndicator = ControlStrings.SetupView_DirtyIndicator;

            bool isMarkedDirty = text.EndsWith(dirtyIndicator, false, Formatter.CurrentCulture);

            if (isMarkedDirty && !shouldBeMarkedDirty)
            {
                text = StringTools.RemoveEnd(text, dirtyIndicator, StringComparison.Ordinal);
            }
            else if (!isMarkedDirty & shouldBeMarkedDirty)
            {
                text = text + dirtyIndicator;
            }

            return text;
        }

        private void XPThemes_ThemeChanged(object sender, EventArgs e)
        {
            ApplyThemeToControls();
        }

        /// <summary>
        /// Reads Enabled and ReadOnly by reflection, so any control type works; a missing property
        /// counts as not disabled and not read-only.
        /// </summary>
        private static bool IsEditable(Control control)
        {
            if (control == null)
            {
                return false;
            }

            if (control is EmbeddableTextBoxWithUIPermissions)
            {
                // The embedded text box is judged by its host's Enabled and ReadOnly state, while
                // its own Text is still what gets spell-checked.
                control = control.Parent;
            }

            Type t = control.GetType();
            var enabled = (bool?) t.GetProperty("Enabled")?.GetValue(control, null);
            if (enabled != null && (bool) enabled == false)
            {
                return false;
            }

            var readOnly = (bool?) t.GetProperty("ReadOnly")?.GetValue(control, null);
            return readOnly == null || readOnly == false;
        }

        /// <summary>
        /// Example: a form whose ActiveControl is a user control, whose own ActiveControl is a text
        /// box, yields the text box, since UserControl is a ContainerControl.
        /// </summary>
        private Control GetMostActiveControl(Control control)
        {
            var container = control as ContainerControl;
            if (container != null)
            {
                return GetMostActiveControl(container.ActiveControl);
            }
            return control;
        }
    }
}
