/*
 * A dropdown editor button that runs a caller-supplied callback before each dropdown and, when
 * SizeChangeKey is set, remembers the dropdown's size. Setting the key creates a settings store
 * under a prefixed name. DropDown reads the saved width and height from it and hooks
 * AfterDropDownResize, whose handler writes the new size back; CloseUp unhooks it. Clone and
 * InitializeFrom copy the callback and AutoFocus.
 */
using System;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Common.Controls.Grid
{
	public class SearchDropDownEditorButton : DropDownEditorButton
	{
		private CommonStringKeyValueSettings _stringSettings;
		public SearchDropDownEditorButton() { }

		public SearchDropDownEditorButton(string key)
			: base(key) { }
        
		public Action<SearchDropDownEditorButton> PrepareForDropDownEvent { get; set; }

		public override void DropDown()
		{
			var prepareForDropDown = PrepareForDropDownEvent;
			if (prepareForDropDown != null)
			{
				// The callback runs before any saved size is applied.
				prepareForDropDown(this);
			}
            if(_stringSettings != null)
            {
            
			var savedWidthValue = _stringSettings.GetInt32(savedWidthKey);
			var savedHeightValue = _stringSettings.GetInt32(savedHeightKey);
			// A saved size is applied only when both values are present; otherwise the current
			// preferred size stays.
			if (savedWidthValue != null && savedHeightValue != null)
			{
				PreferredDropDownSize = new System.Drawing.Size((int)savedWidthValue, (int)savedHeightValue);
			}
			// Removing first keeps repeated dropdowns from stacking duplicate handlers.
			AfterDropDownResize -= SearchDropDownEditorButton_AfterDropDownResize;
			AfterDropDownResize += SearchDropDownEditorButton_AfterDropDownResize;
			}
			base.DropDown();
		}
        public override void CloseUp()
        {
            AfterDropDownResize -= SearchDropDownEditorButton_AfterDropDownResize;
            base.CloseUp();
        }
		private void SearchDropDownEditorButton_AfterDropDownResize(object sender, EventArgs e)
		{
			// Stores the size of the dropdown control's parent, which is what the user resized.
			_stringSettings.SetInt32(savedWidthKey, this.Control.Parent.Width);
			_stringSettings.SetInt32(savedHeightKey, this.Control.Parent.Height);
		}

		public string SizeChangeKey
		{
			get { return _stringSettings != null ? _stringSettings.Key : null; }
			// For example, the key "Customers" is stored as "DropDownSearchFilter.Customers"; null
			// turns size saving off.
			set { _stringSettings = value != null ? new CommonStringKeyValueSettings("DropDownSearchFilter." + value) : null; }
		}

		private const string savedWidthKey = "sizeWidth";
		private const string savedHeightKey = "sizeHeight";

		public override object Clone()
		{
			var button = new SearchDropDownEditorButton();
			button.InitializeFrom(this);
			return button;
		}

		protected override void InitializeFrom(EditorButtonBase button)
		{
			base.InitializeFrom(button);
			var searchDropDownButton = button as SearchDropDownEditorButton;
			if (searchDropDownButton == null)
			{
				return;
			}

			PrepareForDropDownEvent = searchDropDownButton.PrepareForDropDownEvent;
			AutoFocus = searchDropDownButton.AutoFocus;
		}
	}
}
