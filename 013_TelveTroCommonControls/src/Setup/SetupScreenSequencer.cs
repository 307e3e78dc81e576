/*
 * Adds three names to an edit sequencer and uses them to build the text of confirmation and
 * failure prompts. Each name setter rejects null. Setting a name to a new value raises that name's
 * own event and then a property-changed notice. Setting it to the same value raises nothing.
 * OnPrompt reads the current names when the base sequencer asks for a prompt and falls back to
 * generic wording when a needed name is empty.
 */
using System;
using System.ComponentModel;
using TelveTro.Common;

namespace TelveTro.Common.Controls.Setup
{
	public class SetupScreenSequencer : EditSequencer
	{
		#region Private Members

		private string _itemName = "";
		private string _itemTypeName = "";
		private string _screenName = "";

		#endregion

		#region Constructor(s) and Destructor

		public SetupScreenSequencer(IContainer container) : base(container)
		{
		}

		#endregion

		#region Public Properties

		[Category("Data")]
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The friendly name of the current item.")]
		public string ItemName
		{
			get
			{
				return _itemName;
			}
			set
			{
				// Null is refused so the name stays a string that OnPrompt can test for emptiness;
				// an empty string is still allowed and selects the generic prompts.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (value != _itemName)
				{
					_itemName = value;
					OnItemNameChanged(EventArgs.Empty);
				}
			}
		}

		[Category("Data")]
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The friendly name of the type of this setup item.")]
		public string ItemTypeName
		{
			get
			{
				return _itemTypeName;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (value != _itemTypeName)
				{
					_itemTypeName = value;
					OnItemTypeNameChanged(EventArgs.Empty);
				}
			}
		}

		[Category("Data")]
		[Bindable(true)]
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The friendly name of this setup screen.")]
		public string ScreenName
		{
			get
			{
				return _screenName;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (value != _screenName)
				{
					_screenName = value;
					OnScreenNameChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Event Handlers

		[Category("Property Changed")]
		public event EventHandler ItemNameChanged;

		[Category("Property Changed")]
		public event EventHandler ItemTypeNameChanged;

		[Category("Property Changed")]
		public event EventHandler ScreenNameChanged;

		#endregion

		#region Protected Methods

		protected virtual void OnItemNameChanged(EventArgs e)
		{
			// fire the event
			if (ItemNameChanged != null)
			{
				ItemNameChanged(this, e);
			}
			// The specific event fires before the general property-changed notice, so handlers of
			// ItemNameChanged run first.
			OnPropertyChanged(new PropertyChangedEventArgs("ItemName"));
		}

		protected virtual void OnItemTypeNameChanged(EventArgs e)
		{
			// fire the event
			if (ItemTypeNameChanged != null)
			{
				ItemTypeNameChanged(this, e);
			}
			OnPropertyChanged(new PropertyChangedEventArgs("ItemTypeName"));
		}

		protected virtual void OnScreenNameChanged(EventArgs e)
		{
			// fire the event
			if (ScreenNameChanged != null)
			{
				ScreenNameChanged(this, e);
			}
			OnPropertyChanged(new PropertyChangedEventArgs("ScreenName"));
		}

		protected override void OnPrompt(EditSequencerPromptEventArgs e)
		{
			// The base sequencer runs first, and its handlers may set Handled, in which case the
			// text below is left as they set it.
			base.OnPrompt(e);
			string typeName = ItemTypeName;
			string stringName = ItemName;
			if (!e.Handled)
			{
				switch (e.Reason)
				{
					case EditSequencerPromptReason.DeleteConfirmation:
						// A delete prompt names both the type and the item, so it falls back to
						// the generic wording if either one is empty.
						if (string.IsNullOrEmpty(typeName) || string.IsNullOrEmpty(stringName))
						{
							e.Text = ControlStrings.SetupView_DeleteConfirmationGenericPrompt;
						}
						else
						{
							e.Text = StringFormatter.Format(ControlStrings.SetupView_DeleteConfirmationPrompt, new[] { typeName, stringName });
						}
						break;
					case EditSequencerPromptReason.SaveConfirmation:
						// A save prompt needs only the type name, so an empty ItemName still gives
						// the specific wording here.
						if (string.IsNullOrEmpty(typeName))
						{
							e.Text = ControlStrings.SetupView_SaveConfirmationGenericPrompt;
						}
						else
						{
							e.Text = StringFormatter.Format(ControlStrings.SetupView_SaveConfirmationPrompt, new[] { typeName });
						}
						break;
					case EditSequencerPromptReason.SaveFailed:
						// A failed save always gets the same text, whatever the names are.
						e.Text = ControlStrings.SetupView_UnableToSavePrompt;
						break;
					case EditSequencerPromptReason.DeleteFailed:
						if (string.IsNullOrEmpty(typeName) || string.IsNullOrEmpty(stringName))
						{
							e.Text = ControlStrings.SetupView_DeleteFailedGenericPrompt;
						}
						else
						{
							e.Text = StringFormatter.Format(ControlStrings.SetupView_DeleteFailedPrompt, new[] { typeName, stringName });
						}
						// Any other reason leaves e.Text as the base call left it.
						break;
				}
			}
		}

		#endregion
	}
}
