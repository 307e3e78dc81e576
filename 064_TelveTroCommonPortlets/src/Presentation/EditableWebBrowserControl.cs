/*
 * Hosts an HTML editor inside a WebBrowser. A template page, styled from
 * EditableWebBrowserStyleSource, is written into the browser, and a div with a fixed id is made
 * contentEditable. Formatting methods run MSHTML editing commands, usually first on the whole
 * document and then on the current text selection range, while getters read state back through
 * queryCommandValue. Each completed load attaches an onselectionchange handler, which gathers
 * font, style, alignment and list state into HtmlElementAttributes and raises SelectionChanged. A
 * COM event sink cancels every navigation except about:blank, so the browser stays on the template
 * page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Properties;
using JetBrains.Annotations;
using mshtml;

namespace TelveTro.Common.Portlets.Presentation
{
	/// <summary>
	/// An editable WebBrowser control.
	/// </summary>
	[DefaultProperty("InnerText")]
	internal class EditableWebBrowserControl : WebBrowser
	{
		/// <summary>
		/// Connection to the ActiveX control's event source, made in CreateSink and kept so
		/// DetachSink can disconnect it; null once disconnected.
		/// </summary>
		private AxHost.ConnectionPointCookie _cookie;

		/// <summary>
		/// Occurs after an html element is selected.
		/// </summary>
		[Category("Action")]
		[Description("Occurs after an html element is selected.")]
		public new event EventHandler<HtmlElementAttributesEventArgs> SelectionChanged;

		/// <summary>
		/// COM sink for the browser's DWebBrowserEvents2 interface, marshalled through
		/// StandardOleMarshalObject; its only effect is on navigation.
		/// </summary>
		private class EditableWebBrowserExtendedEvents :
			StandardOleMarshalObject, IDWebBrowserEvents2
		{
			private readonly EditableWebBrowserControl _editableWebBrowserControl;

			public EditableWebBrowserExtendedEvents(EditableWebBrowserControl editableWebBrowserControl)
			{
				_editableWebBrowserControl = editableWebBrowserControl;
			}

			public void BeforeNavigate2(object pDisp, ref object URL, ref object flags, ref object targetFrameName,
				ref object postData, ref object headers, ref bool cancel)
			{
				// Assigning DocumentText loads through about:blank, so the template still loads,
				// while any other target, such as a link clicked inside the editor, is cancelled
				// and the content stays in place.
				if (URL.ToString() != "about:blank")
				{
					cancel = true;
				}
			}

			/// <summary>
			/// Left empty, so cancel keeps whatever value the browser passed in.
			/// </summary>
			public void NewWindow3(ref object pDisp, ref bool cancel, uint flags, string URLContext, string URL)
			{
			}
		}

		private EditableWebBrowserExtendedEvents _events;
		/// <summary>
		/// Cached background colour, used whenever the div's style is rebuilt; updated only when
		/// BackColor reaches a loaded Document.
		/// </summary>
		private Color _backColor = Color.White;
		/// <summary>
		/// Returned by the ForeColor getter when the selection gives no integer colour value.
		/// </summary>
		private Color _foreColor = Color.Black;
		private bool _readOnly;
		/// <summary>
		/// Id of the div in the template page that holds the editable content; GetEditableDiv looks
		/// it up on each call.
		/// </summary>
		private const string _contentEditableDivId = "contentEditableDiv";
		private const string _contentEditableAttribute = "contentEditable";

		public EditableWebBrowserControl()
		{
			ResizeRedraw = true;
			// Handlers are attached before the first load so that the initial DocumentCompleted
			// already styles the div and hooks selection changes.
			DocumentCompleted += EditableWebBrowserControl_DocumentCompleted;
			Resize += EditableWebBrowserControl_Resize;
			BrowserCodeNavigate();
		}

		[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
		protected override void CreateSink()
		{
			// MUST call the base class so that the 
			//      underlying ActiveX control can hook up its	events.
			base.CreateSink();
			// Create an instance of our extended events class:
			_events = new EditableWebBrowserExtendedEvents(this);
			// Hook up the events so that the ActiveX control can call our IDWebBrowserEvents2 implementation:
			_cookie = new AxHost.ConnectionPointCookie(ActiveXInstance,
				_events, typeof(IDWebBrowserEvents2));
		}

		[PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
		protected override void DetachSink()
		{
			// Disconnect our events:
			if (_cookie != null)
			{
				// Disconnected before the base detaches so the ActiveX control stops calling the
				// sink; clearing the field keeps a second DetachSink from disconnecting twice.
				_cookie.Disconnect();
				_cookie = null;
			}

			base.DetachSink();
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// Returning true makes Enter an input key, so it reaches the editor instead of being
			// processed as a dialog key. The bitwise test matches any key data containing all
			// Return bits, so modified forms such as Shift+Enter pass too.
			if ((keyData & Keys.Return) == Keys.Return)
			{
				return true;
			}

			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Specifies the URL that the Editable Web Browser control has navigated to.
		/// </summary>
		[Category("Behavior")]
		[Description("Specifies the URL that the Editable Web Browser control has navigated to.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new Uri Url
		{
			// Shadows the base Url with a getter only, so this property cannot be used to navigate
			// the editor away from the template.
			get { return base.Url; }
		}

		/// <summary>
		/// Indicates whether the control is read only.
		/// </summary>
		[Category("Behavior")]
		[Description("Indicates whether the control is read only.")]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				// Only a real change touches the DOM; assigning the current value again does
				// nothing.
				if (_readOnly != value)
				{
					_readOnly = value;
					var contentEditableDiv = GetEditableDiv();
					if (contentEditableDiv != null)
					{
						// contentEditable is the inverse of ReadOnly, written as "True" or
						// "False". If the div is not loaded yet, the flag is still stored and is
						// applied later by the InnerHtml getter and setter.
						contentEditableDiv.SetAttribute(_contentEditableAttribute, (!value).ToString());
					}
				}
			}
		}

		/// <summary>
		/// The inner html of the contents.
		/// </summary>
		[Category("Textual")]
		[Description("The inner html of the contents.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string InnerHtml
		{
			get
			{
				var contentEditableDiv = GetEditableDiv();
				// Returns empty when nothing is loaded or the body has no text, so markup without
				// any text, such as a lone image, also reads back as empty.
				if (contentEditableDiv == null || Document == null || Document.Body == null || string.IsNullOrEmpty(Document.Body.InnerText))
				{
					return string.Empty;
				}

				// Save contents of contentEditableDiv because changing its contenteditable attribute
				//      destroys contents
				contentEditableDiv.SetAttribute(_contentEditableAttribute, "false");
				// The body HTML is captured while the div carries the non-editable attribute and
				// style, so the returned markup holds those rather than the editing ones.
				contentEditableDiv.Style = EditableWebBrowserStyleSource.Instance.ContentNoneditableDivStyle(_backColor);
				var html = Document.Body.InnerHtml;
				// Restores the editing state: contentEditable follows _readOnly again and the
				// style is rebuilt from the current Size and _backColor.
				contentEditableDiv.SetAttribute(_contentEditableAttribute, (!_readOnly).ToString());
				contentEditableDiv.Style = EditableWebBrowserStyleSource.Instance.ContentEditableDivStyle(Size, _backColor);
				return html;
			}
			set
			{
				// Empty input or the blank-page URL reloads the template instead of writing a
				// body; BeginInvoke defers that reload to the message loop, so it runs after the
				// current call returns.
				if (string.IsNullOrEmpty(value) || value == "about:blank")
				{
					// reinitialize contents
					BeginInvoke(new MethodInvoker(BrowserCodeNavigate));
					return;
				}

				try
				{
					if (Document != null && Document.Body != null)
					{
						// Replaces all body markup. The div is looked up again afterwards, so
						// contentEditable is applied only if the new markup contains an element
						// with that id.
						Document.Body.InnerHtml = value;
					}

					var contentEditableDiv = GetEditableDiv();
					if (contentEditableDiv != null)
					{
						contentEditableDiv.SetAttribute(_contentEditableAttribute, (!_readOnly).ToString());
					}

				}
				catch (NullReferenceException)
				{
				}
			}
		}

		public Color ForeColor
		{
			get
			{
				// Reads the selection's colour, which MSHTML gives as an integer that FromWin32
				// decodes; with no text selection or a non-integer result, the last colour set is
				// returned.
				var result = QueryRange(GetTextRange(), "ForeColor");
				return result is int ? ColorTranslator.FromWin32((int)result) : _foreColor;
			}
			set
			{
				// Color.Empty is ignored and leaves _foreColor unchanged.
				if (value == Color.Empty)
				{
					return;
				}

				_foreColor = value;
				var colorHtml = ColorTranslator.ToHtml(value);
				// Applied to the document first, then again to the selected text range when that
				// range holds text or markup.
				ExecuteCommandDocument("ForeColor", colorHtml);
				var range = GetTextRange();
				if (range != null && (range.text != null || range.htmlText != null))
				{
					ExecuteCommandRange(range, "ForeColor", colorHtml);
				}
			}
		}

		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				// Without a Document nothing is stored, so _backColor keeps its old value and
				// later loads still use it.
				if (Document == null || value == Color.Empty)
				{
					return;
				}

				((DispHTMLDocument)Document.DomDocument).bgColor = ColorTranslator.ToHtml(value);
				var contentEditableDiv = GetEditableDiv();
				if (contentEditableDiv != null)
				{
					contentEditableDiv.Style = EditableWebBrowserStyleSource.Instance.ContentEditableDivStyle(Size, value);
				}
				// Stored last, after the page colour and the div style have been updated.
				_backColor = value;
			}
		}

		public bool IsTextSelected
		{
			get
			{
				string text = null;
				var range = GetTextRange();
				if (range != null)
				{
					text = range.text;
				}

				// True only when GetTextRange finds a text-type selection with non-null text; a
				// bare caret or a selected image gives false.
				return text != null;
			}
		}

		public string SelectedHyperlink
		{
			get
			{
				var range = GetTextRange();
				var text = range == null ? null : range.text;
				string hyperlink = null;
				if (text != null)
				{
					// Walks up from the range's parent element to the nearest enclosing anchor,
					// ending with null at the root when there is none.
					var element = range.parentElement();

					while (element != null)
					{
						if (string.Equals(element.tagName, "a", StringComparison.OrdinalIgnoreCase))
						{
							break;
						}

						element = element.parentElement;
					}

					// For example, text inside an a element wrapping a b element climbs from b to
					// a and returns its href; a missing href leaves the result null.
					if (element != null && string.Equals(element.tagName, "a", StringComparison.OrdinalIgnoreCase))
					{
						var value = element.getAttribute("href", 0);
						if (value != null)
						{
							hyperlink = value.ToString();
						}
					}
				}

				return hyperlink;
			}
		}

		/// <summary>
		/// Like most formatting here, the command runs twice, once on the document and once on the
		/// current text range; with no text selection, only the document call has any effect.
		/// </summary>
		public void ChangeFontName(string fontName)
		{
			ExecuteCommandDocument("FontName", fontName);
			ExecuteCommandRange(GetTextRange(), "FontName", fontName);
		}

		public void ChangeFontSize(HtmlFontSize htmlFontSize)
		{
			// None sends no command; any other value is passed as its integer.
			if (htmlFontSize != HtmlFontSize.None)
			{
				var size = (int)htmlFontSize;
				ExecuteCommandDocument("FontSize", size);
				ExecuteCommandRange(GetTextRange(), "FontSize", size);
			}
		}

		public void ChangeBold()
		{
			var range = GetTextRange();
			// Without a usable text range, the toggle goes to the document; otherwise it goes to
			// the range alone, so the toggle runs only once.
			if (range == null || range.text == null || range.htmlText == null)
			{
				ExecuteCommandDocument("Bold", null);
			}
			else
			{
				ExecuteCommandRange(range, "Bold", null);
			}
		}

		public void ChangeItalic()
		{
			var range = GetTextRange();
			if (range == null || range.text == null || range.htmlText == null)
			{
				ExecuteCommandDocument("Italic", null);
			}
			else
			{
				ExecuteCommandRange(range, "Italic", null);
			}
		}

		public void ChangeUnderline()
		{
			var range = GetTextRange();
			if (range == null || range.text == null || range.htmlText == null)
			{
				ExecuteCommandDocument("Underline", null);
			}
			else
			{
				ExecuteCommandRange(range, "Underline", null);
			}
		}

		public void Align(HtmlElementAlignment alignment)
		{
			// Other enum values, such as None, execute nothing.
			switch (alignment)
			{
				case HtmlElementAlignment.Left:
					ExecuteCommandDocument("JustifyLeft", null);
					ExecuteCommandRange(GetTextRange(), "JustifyLeft", null);
					break;
				case HtmlElementAlignment.Centered:
					ExecuteCommandDocument("JustifyCenter", null);
					ExecuteCommandRange(GetTextRange(), "JustifyCenter", null);
					break;
				case HtmlElementAlignment.Right:
					ExecuteCommandDocument("JustifyRight", null);
					ExecuteCommandRange(GetTextRange(), "JustifyRight", null);
					break;
			}
		}

		public void ChangeListFormat(HtmlListFormatType listFormatType)
		{
			// Range only: with no text selection, no list is created; other enum values do
			// nothing.
			switch (listFormatType)
			{
				case HtmlListFormatType.Numbered:
					ExecuteCommandRange(GetTextRange(), "InsertOrderedList", null);
					break;
				case HtmlListFormatType.Bulleted:
					ExecuteCommandRange(GetTextRange(), "InsertUnorderedList", null);
					break;
			}
		}

		public void InsertImage(string source)
		{
			ExecuteCommandRange(GetTextRange(), "InsertImage", source);
			if (Document != null)
			{
				// Every image in the document gets a Click handler, so images inserted by earlier
				// calls get one again.
				foreach (HtmlElement image in Document.Images)
				{
					image.Click += image_Click;
				}
			}
		}

		public void InsertHyperlink(string hyperlink)
		{
			var range = GetTextRange();
			// Nothing happens without a text selection.
			if (range != null && range.text != null)
			{
				// Same upward search for an enclosing anchor as in SelectedHyperlink.
				var element = range.parentElement();

				while (element != null)
				{
					if (string.Equals(element.tagName, "a", StringComparison.OrdinalIgnoreCase))
					{
						break;
					}

					element = element.parentElement;
				}

				// An existing link has its href replaced; otherwise CreateLink turns the selection
				// into a new link.
				if (element != null && string.Equals(element.tagName, "a", StringComparison.OrdinalIgnoreCase))
				{
					element.setAttribute("href", hyperlink, 0);
				}
				else
				{
					ExecuteCommandRange(range, "CreateLink", hyperlink);
				}
			}
		}

		public void InsertHorizontalRule()
		{
			ExecuteCommandRange(GetTextRange(), "InsertHorizontalRule", null);
		}

		public new void Focus()
		{
			// Focuses the parent control first and then the div; does nothing until the template
			// has loaded.
			if (Document != null)
			{
				var contentEditableDiv = GetEditableDiv();
				if (contentEditableDiv != null)
				{
					Parent.Focus();
					contentEditableDiv.Focus();
				}
			}
		}

		/// <summary>
		/// Undo and clipboard actions run only at document level and are skipped when Document is
		/// null or the command is unsupported.
		/// </summary>
		public void Undo()
		{
			ExecuteCommandDocument("Undo", null);
		}

		public void Cut()
		{
			ExecuteCommandDocument("Cut", null);
		}

		public void Copy()
		{
			ExecuteCommandDocument("Copy", null);
		}

		public void Paste()
		{
			ExecuteCommandDocument("Paste", null);
		}

		public void SelectAll()
		{
			ExecuteCommandDocument("SelectAll", null);
		}

		private void BrowserCodeNavigate()
		{
			// Writes the template resource, with the style sheet substituted, into DocumentText.
			// The resulting load raises DocumentCompleted, which wires selection events and styles
			// the div.
			DocumentText = StringFormatter.Format(Resources.EditableWebBrowserHtml, new[] { EditableWebBrowserStyleSource.Instance.StyleSheet });
		}

		private void EditableWebBrowserControl_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			if (Document != null)
			{
				// Runs on every completed load, including reloads from the InnerHtml setter, so
				// each new document gets the handler.
				Document.AttachEventHandler("onselectionchange", EditableWebBrowserControl_OnSelectionChange);
				var contentEditableDiv = GetEditableDiv();
				if (contentEditableDiv != null)
				{
					try
					{
						contentEditableDiv.Style = EditableWebBrowserStyleSource.Instance.ContentEditableDivStyle(Size, _backColor);
					}
					catch (NullReferenceException)
					{
						// If building the style throws NullReferenceException, it is rebuilt with
						// a fixed 531 by 175 size.
						contentEditableDiv.Style = EditableWebBrowserStyleSource.Instance.ContentEditableDivStyle(new Size(531, 175), _backColor);
					}
				}
			}
		}

		[CanBeNull]
		private HtmlElement GetEditableDiv()
		{
			if (Document == null)
			{
				return null;
			}

			// Null before the template has loaded, or when the body markup no longer contains an
			// element with the div's id.
			return Document.GetElementById(_contentEditableDivId);
		}

		private void EditableWebBrowserControl_Resize(object sender, EventArgs e)
		{
			if (Document != null)
			{
				var contentEditableDiv = GetEditableDiv();
				if (contentEditableDiv != null)
				{
					// Keeps the div's style matched to the control's new Size.
					contentEditableDiv.Style = EditableWebBrowserStyleSource.Instance.ContentEditableDivStyle(Size, _backColor);
				}
			}
		}
		private void EditableWebBrowserControl_OnSelectionChange(object sender, EventArgs e)
		{
			// A text selection is reported from its range; otherwise the state comes from the
			// document.
			var range = GetTextRange();
			if (range != null)
			{
				NotifySelectionChanged(range);
				return;
			}

			NotifySelectionChanged();
		}

		/// <summary>
		/// Document-level state, used when there is no text range. Any query returning an
		/// unexpected type keeps its default, so an unsupported or disabled command yields empty,
		/// None or false.
		/// </summary>
		private void NotifySelectionChanged()
		{
			var fontFamily = string.Empty;
			var fontSize = HtmlFontSize.None;
			var bold = false;
			var underline = false;
			var italic = false;
			var alignment = HtmlElementAlignment.None;
			var listFormat = HtmlListFormatType.None;
			var result = QueryDocument("FontName");
			if (result is string)
			{
				fontFamily = result.ToString();
			}

			result = QueryDocument("FontSize");
			if (result is int)
			{
				// The integer font size is cast straight to HtmlFontSize, the reverse of the cast
				// in ChangeFontSize.
				fontSize = (HtmlFontSize)result;
			}

			result = QueryDocument("Bold");
			if (result is bool)
			{
				bold = (bool)result;
			}

			result = QueryDocument("Underline");
			if (result is bool)
			{
				underline = (bool)result;
			}

			result = QueryDocument("Italic");
			if (result is bool)
			{
				italic = (bool)result;
			}

			var leftResult = QueryDocument("JustifyLeft");
			var centeredResult = QueryDocument("JustifyCenter");
			var rightResult = QueryDocument("JustifyRight");
			// Alignment is checked in the order left, centred, right; the first that reports true
			// wins, and None stays if none does.
			if (leftResult is bool && (bool)leftResult)
			{
				alignment = HtmlElementAlignment.Left;
			}
			else if (centeredResult is bool && (bool)centeredResult)
			{
				alignment = HtmlElementAlignment.Centered;
			}
			else if (rightResult is bool && (bool)rightResult)
			{
				alignment = HtmlElementAlignment.Right;
			}

			var orderedListResult = QueryDocument("InsertOrderedList");
			var unorderedListResult = QueryDocument("InsertUnorderedList");
			// Ordered list takes precedence over bulleted when both report true.
			if (orderedListResult is bool && (bool)orderedListResult)
			{
				listFormat = HtmlListFormatType.Numbered;
			}
			else if (unorderedListResult is bool && (bool)unorderedListResult)
			{
				listFormat = HtmlListFormatType.Bulleted;
			}

			NotifySelectionChanged(new HtmlElementAttributes(fontFamily, fontSize, bold, italic, underline, alignment, listFormat));
		}

		/// <summary>
		/// Same collection as the document version, but every query runs on the given range.
		/// </summary>
		private void NotifySelectionChanged(IHTMLTxtRange range)
		{
			var fontFamily = string.Empty;
			var fontSize = HtmlFontSize.None;
			var bold = false;
			var underline = false;
			var italic = false;
			var alignment = HtmlElementAlignment.None;
			var listFormat = HtmlListFormatType.None;
			var result = QueryRange(range, "FontName");
			if (result is string)
			{
				fontFamily = result.ToString();
			}

			result = QueryRange(range, "FontSize");
			if (result is int)
			{
				fontSize = (HtmlFontSize)result;
			}

			result = QueryRange(range, "Bold");
			if (result is bool)
			{
				bold = (bool)result;
			}

			result = QueryRange(range, "Italic");
			if (result is bool)
			{
				italic = (bool)result;
			}

			result = QueryRange(range, "Underline");
			if (result is bool)
			{
				underline = (bool)result;
			}

			var leftResult = QueryRange(range, "JustifyLeft");
			var centeredResult = QueryRange(range, "JustifyCenter");
			var rightResult = QueryRange(range, "JustifyRight");
			if (leftResult is bool && (bool)leftResult)
			{
				alignment = HtmlElementAlignment.Left;
			}
			else if (centeredResult is bool && (bool)centeredResult)
			{
				alignment = HtmlElementAlignment.Centered;
			}
			else if (rightResult is bool && (bool)rightResult)
			{
				alignment = HtmlElementAlignment.Right;
			}

			var orderedListResult = QueryRange(range, "InsertOrderedList");
			var unorderedListResult = QueryRange(range, "InsertUnorderedList");
			if (orderedListResult is bool && (bool)orderedListResult)
			{
				listFormat = HtmlListFormatType.Numbered;
			}
			else if (unorderedListResult is bool && (bool)unorderedListResult)
			{
				listFormat = HtmlListFormatType.Bulleted;
			}

			NotifySelectionChanged(new HtmlElementAttributes(fontFamily, fontSize, bold, italic, underline, alignment, listFormat));
		}

		private void NotifySelectionChanged(HtmlElementAttributes font)
		{
			// With no subscribers, nothing is raised.
			SelectionChanged?.Invoke(this, new HtmlElementAttributesEventArgs(font));
		}

		private void image_Click(object sender, HtmlElementEventArgs e)
		{
			var img = sender as HtmlElement;
			if (img != null)
			{
				// Focuses the parent control first and then the clicked image, in the same order
				// as Focus.
				Parent.Focus();
				img.Focus();
			}
		}

		private IHTMLTxtRange GetTextRange()
		{
			IHTMLTxtRange range = null;
			try
			{
				if (Document != null)
				{
					var selection = ((DispHTMLDocument)Document.DomDocument).selection;
					// Only text selections produce a range; control selections, such as a clicked
					// image, and empty selections leave it null.
					if (string.Equals(selection.type, "text", StringComparison.OrdinalIgnoreCase))
					{
						range = (IHTMLTxtRange)selection.createRange();
					}
				}
			}
			catch (Exception)
			{
				// Any COM or cast failure is treated as no selection.
				range = null;
			}

			return range;
		}

		private static void ExecuteCommandRange(IHTMLTxtRange range, string command, object data)
		{
			// Silently skipped when the range is null or the command is unsupported or disabled
			// for it.
			if (range != null && range.queryCommandSupported(command) && range.queryCommandEnabled(command))
			{
				range.execCommand(command, false, data);
			}
		}

		private void ExecuteCommandDocument(string command, object data)
		{
			if (Document != null)
			{
				var doc = Document.DomDocument as HTMLDocument;
				// Document commands are checked for support only, not for whether they are
				// enabled.
				if (doc != null && doc.queryCommandSupported(command))
				{
					doc.execCommand(command, false, data);
				}
			}
		}

		private static object QueryRange(IHTMLTxtRange range, string command)
		{
			if (range == null)
			{
				return null;
			}

			object result = null;
			try
			{
				// Null for unsupported or disabled commands and for any exception, so callers test
				// the result's type before using it.
				if (range.queryCommandSupported(command) && range.queryCommandEnabled(command))
				{
					result = range.queryCommandValue(command);
				}
			}
			catch (Exception)
			{
				result = null;
			}

			return result;
		}

		private object QueryDocument(string command)
		{
			object result = null;
			if (Document != null)
			{
				// Document-level counterpart of QueryRange; returns null when no Document is
				// loaded.
				HTMLDocument doc = (HTMLDocument)Document.DomDocument;
				try
				{
					if (doc.queryCommandSupported(command) && doc.queryCommandEnabled(command))
					{
						result = doc.queryCommandValue(command);
					}
				}
				catch (Exception)
				{
					result = null;
				}
			}

			return result;
		}
	}
}
