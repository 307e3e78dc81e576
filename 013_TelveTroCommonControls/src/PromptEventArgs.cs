using System;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Carries the data for a message box so that a handler can set Handled and Result, or call
    /// Show to display it.
    /// </summary>
    public class PromptEventArgs : EventArgs
    {
        /// <summary>
        /// The buttons are fixed at construction and have no setter.
        /// </summary>
        readonly MessageBoxButtons _buttons;
        /// <summary>
        /// Left at their zero values, these default to Button1, no icon, and a Result of None.
        /// </summary>
        MessageBoxDefaultButton _defaultButton;
        bool _handled;
        MessageBoxIcon _icon;
        IWin32Window _owner;
        DialogResult _result;
        /// <summary>
        /// Every constructor chains to the four-argument one, which replaces these initial values.
        /// </summary>
        string _caption = BrandManager.GetProductName( Formatter.CurrentUICulture );
        string _text = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptEventArgs"/> class.
        /// </summary>
        public PromptEventArgs() : this( String.Empty )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptEventArgs"/> class with an owner and the text of the message.
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own the modal dialog box.</param>
        /// <param name="text">The text to display in the message box.</param>
        public PromptEventArgs(IWin32Window owner, string text)
            : this( owner, text, BrandManager.GetProductName( Formatter.CurrentUICulture ) )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptEventArgs"/> class with the text of the message displayed.
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        public PromptEventArgs( string text )
            : this( (IWin32Window)null, text, BrandManager.GetProductName( Formatter.CurrentUICulture ) )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptEventArgs"/> class with the text of the message and text of the title bar.
        /// </summary>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        public PromptEventArgs( string text, string caption )
            : this( (IWin32Window)null, text, caption )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptEventArgs"/> class with an owner, the text of the message and the text of the title bar.
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own the modal dialog box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        public PromptEventArgs( IWin32Window owner, string text, string caption )
            : this( owner, text, caption, MessageBoxButtons.OK )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptEventArgs"/> class with specified parameters.
        /// </summary>
        /// <param name="owner">An implementation of <see cref="IWin32Window"/> that will own the modal dialog box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the <see cref="MessageBoxButtons"/> values that specifies which buttons to display in the message box.</param>
        public PromptEventArgs(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            _owner = owner;
            _text = text;
            _caption = caption;
            _buttons = buttons;
        }

        /// <summary>
        /// Gets the button(s) to display on the dialog.
        /// </summary>
        public MessageBoxButtons Buttons
        {
            get { return _buttons; }
        }

        /// <summary>
        /// Gets or sets the caption of the dialog.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                // Null is rejected, but an empty string is accepted.
                if( value == null )
                    throw new ArgumentNullException( "value" );
                else
                    _caption = value;
            }
        }

        /// <summary>
        /// Gets or sets the default button for the dialog.
        /// </summary>
        public MessageBoxDefaultButton DefaultButton
        {
            get { return _defaultButton; }
            set { _defaultButton = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the event has been handled.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

        public MessageBoxIcon Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public IWin32Window Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Result stays None until Show runs or a handler assigns it.
        /// </summary>
        public DialogResult Result
        {
            get { return _result; }
            set { _result = value; }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if( value == null )
                    throw new ArgumentNullException( "value" );
                else
                    _text = value;
            }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public void Show()
        {
			var owner = Owner;
			string text = Text;
			string caption = Caption;
			MessageBoxButtons buttons = Buttons;
			MessageBoxIcon icon = Icon;
			MessageBoxDefaultButton defaultButton = DefaultButton;
			// Show blocks until the user closes the box, and it overwrites any Result a handler
			// set earlier.
			_result = MessageBox.Show( owner, text, caption, buttons, icon, defaultButton );
        }
    }
}
