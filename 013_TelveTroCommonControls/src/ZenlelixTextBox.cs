/*
 * A text editor control that filters pasted text and keystrokes through an ITextFormatter and owns
 * a private ErrorProvider for its own error icon. A WM_PASTE message is intercepted and the
 * clipboard string goes through OnPaste, which keeps the longest valid leading part. If that
 * differs from the original, the clipboard is briefly swapped so the base pastes only the kept
 * part. In edit mode the formatter rewrites each key press and may move the caret. While the
 * control has a parent, changes to its data bindings reach the virtual OnDataBindingsChanged.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;

namespace TelveTro.Common.Controls
{
    [Designer(typeof(ZenlelixTextBox.Designer))]
    public class ZenlelixTextBox : SafeUltraTextEditor, IProvidesErrorProvider
    {
        public event PasteEventHandler PasteEvent;
        
        [Browsable(false)]
        public ErrorProvider ErrorProvider
        {
            get { return errorProvider; }
        }

        /// <summary>
        /// Both icon settings are stored on the control's own ErrorProvider, keyed by this control.
        /// </summary>
        [Category("Appearance"), Description("The location of the error icon relative to the control."), DefaultValue(ErrorIconAlignment.MiddleRight)]
        public ErrorIconAlignment ErrorIconAlignment
        {
            get { return ErrorProvider.GetIconAlignment(this); }
            set { ErrorProvider.SetIconAlignment(this, value); }
        }

        [Category("Appearance"), Description("The number of pixels to leave between the error icon and the control."), DefaultValue(0)]
        public int ErrorIconPadding
        {
            get { return ErrorProvider.GetIconPadding(this); }
            set { ErrorProvider.SetIconPadding(this, value); }
        }

        /// <summary>
        /// Raises Validating as if focus were leaving. The Cancel result is not read, so handlers
        /// cannot stop anything here.
        /// </summary>
        public void RunValidate()
        {
            OnValidating(new CancelEventArgs(false));
        }
        
        [Browsable(false)]
        public Common.ITextFormatter TextFormatter
        {
            get { return textFormatter; }
            set { textFormatter = value; }
        }

        ///
        /// Required for Windows.Forms Class Composition Designer support
        ///
        public ZenlelixTextBox(IContainer container)
        {
            // When ZenlelixEnvironment.InVisualStudio is true, the handler field stays null.
            if (!ZenlelixEnvironment.InVisualStudio)
                dataBindingChangedEventHandler = new CollectionChangeEventHandler(this.DataBindings_CollectionChanged);
            
            container.Add(this);
            
            InitializeComponent();
        }
   
        public ZenlelixTextBox()
        {
            if (!ZenlelixEnvironment.InVisualStudio)
                this.dataBindingChangedEventHandler = new CollectionChangeEventHandler(this.DataBindings_CollectionChanged);
            
            InitializeComponent();
            ((Common.TextFormatter)TextFormatter).LanguageProvider = new LanguageProvider(() => Formatter.CurrentUICulture);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return at once.
            if (_disposed) return;
            
            if( disposing )
            {
                PasteEvent = null;
                
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            _disposed = true;
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textFormatter = new TelveTro.Common.TextFormatter(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider();
        }
        #endregion

        protected virtual void OnPaste(PasteEventArgs e)
        {
            string textBeforeSelection = Text.Substring(0, SelectionStart);
            string textAfterSelection = Text.Substring(SelectionStart + SelectionLength);
            string fixedTextToPaste = "";
            
            foreach (char c in e.TextToPaste.ToCharArray())
            {
                fixedTextToPaste += c;
                string combinedText = textBeforeSelection + fixedTextToPaste + textAfterSelection;
                if (ValidateChar(c) && IsValid(combinedText, false))
                    continue;;
                if (fixedTextToPaste.Length > 1)
                {
                    // Get rid of the last character (the one which was invalid)
                    fixedTextToPaste = fixedTextToPaste.Substring(0,fixedTextToPaste.Length - 1);
                    break;
                }
                // If the very first character fails, nothing is pasted.
                fixedTextToPaste = "";
                break;
            }
            e.TextToPaste = fixedTextToPaste;
            // Handlers see the filtered text and may change e.TextToPaste further before WndProc
            // uses it.
            PasteEvent?.Invoke(this, e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (ReadOnly || !Enabled || !IsInEditMode)
            {
                base.OnKeyPress(e);
                return;
            }

            int selectionStart = SelectionStart;
            // The formatter gets the caret position by ref, and it is written back only when the
            // formatter moved it.
            Text = textFormatter.FormatOnKeyPress(Text, ref selectionStart, SelectionLength, e);
            if (selectionStart != SelectionStart)
                SelectionStart = selectionStart;
            base.OnKeyPress(e);
        }

        protected virtual void OnDataBindingsChanged(CollectionChangeAction action)
        {
        }

        protected virtual bool ValidateChar(char c)
        {
            return textFormatter.ValidateChar(c);
        }

        protected virtual bool IsValid(string value, bool leaving)
        {
            return textFormatter.IsValid(value, leaving);
        }

        [SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode=true)]
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode=true)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x302) // WM_PASTE
            {
                if (this.ReadOnly || !this.Enabled)
                {
                    base.WndProc(ref m);
                    return;
                }

                string text = (string)Clipboard.GetDataObject().GetData(typeof(string));
                // With no string on the clipboard, the message is dropped and nothing is pasted.
                if (text == null)
                    return;
                PasteEventArgs e = new PasteEventArgs(text);
                OnPaste(e);
                // Unchanged text falls through to the normal paste below.
                if (text != e.TextToPaste)
                {
                    // An empty result swallows the paste.
                    if (e.TextToPaste.Length == 0)
                        return;
                    // Swaps in the filtered text, lets the base paste it, then restores the
                    // original. Passing true keeps each clipboard copy after the application
                    // exits.
                    Clipboard.SetDataObject(e.TextToPaste, true);
                    base.WndProc(ref m);
                    Clipboard.SetDataObject(text, true);
                    return;
                }
            }
            base.WndProc (ref m);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            // The bindings-change handler is attached while the control is parented and detached
            // when it is removed, so a control taken off its form stops getting the notifications.
            if (Parent != null)
                DataBindings.CollectionChanged += dataBindingChangedEventHandler;
            else
                DataBindings.CollectionChanged -= dataBindingChangedEventHandler;
            base.OnParentChanged (e);
        }
        
        private void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            OnDataBindingsChanged(e.Action);
        }

        private readonly CollectionChangeEventHandler dataBindingChangedEventHandler;
        private ErrorProvider errorProvider;
        private Common.ITextFormatter textFormatter;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private bool _disposed;

        #region Designer
        internal class Designer : System.Windows.Forms.Design.ControlDesigner
        {
            public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
            {
                // Instances newly placed in the designer start with an empty Text.
                defaultValues.Add("Text", string.Empty);
                base.InitializeNewComponent(defaultValues);
            }
        }
        #endregion
    }
}
