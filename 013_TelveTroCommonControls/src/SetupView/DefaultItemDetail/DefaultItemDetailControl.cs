using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.SetupView.ItemDetailControl;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace TelveTro.Common.Controls.SetupView.DefaultItemDetail
{
	/// <summary>
	/// User Control for displaying read only information about the item detail
	/// </summary>
	[SmartPart]
	public partial class DefaultItemDetailControl : ItemControlBase<TelveTro.Common.Controls.SmartControls.Panel.SmartPanel>, IDefaultItemDetailView
	{
		#region Constructors

		/// <inheritdoc />
		/// <summary>
		/// Initializes a new instance of the <see cref="T:TelveTro.Common.Controls.SetupView.DefaultItemDetail.DefaultItemDetailControl" /> class.
		/// </summary>
		public DefaultItemDetailControl()
		{
			// Labels and text boxes are added later by CreateControl, one pair per descriptor,
			// into two top-down flow panels. Each label stays level with its box only because
			// pairs are added in the same order and each label copies its box's height and margin.
			InitializeComponent();
		}
		#endregion // Constructors

		#region Public Properties

		/// <summary>
		/// Get/Set the Dataset of records
		/// </summary>
		[State]
		public System.Data.DataSet UberDataSet
		{
			// CreateControl reads Tables[0] of this data set. It must be set, and have at least
			// one table, before any control is created, or CreateControl throws.
			get { return this._uber; }
			// When noColumnsDefined is true, the bound text boxes write to the table on every
			// keystroke. Otherwise they use the binding's default update mode. Columns missing
			// from Tables[0] get an unbound box with placeholder text.
			set { this._uber = value; }
		}

		#endregion // Public Properties

		#region Public Methods

		/// <summary>
		/// Constructs the child control based on the descriptor passed in and adds it to the 
		/// controls collection of the control
		/// </summary>
		/// <param name="descriptor">descriptor instance</param>
		/// <param name="noColumnsDefined">Flag to indicate that no columns are defined in the descriptor, and in that case we allow all to be edited</param>
		public void CreateControl(Grid.GridColumnDescriptor descriptor, bool noColumnsDefined)
		{
			//create new label
			var label = new Label
							{
								//set label properties
								TextAlign = System.Drawing.ContentAlignment.MiddleRight,
								//adjust for border
								Width = this._labelFlowLayout.Width - 4
							};

			//add the control to the flow layout panel
			this._labelFlowLayout.Controls.Add(label);

			//use the label from the descriptor
			label.Text = descriptor.Label;

			//create new text box
			var textBox = new TextBox
							  {
								  AutoSize = false
							  };

			//check that the uber dataset contains a column matching the column name of the descriptor
			if (!this._uber.Tables[0].Columns.Contains(descriptor.DataColumnDescriptor.ColumnName))
			{
				//Set a default value to indicate that the column is not present in the primary table in the UberDataSet
				textBox.Text = "Not in primary Table";
			}
			else
			{
				//check that columns weren't defined
				if (noColumnsDefined)
				{
					//set data binding on text box, updating the source as soon as the text changes
                    textBox.DataBindings.Add("Text", this._uber.Tables[0], descriptor.DataColumnDescriptor.ColumnName, true, DataSourceUpdateMode.OnPropertyChanged);
				}
				else
				{
					//set data binding on text box
					textBox.DataBindings.Add("Text", this._uber.Tables[0], descriptor.DataColumnDescriptor.ColumnName);	
				}
				
			}

			//add the control to the flow layout panel
			this._controlFlowLayout.Controls.Add(textBox);

			//set the control's height to the label's height
			label.Height = textBox.Height;

			//set the control's margin to the labels margin
			label.Margin = textBox.Margin;
		}
		#endregion // Public Methods

		#region Public Events

		/// <summary>
		/// The ViewLoad Event
		/// </summary>
		public event EventHandler ViewLoad;

		#endregion // Public Events

		#region Protected Methods

		/// <summary>
		/// Called during a Dispose call.
		/// </summary>
		/// <param name="disposing">
		/// True, if script is explicitly disposing object; false otherwise
		/// </param>
		protected override void Dispose(bool disposing)
		{
			//check for valid disposal
			if (disposing && (this.components != null))
			{
				//dispose of the components
				this.components.Dispose();
			}
			//traverse hierarchy
			base.Dispose(disposing);
		}
		#endregion // Protected Methods

		#region Event Handlers

		/// <summary>
		/// Handles the Load event of the control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
		private void DefaultItemDetailControl_Load(object sender, EventArgs e)
		{
			//get instance view load event
			var onVewLoad = this.ViewLoad;
			//check for valid handlers
			if (onVewLoad != null)
			{
				//alert subscribers of the event
				onVewLoad(this, EventArgs.Empty);
			}
		}
		#endregion // Event Handlers
	}
}
