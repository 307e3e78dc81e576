/*
 * Shows one labelled editor per custom field defined for an owner table and category, and stores
 * what the user enters as Custom_Value rows keyed by custom field and row key. SetDataBinding
 * binds a CurrencyManager to the DataSet's Custom_Field list and subscribes to change events on
 * the Custom_Value table. LayoutFields rebuilds the DisplayLine rows (label plus editor) whenever
 * the field definitions differ from the lines on screen. PullValues copies stored values into the
 * editors, and PushValues writes editor contents back by creating, reviving or deleting
 * Custom_Value rows. Editor validation pushes and then pulls, and list changes push and then
 * recheck the layout. A context menu opens a modal setup form that adds, edits or deletes field
 * definitions, after which RefreshCustomFields re-queries the data service and merges the results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Layout;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using static TelveTro.Common.DataSetTools;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Category and OwnerTableName must be set before binding, because the three-argument
	/// SetDataBinding and every later query filter by them.
	/// </summary>
	public class CustomValueGrid : UserControl, ITranslator
	{
		private IContainer components;
		/// <summary>
		/// Set to true by the Custom_Value table handlers. SetDataBinding resets it directly, so a
		/// rebind never raises IsDirtyChanged.
		/// </summary>
		private bool _isDirty;
		private bool _readOnly;
		/// <summary>
		/// Key of the owner row whose values are shown, matched against row_KEY in Custom_Value.
		/// </summary>
		private int _rowKey;
		/// <summary>
		/// The DataSet currently bound. It is kept so its Custom_Value handlers can be detached on
		/// rebind, and HasErrors reads it.
		/// </summary>
		private DataSet _dataSource;
		private readonly PracticeErrorProvider _errorProvider;
		/// <summary>
		/// Currency manager over the Custom_Field list, or null when unbound. LayoutFields moves
		/// its Position while it walks the list.
		/// </summary>
		private CurrencyManager _bindingManager;
		private UltraGridBagLayoutManager _gridBag;
		private Panel _panel1;
		private Label _spacer;
		private ContextMenu _contextMenu;
		private MenuItem _addMenuItem;
		private MenuItem _editMenuItem;
		private MenuItem _deleteMenuItem;
		/// <summary>
		/// Line under the cursor when the context menu opened. Edit and Delete read it, and
		/// LayoutFields nulls it so it never points at a discarded line.
		/// </summary>
		private DisplayLine _popupValue;
		/// <summary>
		/// Editor text captured on entering edit mode. Editor_Leave compares against it so
		/// unchanged text is not spell checked again.
		/// </summary>
		private string _textBeforeEnterEditMode;
		/// <summary>
		/// Owner table name with template tables mapped to their base table. Field definitions are
		/// looked up with it, so templates share the base table's fields.
		/// </summary>
		private string _ownerTableName;
		/// <summary>
		/// Owner table name exactly as given. New Custom_Value rows, value queries and HasErrors
		/// use its key, so template rows keep their own values.
		/// </summary>
		private string _actualOwnerTableName;

		/// <summary>
		/// One entry per displayed field, in binding-list order. NeedsLayout compares it index by
		/// index against freshly selected field rows.
		/// </summary>
		private readonly List<DisplayLine> _fieldRows = new List<DisplayLine>();
		/// <summary>
		/// The control's own BindingContext, so the position moves LayoutFields makes happen on its
		/// own currency managers rather than ones from the containing form.
		/// </summary>
		private BindingContext _bindingContext = new BindingContext();

		public CustomValueGrid()
		{
			InitializeComponent();
			// Created after InitializeComponent so its ContainerControl can be this control.
			_errorProvider = new PracticeErrorProvider { ContainerControl = this };

			// Sizes the panel to the grid bag's preferred height, as LayoutFields does after each
			// rebuild.
			_panel1.Height = _gridBag.PreferredSize.Height;
		}

		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here.
			if ( disposing && components != null )
			{
				components.Dispose();
			} // if ( disposing && components != null )

			base.Dispose( disposing );
		} // protected override void Dispose( bool disposing )

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Layout.GridBagConstraint _spacer_gbc = new Infragistics.Win.Layout.GridBagConstraint();
			this._gridBag = new Infragistics.Win.Misc.UltraGridBagLayoutManager(this.components);
			this._panel1 = new System.Windows.Forms.Panel();
			this._spacer = new System.Windows.Forms.Label();
			this._contextMenu = new System.Windows.Forms.ContextMenu();
			this._addMenuItem = new System.Windows.Forms.MenuItem();
			this._editMenuItem = new System.Windows.Forms.MenuItem();
			this._deleteMenuItem = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this._gridBag)).BeginInit();
			this._panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _gridBag
			// 
			this._gridBag.ContainerControl = this._panel1;
			this._gridBag.ExpandToFitHeight = true;
			this._gridBag.ExpandToFitWidth = true;
			// 
			// _panel1
			// 
			this._panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._panel1.Controls.Add(this._spacer);
			this._panel1.Location = new System.Drawing.Point(4, 4);
			this._panel1.Name = "_panel1";
			this._panel1.Size = new System.Drawing.Size(456, 368);
			this._panel1.Padding = new Padding(0, 0, 4, 0);
			this._panel1.TabIndex = 8;
			// 
			// _spacer
			// 
			this._spacer.AutoSize = true;
			_spacer_gbc.OriginX = 1;
			_spacer_gbc.OriginY = 1000;
			_spacer_gbc.WeightX = 10F;
			_spacer_gbc.WeightY = 1F;
			this._gridBag.SetGridBagConstraint(this._spacer, _spacer_gbc);
			this._spacer.Location = new System.Drawing.Point(228, 177);
			this._spacer.Name = "_spacer";
			this._spacer.Size = new System.Drawing.Size(0, 13);
			this._spacer.TabIndex = 4;
			// 
			// _contextMenu
			// 
			this._contextMenu.MenuItems.AddRange(new MenuItem[] {
            this._addMenuItem,
            this._editMenuItem,
            this._deleteMenuItem});
			this._contextMenu.Popup += new System.EventHandler(this.ContextMenu_Popup);
			// 
			// _addMenuItem
			// 
			this._addMenuItem.Index = 0;
			this._addMenuItem.Click += new System.EventHandler(this.AddMenuItem_Click);
			// 
			// _editMenuItem
			// 
			this._editMenuItem.Index = 1;
			this._editMenuItem.Click += new System.EventHandler(this.EditMenuItem_Click);
			// 
			// _deleteMenuItem
			// 
			this._deleteMenuItem.Index = 2;
			this._deleteMenuItem.Click += new System.EventHandler(this.DeleteMenuItem_Click);
			// 
			// CustomValueGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ContextMenu = this._contextMenu;
			this.Controls.Add(this._panel1);
			this.Name = "CustomValueGrid";
			this.Padding = new System.Windows.Forms.Padding(4);
			this.Size = new System.Drawing.Size(464, 376);
			((System.ComponentModel.ISupportInitialize)(this._gridBag)).EndInit();
			this._panel1.ResumeLayout(false);
			this._panel1.PerformLayout();
			this.ResumeLayout(false);

		} // private void InitializeComponent()
		#endregion

		/// <summary>
		/// Runs after each on-the-fly dialog closes. It re-reads from the data service this row's
		/// values and the owner table's field definitions, drops local rows the server no longer
		/// has, merges the rest, and then relayouts only if NeedsLayout reports a difference.
		/// </summary>
		private void RefreshCustomFields()
		{
			// when doing a setup item include additional fields from all views of the entity
			// one might have added during an on-the-fly
			var service = ServiceManager.CurrentDataService;

			// The DataSet is found through the bound list's table, not through _dataSource.
			DataSet dataSource = ( (DataView)_bindingManager.List ).Table.DataSet;

			if ( dataSource != null )
			{
				if ( dataSource.Tables.Contains( "Custom_Value" ) )
				{
					// Values are keyed by the actual owner table, so a template row queries under
					// its own table key.
					var tableKey = TableInfo.ForName( _actualOwnerTableName ).TableInformationKey;

					// The join brings in Category so values can be restricted to this category,
					// with a null Category treated as empty. DropAllBut keeps only the columns the
					// local table already has, so the merge matches its schema.
					var refreshedData = service.QueryTable(
						"Custom_Value",
						Entities.CustomValue
							.Join( Entities.CustomField.DropAllBut( Fields.Category, Fields.CustomFieldKey ), Fields.CustomFieldKey )
							.Restrict( Fields.TableInformationKey == tableKey & Fields.RowKey == RowKey & Fields.Category == ( Category ?? string.Empty ) )
							.DropAllBut( FieldReference.FromDataTable( dataSource.Tables[ "Custom_Value" ] ) )
					);

					// Local rows are removed only within this row key and table key; other owners'
					// values are untouched.
					SetupFacade.RemoveDeletedRows(
						dataSource.Tables[ "Custom_Value" ],
						refreshedData,
						CustomValueEntity.CustomValueKey,
						string.Format(
							new DataSetExpressionFormatter(),
							"{0:@}={1} AND {2:@}={3}",
							Fields.RowKey.Name, RowKey, Fields.TableInformationKey.Name, tableKey )
					);

					// Merged into the table itself, so the local Custom_Value schema governs the
					// result.
					dataSource.Tables[ "Custom_Value" ].Merge( refreshedData );
				}

				if ( dataSource.Tables.Contains( "Custom_Field" ) )
				{
					// Field definitions come from the normalized owner table.
					var refreshedData = GetOwnerTableCustomFields( service );

					// The filter confines removal to definitions of this owner table and category.
					SetupFacade.RemoveDeletedRows(
						dataSource.Tables[ "Custom_Field" ],
						refreshedData,
						CustomFieldEntity.CustomFieldKey,
						rowFilter:
							string.Format(
								new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
								Fields.TableInformationKey.Name,
								TableInfo.ForName( _ownerTableName ).TableInformationKey,
								Fields.Category.Name, Category
							)
					);

					// Merged at DataSet level; the table named Custom_Field in the result routes
					// the rows.
					dataSource.Merge( refreshedData );
				}

				// Not forced, so a refresh that changed nothing keeps the existing editors and
				// their focus.
				LayoutFields();
			}
		}

		/// <summary>
		/// Resets each label to its field description. The suspend and resume make the grid bag lay
		/// out once for the whole batch.
		/// </summary>
		public void PerformTranslation()
		{
			// Resumed in the finally block so an exception cannot leave layout suspended.
			_gridBag.SuspendLayout();
			try
			{
				foreach ( DisplayLine line in _fieldRows )
				{
					line.Label.Text = line.Description;
				} // foreach loop
			}
			finally
			{
				_gridBag.ResumeLayout();
			} // try / finally
		} // PerformTranslation method

		/// <summary>
		/// Returns the custom field definitions for the normalized owner table and current
		/// category. It has a side effect: a null Category is replaced by an empty string.
		/// </summary>
		private DataTable GetOwnerTableCustomFields( ICommonDataService dataService )
		{
			// The empty table is used only to supply the column list for DropAllBut.
			var customFields = CustomFieldEntity.Instance.GetEmpty().Tables[ "Custom_Field" ];

			// query for the custom fields for this particular set of custom fields
			if ( string.IsNullOrEmpty( Category ) )
			{
				// Writes back to the public property, so later filters see an empty string instead
				// of null.
				Category = string.Empty;
			}

			var expression = Entities.CustomField
				.Restrict(
					Fields.TableInformationKey == TableInfo.ForName( _ownerTableName ).TableInformationKey &
					Fields.Category == Category
				)
				.DropAllBut( FieldReference.FromDataTable( customFields ) );

			// The result is a standalone table, which callers merge into their own DataSet.
			return dataService.QueryTable( "Custom_Field", expression );
		}

		/// <summary>
		/// True if the datasource has changed since last loaded/saved
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool IsDirty
		{
			get => _isDirty;
			private set
			{
				// The event fires only on a real change, not on every Custom_Value edit.
				if ( _isDirty != value )
				{
					_isDirty = value;
					IsDirtyChanged?.Invoke( this, EventArgs.Empty );
				}
			}
		}

		public event EventHandler IsDirtyChanged;

		/// <summary>
		/// Also applied to every line created later, because LayoutFields copies it onto each new
		/// DisplayLine.
		/// </summary>
		[DefaultValue( false )]
		public bool ReadOnly
		{
			get => _readOnly;
			set
			{
				if ( _readOnly != value )
				{
					// While read-only the control and its editors are taken out of the tab order.
					TabStop = !value;

					_readOnly = value;

					foreach ( DisplayLine line in _fieldRows )
					{
						line.ReadOnly = value;
					} // foreach loop
				}
			}
		}

		/// <summary>
		/// Setting the same key again does nothing; call RefreshData to reload values for an
		/// unchanged key.
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public int RowKey
		{
			get => _rowKey;
			set
			{
				if ( _rowKey != value )
				{
					_rowKey = value;

					// Reloads the editors from Custom_Value rows matching the new key.
					PullValues();
				}
			}
		}

		/// <summary>
		/// The getter returns the normalized name. For example, "Task_Template" is stored as
		/// "Task", while _actualOwnerTableName keeps "Task_Template". Any other name passes through
		/// unchanged.
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public string OwnerTableName
		{
			get => _ownerTableName;
			set
			{
				_actualOwnerTableName = value;

				if ( value == "Project_Template" )
				{
					value = "Project";
				}
				else if ( value == "Task_Template" )
				{
					value = "Task";
				}

				_ownerTableName = value;
			}
		}

		/// <summary>
		/// Evaluated each time the context menu pops up; a null delegate falls back to the generic
		/// setup string.
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Func<string> AddMenuItemText { get; set; }

		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Func<string> EditMenuItemText { get; set; }

		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public Func<string> DeleteMenuItemText { get; set; }

		/// <summary>
		/// Returns the binding context of the only supported DataSource (DataSet),
		/// this control does not support use of the Control.DataBindings collection.
		/// </summary>
		[Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override BindingContext BindingContext
		{
			// Overridden so binding uses the control's own context; the Control.DataBindings
			// collection is not used.
			get => _bindingContext;
			set => _bindingContext = value;
		} // public override BindingContext BindingContext

		/// <summary>
		/// Does nothing when the control is unbound.
		/// </summary>
		public void SuspendBinding()
		{
			if ( _bindingManager != null )
			{
				_bindingManager.SuspendBinding();
			} // if ( _bindingManager != null )
		} // public void SuspendBinding method

		/// <summary>
		/// Does nothing when the control is unbound.
		/// </summary>
		public void ResumeBinding()
		{
			if ( _bindingManager != null )
			{
				_bindingManager.ResumeBinding();
			} // if ( _bindingManager != null )
		} // public void ResumeBinding method

		/// <summary>
		/// Binds to the DataSet's dataMember list, normally Custom_Field, and watches its
		/// Custom_Value table. New handlers are attached before the old ones are detached. When the
		/// same DataSet is rebound, += then -= on the same table and list therefore leaves exactly
		/// one subscription of each. A null DataSet unbinds.
		/// </summary>
		public void SetDataBinding( DataSet dataSource, string dataMember )
		{
			IBindingList list;
			CurrencyManager previousBindingManager = _bindingManager;

			if ( dataSource == null )
			{
				_bindingManager = null;
			}
			else
			{
				// A bound DataSet must contain Custom_Value with a TableInformationKey column,
				// otherwise binding fails with an exception.
				DataTable customValueTable = dataSource.Tables[ "Custom_Value" ];
				if ( !customValueTable.Columns.Contains( CustomValueEntity.TableInformationKey ) )
				{
					throw new InvalidOperationException( "Could not find CustomValue.TableInformationKey column" );
				} // if - customValueTable does not contain needed columns

				// RowDeleted shares the RowChanged handler because both only mark the control
				// dirty.
				customValueTable.ColumnChanged += CustomValueTable_ColumnChangedHandler;
				customValueTable.RowChanged += CustomValueTable_RowChanged;
				customValueTable.RowDeleted += CustomValueTable_RowChanged;

				// The same DataSet and member return the same cached manager from this context, so
				// the list subscriptions below pair up on rebind.
				_bindingManager = (CurrencyManager)BindingContext[ dataSource, dataMember ];
				list = (IBindingList)_bindingManager.List;

				( (DataView)list ).Sort = CustomFieldEntity.Sort + ", " + CustomFieldEntity.Description;

				// ListChanged is subscribed only when the view reports change notification
				// support.
				if ( list is { SupportsChangeNotification: true } )
				{
					list.ListChanged += bindingList_ListChanged;
				} // if - the list supports notifications when it changes
			} // else - not detaching
			// Still the previous DataSet at this point, because _dataSource is reassigned only
			// after the layout call below.
			if ( _dataSource != null )
			{
				DataTable customValueTable = _dataSource.Tables[ "Custom_Value" ];
				customValueTable.ColumnChanged -= CustomValueTable_ColumnChangedHandler;
				customValueTable.RowChanged -= CustomValueTable_RowChanged;
				customValueTable.RowDeleted -= CustomValueTable_RowChanged;
			} // if - we are currently bound to a DataSource

			// Unsubscribes from the previous list, which is the same list when the same DataSet is
			// rebound.
			if ( previousBindingManager != null )
			{
				list = previousBindingManager.List as IBindingList;
				if ( list != null && list.SupportsChangeNotification )
				{
					list.ListChanged -= bindingList_ListChanged;
				} // if - the list supports notifications when it changes
			} // if - we are currently bound to a DataSource

			// The relayout is forced when a different DataSet object is bound. For the same object
			// it happens only if NeedsLayout finds a difference. This comparison relies on
			// _dataSource still holding the old value.
			LayoutFields( _dataSource != dataSource );

			_dataSource = dataSource;

			// Written to the field directly so binding never raises IsDirtyChanged.
			_isDirty = false;
		} // public void SetDataBinding

		/// <summary>
		/// Reloads editor contents from the bound Custom_Value rows without rebuilding the lines.
		/// </summary>
		public void RefreshData()
		{
			PullValues();
		}

		/// <summary>
		/// Reports whether the displayed lines no longer match the field definitions. When unbound,
		/// a relayout is needed only if lines remain. When bound, the code selects definitions for
		/// the owner table and compares their count, and then the description, type, length and
		/// scale at each index, in the list's sort order. For example, with two fields where the
		/// second was renamed, the counts match but the description check at index 1 returns true.
		/// </summary>
		private bool NeedsLayout()
		{
			if ( _bindingManager == null )
			{
				return _fieldRows.Count != 0;
			}

			var count = 0;
			DataRow[] customFieldRows = null;

			// Position is -1 on an empty list, so count stays 0 and only a non-empty _fieldRows
			// triggers a relayout.
			if ( _bindingManager.Position >= 0 )
			{
				// Select runs on the whole table, not the view, with the same sort as the view, so
				// indexes line up with _fieldRows.
				var customFieldsTable = ( (DataRowView)_bindingManager.Current ).Row.Table;
				customFieldRows = customFieldsTable.Select(
					string.Format(
						new DataSetExpressionFormatter(), "{0:@} = {1}",
						CustomFieldEntity.TableInformationKey,
						TableInfo.ForName( _ownerTableName ).TableInformationKey
					),
					CustomFieldEntity.Sort + ", " + CustomFieldEntity.Description
				);
				count = customFieldRows.Length;
			} // if - we have a data source

			if ( count != _fieldRows.Count )
			{
				return true;
			} // if - the amount of items does not match

			// customFieldRows is null only when count is 0, so the loop body never runs with a
			// null array.
			for ( var index = 0; customFieldRows != null & _fieldRows.Count > 0 & index < count; index++ )
			{
				DataRow customFieldRow = customFieldRows[ index ];

				DisplayLine checkItem = _fieldRows[ index ];
				if ( checkItem.CustomFieldRowView != null )
				{
					// A definition deleted or detached under an existing line always forces a
					// rebuild.
					if ( checkItem.CustomFieldRowView.Row.RowState == DataRowState.Detached || checkItem.CustomFieldRowView.Row.RowState == DataRowState.Deleted )
					{
						return true;
					} // if
				}
				if ( !customFieldRow[ CustomFieldEntity.Description ].Equals( checkItem.Description ) )
				{
					return true;
				} // if - the description doesn't match
				// Equals compares boxed values, so the stored type key must be an int to match the
				// enum cast.
				if ( !customFieldRow[ CustomFieldEntity.CustomFieldTypeKey ].Equals( (int)checkItem.CustomFieldType ) )
				{
					return true;
				} // if - the type doesn't match
				if ( !customFieldRow[ CustomFieldEntity.Length ].Equals( checkItem.Length ) )
				{
					return true;
				} // if - the length doesn't match
				if ( !customFieldRow[ CustomFieldEntity.Scale ].Equals( checkItem.Scale ) )
				{
					return true;
				} // if - the scale doesn't match
			} // for - loop over all custom values

			return false;
		} // private bool NeedsLayout method

		/// <summary>
		/// Rebuilds the label and editor pairs when forced or when NeedsLayout reports a
		/// difference. It detaches the old lines, walks every item of the bound list, creates a
		/// DisplayLine for each definition belonging to the owner table, loads values, and then
		/// resizes the panel.
		/// </summary>
		private void LayoutFields( bool forceLayout = false )
		{
			// Cleared unconditionally, so Edit and Delete cannot act on a line from before this
			// call.
			_popupValue = null;
			if ( forceLayout || NeedsLayout() )
			{
				_panel1.SuspendLayout();

				try
				{
					// detach editors
					foreach ( DisplayLine line in _fieldRows )
					{
						// Unhooks the handlers so discarded editors stop pushing values into the
						// data.
						line.Editor.Validating -= Editor_Validating;
						line.Editor.Validated -= Editor_Validated;
						line.Editor.Leave -= Editor_Leave;
						var editor = line.Editor as TextEditorControlBase;
						if ( editor != null )
						{
							editor.BeforeEnterEditMode -= textBoxEditor_BeforeEnterEditMode;
						}
						// Takes the old label and editor off the panel.
						line.SetParentPanel( null );
					} // foreach loop

					// New controls are collected and added in one AddRange after the loop.
					List<Control> childrenNotParented = new List<Control>();

					_fieldRows.Clear();

					int count = 0;

					if ( _bindingManager != null )
					{
						// The loop moves the currency manager's Position to each item, so it ends
						// up on the last item.
						count = _bindingManager.Count;
						for ( int i = 0; i < count; i++ )
						{
							_bindingManager.Position = i;
							DataRow currentRow = ( (DataRowView)_bindingManager.Current ).Row;
							// A DBNull table key becomes null here and never matches, so such rows
							// are skipped.
							var tableInfoKey = currentRow[ CustomFieldEntity.TableInformationKey ] as int?;
							// Only definitions of the normalized owner table get lines. The
							// binding index i still advances for skipped rows, so grid-bag row
							// origins can have gaps.
							if ( tableInfoKey == TableInfo.ForName( _ownerTableName ).TableInformationKey )
							{
								// The binding index becomes the line's grid-bag row, so lines
								// appear in the list's sort order.
								DisplayLine line = new DisplayLine( _bindingManager.Current, i, _gridBag );

								_errorProvider.SetIconAlignment( line.Editor, ErrorIconAlignment.MiddleLeft );
								line.ReadOnly = ReadOnly;
								childrenNotParented.Add( line.Label );
								childrenNotParented.Add( line.Editor );
								_fieldRows.Add( line );
								line.SetParentPanel( _panel1 );

								line.Editor.Validating += Editor_Validating;
								line.Editor.Validated += Editor_Validated;

								// Spell checking is wired only for Text fields, and only if
								// AutoSpellCheck is already true when the layout runs.
								if ( AutoSpellCheck && line.CustomFieldType == CustomFieldType.Text )
								{
									var editor = line.Editor as TextEditorControlBase;
									if ( editor != null )
									{
										editor.BeforeEnterEditMode += textBoxEditor_BeforeEnterEditMode;
										line.Editor.Leave += Editor_Leave;
									}
								}
							} // if - the row is related to our owner table
						} // for - loop over all items
					} // if - we have a bound data source

					// Values are loaded before the editors are added to the panel.
					PullValues();

					_panel1.Controls.AddRange( childrenNotParented.ToArray() );
				} // try
				finally
				{
					// Resumed in the finally block; the panel is then resized to fit the new rows.
					_panel1.ResumeLayout( true );
					_panel1.Height = _gridBag.PreferredSize.Height;
				} // try - finally
			}
		} // private void LayoutFields method

		/// <summary>
		/// Runs the spell-check dialog when a text editor loses focus, but only if the user
		/// modified the text and it differs from the snapshot taken on entering edit mode. A
		/// correction is applied only if it is strictly shorter than MaxLength, or if there is no
		/// limit. For example, with MaxLength 10 a 10-character correction is discarded.
		/// </summary>
		private void Editor_Leave( object sender, EventArgs e )
		{
			TextEditorControlBase textBox = (TextEditorControlBase)sender;

			var val = textBox.Text;

			if ( textBox.Modified && _textBeforeEnterEditMode != val )
			{
				var result = SpellCheckDialog.CheckSpelling( val );

				if ( !val.Equals( result ) )
				{
					if ( textBox.MaxLength <= 0 || ( textBox.MaxLength > 0 && result.Length < textBox.MaxLength ) )
					{
						textBox.Text = result;
						// The snapshot is updated so leaving again without edits does not re-run
						// the dialog.
						_textBeforeEnterEditMode = result;
					}
				}
			}
		}

		/// <summary>
		/// Records the text before editing starts, for Editor_Leave to compare against.
		/// </summary>
		private void textBoxEditor_BeforeEnterEditMode( object sender, CancelEventArgs e )
		{
			var editor = (TextEditorControlBase)sender;
			_textBeforeEnterEditMode = editor.Text;
		}

		/// <summary>
		/// Copies each line's stored value into its editor. A missing, deleted or null Custom_Value
		/// row shows as an empty string, and each line's error icon is refreshed from its row.
		/// </summary>
		private void PullValues()
		{
			foreach ( DisplayLine line in _fieldRows )
			{
				DataRow customValueRow = CustomValueRow( line.CustomFieldRowView.Row );

				if ( customValueRow == null || customValueRow.RowState == DataRowState.Deleted || customValueRow.IsNull( CustomValueEntity.CustomValue ) )
				{
					line.StringValue = string.Empty;
				}
				else
				{
					// The custom value column is read as a string and converted for the editor by
					// StringValue.
					line.StringValue = (string)customValueRow[ CustomValueEntity.CustomValue ];
				} // else - there is a value available

				UpdateLineError( line, customValueRow );
			} // foreach loop
		} // private void PullValues method

		/// <summary>
		/// Shows the row error, or if that is empty the error of the first column in error. An
		/// empty message clears the icon, which also happens when the row is null.
		/// </summary>
		private void UpdateLineError( DisplayLine line, DataRow customValueRow )
		{
			var errorMessage = string.Empty;

			if ( customValueRow != null && customValueRow.HasErrors )
			{
				errorMessage = customValueRow.RowError;

				if ( string.IsNullOrEmpty( errorMessage ) && customValueRow.GetColumnsInError().Length > 0 )
				{
					errorMessage = customValueRow.GetColumnError( customValueRow.GetColumnsInError()[ 0 ] );
				}
			}

			_errorProvider.SetError( line.Editor, errorMessage );
		}

		/// <summary>
		/// Writes each editor back to its Custom_Value row. An empty editor deletes an existing
		/// row. A non-empty editor creates a row if none exists, revives a deleted one, and assigns
		/// the value only when it differs, so unchanged values raise no column change and do not
		/// mark the control dirty.
		/// </summary>
		private void PushValues( bool clearErrors = false )
		{
			// Lazy, so the data service is resolved only if a new row actually needs a key.
			Lazy<IDataService> dataService = new Lazy<IDataService>( () => ServiceManager.CurrentDataService );

			foreach ( DisplayLine line in _fieldRows )
			{
				string stringValue = line.StringValue;

				DataRow customValueRow = CustomValueRow( line.CustomFieldRowView.Row );
				if ( string.IsNullOrEmpty( stringValue ) )
				{
					if ( customValueRow != null && customValueRow.RowState != DataRowState.Deleted )
					{
						customValueRow.Delete();
					} // if - the current data previously existed
				}
				else
				{
					if ( customValueRow == null )
					{
						DataTable dataTable = line.CustomFieldRowView.Row.Table.DataSet.Tables[ "Custom_Value" ];

						customValueRow = dataTable.NewRow();
						// New rows get a key from the data service and the actual owner table's
						// key, so template rows store values under their own table.
						customValueRow[ CustomValueEntity.CustomValueKey ] = dataService.Value.AllocateUniqueIdentifier( CustomValueEntity.Instance );
						customValueRow[ CustomValueEntity.CustomFieldKey ] = line.CustomFieldRowView[ CustomFieldEntity.CustomFieldKey ];
						customValueRow[ CustomValueEntity.RowKey ] = _rowKey;
						customValueRow[ CustomValueEntity.TableInformationKey ] = TableInfo.ForName( _actualOwnerTableName ).TableInformationKey;
						dataTable.Rows.Add( customValueRow );
					} // if - no prior custom value
					// A deleted value row found by CustomValueRow is restored with RejectChanges
					// rather than duplicated. This brings back its original value before the
					// comparison below.
					if ( customValueRow.RowState == DataRowState.Deleted )
					{
						customValueRow.RejectChanges();
					} // if - it is a re-usable row
					// Field<string> yields null for DBNull, so a previously null value always
					// counts as different.
					if ( stringValue != customValueRow.Field<string>( CustomValueEntity.CustomValue ) )
					{
						customValueRow[ CustomValueEntity.CustomValue ] = stringValue;
					} // if - the new value is different
				} // else - user entered data

				// Used on the list-change path to drop stale errors before the relayout.
				if ( clearErrors )
				{
					// clear errors
					customValueRow?.ClearErrors();
					UpdateLineError( line, customValueRow );
				} // if - reset erros of contol.
			} // foreach loop
		} // private void Pushvalues method

		/// <summary>
		/// Finds the Custom_Value row for a field definition and the current row key, or returns
		/// null when the definition row is detached or deleted. The row-state filter includes
		/// Deleted rows so PushValues can revive them. The filter matches only custom field key and
		/// row key, and returns the first match.
		/// </summary>
		private DataRow CustomValueRow( DataRow customFieldRow )
		{
			if ( customFieldRow.RowState != DataRowState.Detached && customFieldRow.RowState != DataRowState.Deleted )
			{
				DataTable customValueTable = customFieldRow.Table.DataSet.Tables[ "Custom_Value" ];

				DataRow[] rows = customValueTable.Select(
					string.Format(
						new DataSetExpressionFormatter(), "custom_field_KEY = {0} AND row_KEY = {1}", customFieldRow[ CustomFieldEntity.CustomFieldKey ],
						_rowKey
					),
					string.Empty,
					DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent
				);
				if ( rows.Length > 0 )
				{
					return rows[ 0 ];
				} // if - there is a related custom value row
			} // if - it is attached to a table
			return null;
		} // CustomValueRow method

		/// <summary>
		/// One custom field as displayed: its definition row, a caption label in grid column 0 and
		/// a type-specific editor in column 1, both on grid row y.
		/// </summary>
		private class DisplayLine
		{
			public readonly CustomFieldType CustomFieldType;
			public readonly DataRowView CustomFieldRowView;
			public readonly CaptionLabel Label = new CaptionLabel();
			public readonly Control Editor;
			public readonly int Length;
			public readonly int Scale;

			private readonly GridBagConstraint _labelGbc = new GridBagConstraint();
			private readonly GridBagConstraint _editorGbc = new GridBagConstraint();
			private readonly UltraGridBagLayoutManager _gridBag;

			private readonly int _y;
			private Panel _parent;
			private string _description;

			public DisplayLine(
				object current,
				int y,
				UltraGridBagLayoutManager gridBag )
			{
				_gridBag = gridBag;
				_y = y;

				// Type, description, length and scale are read once here. Later edits to the
				// definition are caught by NeedsLayout, which rebuilds the line.
				CustomFieldRowView = (DataRowView)current;

				CustomFieldType = (CustomFieldType)CustomFieldRowView[ CustomFieldEntity.CustomFieldTypeKey ];
				// Assigning Description also sets the label text and hides the label for
				// checkboxes.
				Description = (string)CustomFieldRowView[ CustomFieldEntity.Description ];
				Length = (int)CustomFieldRowView.Row[ CustomFieldEntity.Length ];
				Scale = (int)CustomFieldRowView.Row[ CustomFieldEntity.Scale ];

				SetParentPanel( null );

				Label.AutoSize = true;
				Label.Name = "label" + Description;
				_labelGbc.Anchor = AnchorType.Left;
				_labelGbc.OriginX = 0;
				_labelGbc.OriginY = _y;
				_gridBag.SetGridBagConstraint( Label, _labelGbc );
				// The label's current size becomes its minimum in the grid bag.
				_gridBag.SetMinimumSize( Label, Label.Size );

				// Created after the type is read, because CreateEditorControl switches on
				// CustomFieldType and reads the definition row.
				Editor = CreateEditorControl( Length, Scale );

				_editorGbc.Anchor = AnchorType.Left;
				// Uses the same threshold as the multiline text editor, giving the taller editor
				// vertical breathing room.
				if ( Length > 1000 )
				{
					_editorGbc.Insets.Top = 2;
					_editorGbc.Insets.Bottom = 2;
				} // if - using a multiline editor
				_editorGbc.OriginX = 1;
				_editorGbc.OriginY = _y;

				Editor.Name = "editor" + Description;

				// Checkboxes carry the description as their own text and stretch; text editors
				// stretch; dates keep their default size; other types get a fixed 196x21 size.
				if ( CustomFieldType == CustomFieldType.CheckBox )
				{
					Editor.Text = Description;
					_editorGbc.Fill = FillType.Horizontal;
				}
				else if ( CustomFieldType == CustomFieldType.Date )
				{
					// do nothing
				}
				else if ( CustomFieldType == CustomFieldType.Text )
				{
					_editorGbc.Fill = FillType.Horizontal;
				}
				else
				{
					Editor.Size = new Size( 196, 21 );
				} // else - fixed sized control

				_gridBag.SetGridBagConstraint( Editor, _editorGbc );
				_gridBag.SetMinimumSize( Editor, Editor.Size );
			} // constructor

			/// <summary>
			/// Applies read-only per editor type; the first matching type test wins. A checkbox has
			/// no read-only mode, so it is disabled instead. An unrecognized editor type throws.
			/// </summary>
			public bool ReadOnly
			{
				set
				{
					// Read-only editors are removed from the tab order for every type.
					Editor.TabStop = !value;

					if ( Editor is UltraCheckEditor )
					{
						Editor.Enabled = !value;
					} // if - it is a check box
					else if ( Editor is StaffSearchTextBox )
					{
						( (StaffSearchTextBox)Editor ).ReadOnly = value;
					} // if - it is a staff search text box
					else if ( Editor is UltraTextEditor )
					{
						( (UltraTextEditor)Editor ).ReadOnly = value;
					} // if - it is a text editor
					else if ( Editor is DropDownCalendar )
					{
						( (DropDownCalendar)Editor ).ReadOnly = value;
					} // if - it is a calendar based control
					else if ( Editor is DropDownCalculator )
					{
						( (DropDownCalculator)Editor ).ReadOnly = value;
					} // if - it is a DropDownCalculator.
					else if ( Editor is CommonDropDownList )
					{
						( (CommonDropDownList)Editor ).ReadOnly = value;
					} // if - it is a CommonDropDownList.
					else
					{
						throw new ApplicationException( "The editor for the custom field is of an unsupported type." );
					}
				} // set
			} // ReadOnly property

			public string Description
			{
				get => _description;
				private set
				{
					_description = value;
					Label.Text = value;

					// Checkbox lines hide the caption because the checkbox shows the description
					// itself.
					Label.Visible = CustomFieldType != CustomFieldType.CheckBox;
				}
			} // public string Description property

			/// <summary> Gets and sets a string version of the value stored within the editor control.</summary>
			public string StringValue
			{
				// Converts through ModelBaseWithCustomFields using the field type, and the scale
				// when writing out, so stored strings keep one format per type.
				get => ModelBaseWithCustomFields.ToOwnerString( Value, CustomFieldType, Scale );
				set => Value = ModelBaseWithCustomFields.ToEditorObject( value, CustomFieldType );
			} // StringValue property

			/// <summary>
			/// Raw editor value read through the concrete editor type; a null value is returned as
			/// DBNull.
			/// </summary>
			private object Value
			{
				get
				{
					object obj;

					if ( Editor is UltraCheckEditor )
					{
						obj = ( (UltraCheckEditor)Editor ).Checked;
					} // if - it is a check box
					else if ( Editor is StaffSearchTextBox )
					{
						obj = ( (StaffSearchTextBox)Editor ).Key;
					} // if - it is a staff search text box
					else if ( Editor is UltraTextEditor )
					{
						obj = Editor.Text;
					} // if - it is a text editor
					else if ( Editor is DropDownCalendar )
					{
						obj = ( (DropDownCalendar)Editor ).Value;
					} // if - it is a calendar based control
					else if ( Editor is DropDownCalculator )
					{
						obj = ( (DropDownCalculator)Editor ).DecimalValue;
					} // if - it is a DropDownCalculator
					else if ( Editor is CommonDropDownList )
					{
						obj = ( (CommonDropDownList)Editor ).Value;
					} // if - it is a CommonDropDownList
					else
					{
						throw new ApplicationException( "The editor for the custom field is of an unsupported type." );
					}

					// A null editor value is returned as DBNull.
					return obj ?? DBNull.Value;
				} // get
				set
				{
					if ( Editor is UltraCheckEditor )
					{
						( (UltraCheckEditor)Editor ).Checked = (bool)value;
					} // if - it is a check box
					else if ( Editor is StaffSearchTextBox )
					{
						( (StaffSearchTextBox)Editor ).Key = value;
					} // if - it is a staff search text box
					else if ( Editor is UltraTextEditor )
					{
						// The text editor path expects a string from ToEditorObject.
						Editor.Text = (string)value;
					} // if - it is a text editor
					else if ( Editor is DropDownCalendar )
					{
						( (DropDownCalendar)Editor ).Value = value;
					} // if - it is a calendar based control
					else if ( Editor is DropDownCalculator )
					{
						( (DropDownCalculator)Editor ).Value = value;
					} // if - it is a DropDownCalculator
					else if ( Editor is CommonDropDownList )
					{
						( (CommonDropDownList)Editor ).Value = value;
					} // if - it is a CommonDropDownList
					else
					{
						throw new ApplicationException( "The editor for the custom field is of an unsupported type." );
					}
				} // set
			} // Value property

			/// <summary>
			/// Builds the editor for the field type. Number fields get a calculator whose range is
			/// symmetric around zero, from the length and scale. List fields get a drop-down bound
			/// to the owner table's Custom_Grouping table. Staff fields get an active-only staff
			/// search. Every other type gets a text editor whose MaxLength is the field length.
			/// </summary>
			private Control CreateEditorControl( int length, int scale )
			{
				switch ( CustomFieldType )
				{
					case CustomFieldType.Date:
						DropDownCalendar calendar = new DropDownCalendar();
						// BeginInit and EndInit are paired immediately, since nothing is set
						// between them.
						calendar.BeginInit();
						calendar.EndInit();

						return calendar;
					case CustomFieldType.Number:
						// MinValue below is the negative of this maximum.
						var maxValue = TelveTro.Common.MathTools.DetermineMaxSupportedValue(length, scale);
						return new DropDownCalculator
						{
							AllowDBNull = true,
							DecimalDigits = scale,
							MaxValue = maxValue,
							MinValue = -maxValue,
						};

					case CustomFieldType.CheckBox:
						UltraCheckEditor checkBox = new UltraCheckEditor();

						return checkBox;
					case CustomFieldType.List:
						// The grouping table name is built from the definition's own table, for
						// example "Custom_Grouping." followed by that name.
						string tableName = TableInfo.ForKey( (int)CustomFieldRowView.Row[ CustomFieldEntity.TableInformationKey ] ).Name;
						string groupingTable = "Custom_Grouping." + tableName;

						CommonDropDownList commonDropDownList = new CommonDropDownList();
						// The layout handler restricts the drop-down rows to this field's key.
						commonDropDownList.InitializeLayout += listControl_InitializeLayout;
						DropDownListManagerBase.Instance.Configure( commonDropDownList, groupingTable, true );

						return commonDropDownList;
					case CustomFieldType.Staff:
						StaffSearchTextBox staffSearchTextBox = new StaffSearchTextBox { FilterActiveOnly = true, UseDescriptionForDisplayMember = true };

						return staffSearchTextBox;

					default:

						UltraTextEditor editor = new UltraTextEditor {MaxLength = length};

						// Text fields longer than 1000 characters become a 150-pixel multiline
						// editor with scroll bars.
						if ( length > 1000 )
						{
							editor.Multiline = true;
							editor.Height = 150;
							editor.Scrollbars = ScrollBars.Both;
						} // if - the length is greater thanthe normal amount

						return editor;
				} // switch
			} // private Control CreateEditorControl method

			/// <summary>
			/// Only detaching removes the label and editor from the old panel. Attaching just
			/// records the panel, because LayoutFields adds the controls itself with AddRange.
			/// </summary>
			public void SetParentPanel( Panel value )
			{
				if ( _parent != value )
				{
					if ( value == null && _parent != null )
					{
						// remove the editor
						if ( Editor != null )
						{
							_parent.Controls.Remove( Editor );
						} // if - editor exists

						if ( Label != null )
						{
							_parent.Controls.Remove( Label );
						} // if - we have a label
					} // if - detaching if the new parent is null

					_parent = value;
				}
			} // SetParentPanel method

			/// <summary>
			/// Adds an equality filter on the custom field key so the shared grouping table shows
			/// only this field's entries.
			/// </summary>
			private void listControl_InitializeLayout( object sender, InitializeLayoutEventArgs e )
			{
				FilterCondition fc = e.Layout.Bands[0].ColumnFilters[ CustomFieldEntity.CustomFieldKey ].FilterConditions.Add( FilterComparisionOperator.Equals, CustomFieldRowView[ CustomFieldEntity.CustomFieldKey ] );
				// The tag marks the condition as one the control set itself.
				fc.Tag = "SYSTEM_CUSTOMFIELDKEY";
			}
		} // private class DisplayLine

		#region UI Events

		/// <summary>
		/// When another Validating handler has cancelled validation, the editors are reloaded from
		/// the stored rows.
		/// </summary>
		private void Editor_Validating( object sender, CancelEventArgs e )
		{
			if ( !ReadOnly && e.Cancel )
			{
				PullValues();
			} // if - not readonly
		} // private void Editor_Validating method

		/// <summary>
		/// After an editor validates, the code clears the errors on that editor's value row, pushes
		/// every line into the data and reloads every line. The reload shows values after their
		/// round trip through the owner-string conversion.
		/// </summary>
		private void Editor_Validated( object sender, EventArgs e )
		{
			if ( !ReadOnly )
			{
				foreach ( DisplayLine checkLine in _fieldRows )
				{
					if ( checkLine.Editor == sender )
					{
						DataRow customValueRow = CustomValueRow( checkLine.CustomFieldRowView.Row );

						customValueRow?.ClearErrors();
						UpdateLineError( checkLine, customValueRow );
						break;
					} // if - the line we need to clear
				} // foreach - find line

				PushValues();
				RefreshData();
			} // if - we're in write mode
		} // private void Editor_Validated method

		/// <summary>
		/// Any column change in Custom_Value marks the control dirty, including rows of other
		/// owners.
		/// </summary>
		private void CustomValueTable_ColumnChangedHandler( object sender, DataColumnChangeEventArgs e )
		{
			this.IsDirty = true;
		} // private void CustomValueTable_ColumnChanged method

		/// <summary>
		/// Row changes and deletions both mark the control dirty.
		/// </summary>
		private void CustomValueTable_RowChanged( object sender, DataRowChangeEventArgs e )
		{
			this.IsDirty = true;
		} // private void CustomValueTable_RowChanged method

		/// <summary>
		/// On changes other than Reset and ItemDeleted, the code pushes pending editor values
		/// (clearing their errors) before relayout, so typed values are saved before lines may be
		/// rebuilt.
		/// </summary>
		private void bindingList_ListChanged( object sender, ListChangedEventArgs e )
		{
			if ( e.ListChangedType != ListChangedType.Reset && e.ListChangedType != ListChangedType.ItemDeleted )
			{
				if ( !ReadOnly )
				{
					PushValues( true );
				} // if - we're not readonly
				LayoutFields();
			} // if - the layout has changed
		} // private void bindingList_ListChanged method

		#endregion UI Events

		#region Design Mode Features

		/// <summary>
		/// Gates all three context menu items, together with the custom field setup privilege.
		/// </summary>
		[DefaultValue( false )]
		public bool EnableOnTheFlyEditing { get; set; }

		private void ContextMenu_Popup( object sender, EventArgs e )
		{
			PrepareContextMenu();
		}

		/// <summary>
		/// Opens the setup form modally to add a field, refreshes definitions after it closes, and
		/// focuses the editor of the item the setup list ends on. The Activated hook defers the add
		/// until the form is shown.
		/// </summary>
		private void AddMenuItem_Click( object sender, EventArgs e )
		{
			DropDownListForm onTheFlyForm = CreateOnTheFlyForm(string.Empty);
			onTheFlyForm.Activated += AddActivated;

			onTheFlyForm.ShowDialog(FindForm());

			RefreshCustomFields();
			SetFocusToSelectedItem(onTheFlyForm.OnTheFlyControl.GetCurrentValueFromList(CustomFieldEntity.CustomFieldKey));
			onTheFlyForm.Dispose();
		}

		/// <summary>
		/// Edits the definition under the cursor. It relies on _popupValue, which
		/// PrepareContextMenu sets and without which the Edit item is hidden.
		/// </summary>
		private void EditMenuItem_Click( object sender, EventArgs e )
		{
			object itemValue = _popupValue.CustomFieldRowView[ CustomFieldEntity.CustomFieldKey ];
			DropDownListForm onTheFlyForm = CreateOnTheFlyForm(itemValue);
			onTheFlyForm.Activated += EditActivated;

			onTheFlyForm.ShowDialog( FindForm() );
			RefreshCustomFields();
			SetFocusToSelectedItem( onTheFlyForm.OnTheFlyControl.GetCurrentValueFromList( CustomFieldEntity.CustomFieldKey ) );
			onTheFlyForm.Dispose();
		}

		/// <summary>
		/// Deletes the definition under the cursor, through the same modal flow as Edit.
		/// </summary>
		private void DeleteMenuItem_Click( object sender, EventArgs e )
		{
			object itemValue = _popupValue.CustomFieldRowView[ CustomFieldEntity.CustomFieldKey ];
			DropDownListForm onTheFlyForm = CreateOnTheFlyForm(itemValue);
			onTheFlyForm.Activated += DeleteActivated;

			onTheFlyForm.ShowDialog( FindForm() );
			RefreshCustomFields();
			SetFocusToSelectedItem( onTheFlyForm.OnTheFlyControl.GetCurrentValueFromList( CustomFieldEntity.CustomFieldKey ) );
			onTheFlyForm.Dispose();
		}

		/// <summary>
		/// Hiding the form ends its ShowDialog call, returning control to the menu handler.
		/// </summary>
		private static void OnTheFlySetupControl_Close( object sender, EventArgs e )
		{
			Form form = ( (IOnTheFlyControl)sender ).FindForm();
			form.Hide();
		} // private static void OnTheFlySetupControl_Close method

		/// <summary>
		/// Mirrors the setup control's caption and dirty state onto the hosting form.
		/// </summary>
		private static void OnTheFlySetupControl_TextChanged( object sender, EventArgs e )
		{
			IOnTheFlyControl setupControl = (IOnTheFlyControl)sender;
			DropDownListForm form = (DropDownListForm)setupControl.FindForm();
			form.Text = setupControl.Text;
			form.IsDirty = setupControl.IsDirty;
		} // private static void OnTheFlySetupControl_TextChanged method

		#region On-The-Flys

		private delegate void OnTheFlyInvokeDelegate( DropDownListForm onTheFlyForm );

		/// <summary>
		/// Unsubscribes first so the add runs only on the first activation. BeginInvoke posts it to
		/// run after activation completes.
		/// </summary>
		private static void AddActivated( object sender, EventArgs e )
		{
			DropDownListForm onTheFlyForm = (DropDownListForm)sender;

			onTheFlyForm.Activated -= AddActivated;
			onTheFlyForm.BeginInvoke( new OnTheFlyInvokeDelegate( AddInvoked ), onTheFlyForm );
		}

		private static void AddInvoked( DropDownListForm onTheFlyForm )
		{
			IOnTheFlyControl setupControl = onTheFlyForm.OnTheFlyControl;
			// For add, the item value is string.Empty, passed as the initial text.
			setupControl.AddItem((string)onTheFlyForm.ItemValue);

		}

		/// <summary>
		/// Same one-shot deferral as AddActivated, for editing.
		/// </summary>
		private static void EditActivated( object sender, EventArgs e )
		{
			DropDownListForm onTheFlyForm = (DropDownListForm)sender;

			onTheFlyForm.Activated -= EditActivated;
			onTheFlyForm.BeginInvoke( new OnTheFlyInvokeDelegate( EditInvoked ), onTheFlyForm );
		}

		private static void EditInvoked(DropDownListForm onTheFlyForm)
		{
			IOnTheFlyControl setupControl = onTheFlyForm.OnTheFlyControl;
			// The item value is the custom field key, loaded before editing begins.
			setupControl.LoadItem( CustomFieldEntity.CustomFieldKey, (int)onTheFlyForm.ItemValue );
			setupControl.Edit();

		}

		/// <summary>
		/// Same one-shot deferral as AddActivated, for deleting.
		/// </summary>
		private static void DeleteActivated( object sender, EventArgs e )
		{
			DropDownListForm onTheFlyForm = (DropDownListForm)sender;

			onTheFlyForm.Activated -= DeleteActivated;
			onTheFlyForm.BeginInvoke(
				new OnTheFlyInvokeDelegate( DeleteInvoked ), onTheFlyForm );
		}

		private static void DeleteInvoked(DropDownListForm onTheFlyForm)
		{
			IOnTheFlyControl setupControl = onTheFlyForm.OnTheFlyControl;
			setupControl.LoadItem( CustomFieldEntity.CustomFieldKey, (int)onTheFlyForm.ItemValue );
			// Loads the field by key and then deletes it.
			setupControl.Delete( true );
		}

		#endregion On-The-Flys

		#region Context Menu

		/// <summary>
		/// Sets the menu text, then picks the line whose editor's vertical span contains the
		/// cursor; only Y is tested, so any point across that row matches. With an editor 21 pixels
		/// high, a client Y of 0 is not matched but 21 is. If several lines match, the last one
		/// wins. Edit and Delete are offered only when a line matched.
		/// </summary>
		private void PrepareContextMenu()
		{
			if ( ReadOnly )
			{
				// hide all menu items
				SetAddVisibility( false );
				SetEditVisibility( false );
				SetDeleteVisibility( false );
			}
			else
			{
				// set default menu items
				_addMenuItem.Text = AddMenuItemText == null ? SetupStrings.CustomValueGrid_AddCustomFieldGenericMenuItemText : AddMenuItemText();
				_editMenuItem.Text = EditMenuItemText == null ? SetupStrings.CustomValueGrid_EditCustomFieldGenericMenuItemText : EditMenuItemText();
				_deleteMenuItem.Text = DeleteMenuItemText == null ? SetupStrings.CustomValueGrid_DeleteCustomFieldGenericMenuItemText : DeleteMenuItemText();

				// add should always be visible for this control
				SetAddVisibility( visible: true );

				DisplayLine popupValue = null;
				// Screen position at popup time, converted into each editor's coordinates below.
				Point cursorPosition = Cursor.Position;

				// find the item clicked over if any
				foreach ( var fieldRow in _fieldRows )
				{
					Point clientPoint = fieldRow.Editor.PointToClient( cursorPosition );

					// control's y must be TOP or greater than 0
					// control would have y extreemly negative when user clicks on top of control.
					// control's y must be bottom or less than/equal to control height
					if ( clientPoint.Y > 0 && clientPoint.Y <= fieldRow.Editor.Size.Height )
					{
						popupValue = fieldRow;
					}
				}

				// set selected item, and update menu items
				if ( popupValue != null )
				{
					_popupValue = popupValue;
				}
				else
				{
					_popupValue = null;
				}

				// show/hide edit menu based on presence of selected item
				if ( _popupValue == null )
				{
					SetEditVisibility( false );
					SetDeleteVisibility( false );
				}
				else
				{
					SetEditVisibility( true );
					SetDeleteVisibility( true );
				}
			} // if - in edit mode
		} // private void PrepareContextMenu method

		private void SetAddVisibility(bool visible)
		{
			// Visible only when requested, on-the-fly editing is enabled, and the user has the
			// custom field setup role.
			_addMenuItem.Visible = visible && EnableOnTheFlyEditing && ServiceManager.CurrentAuthorization.Privileges.HasRole( Privileges.CSP_Setup_CustFields );
		}

		private void SetEditVisibility(bool visible)
		{
			// Uses the same three conditions as the Add item.
			_editMenuItem.Visible = visible && EnableOnTheFlyEditing && ServiceManager.CurrentAuthorization.Privileges.HasRole( Privileges.CSP_Setup_CustFields );
		}

		private void SetDeleteVisibility(bool visible)
		{
			// Uses the same three conditions as the Add item.
			_deleteMenuItem.Visible = visible && EnableOnTheFlyEditing && ServiceManager.CurrentAuthorization.Privileges.HasRole( Privileges.CSP_Setup_CustFields );
		}

		/// <summary>
		/// Builds the modal host for a custom field setup control scoped to the normalized owner
		/// table and the current category. The item value is empty text for add or a field key for
		/// edit and delete.
		/// </summary>
		private DropDownListForm CreateOnTheFlyForm( object itemValue )
		{
			CustomFieldSetupControl setupControl = new CustomFieldSetupControl();
			setupControl.OwnerTableInfo = TableInfo.ForName( _ownerTableName );
			setupControl.Category = Category;

			IOnTheFlyControl onTheFlySetupControl = setupControl;
			var dockstyle = DockStyle.Left;
			// Uses the main form's list pane dock side when a main form exists, otherwise the left
			// side.
			if ( TelveTro.Common.Controls.IUI.MainForm.CurrentMainForm != null )
			{
				dockstyle = TelveTro.Common.Controls.IUI.MainForm.CurrentMainForm.CurrentListPaneDockStyle();
			}
			onTheFlySetupControl.DockListPaneAtNewPosition(dockstyle, true);
			onTheFlySetupControl.DoneButtonVisible = true;
			setupControl.Dock = DockStyle.Fill;

			DropDownListForm onTheFlyForm = new DropDownListForm();
			onTheFlyForm.OnTheFlyControl = onTheFlySetupControl;
			onTheFlyForm.ItemValue = itemValue;
			onTheFlyForm.HelpTopic = @"Setup\csh_customfieldsform.htm";
			onTheFlyForm.MinimizeBox = false;
			onTheFlyForm.MaximizeBox = false;
			onTheFlyForm.StartPosition = FormStartPosition.CenterParent;
			// The client size is the setup control's size plus the form's current outer-to-client
			// size difference.
			onTheFlyForm.ClientSize =
				new Size(setupControl.Width + ( onTheFlyForm.Width - onTheFlyForm.ClientSize.Width ),
				         setupControl.Height + ( onTheFlyForm.Height - onTheFlyForm.ClientSize.Height )
				);
			onTheFlyForm.Text = onTheFlySetupControl.Text;
			onTheFlyForm.Controls.Add(setupControl);

			// Closing saves through the setup control; a failed save cancels the close.
			onTheFlyForm.Closing += OnTheFlyForm_Closing;

			// hook up events to this instance of setupControl
			onTheFlySetupControl.Close += OnTheFlySetupControl_Close;
			// Handlers are attached to this setup control instance, so each form gets its own
			// wiring.
			onTheFlySetupControl.TextChanged += OnTheFlySetupControl_TextChanged;
			return onTheFlyForm;
		}
		#endregion Context Menu

		/// <summary> Sets the focus to the editor of the item with the given key.</summary>
		private void SetFocusToSelectedItem( object key )
		{
			// Select item only for int key
			if (key is int)
			{
				// Only int keys are matched. Lines whose definition rows are deleted or detached
				// are skipped, since reading their key would fail.
				foreach ( DisplayLine line in _fieldRows )
				{
					if ( line.CustomFieldRowView.Row.RowState != DataRowState.Detached && line.CustomFieldRowView.Row.RowState != DataRowState.Deleted )
					{
						object controlKey = line.CustomFieldRowView[CustomFieldEntity.CustomFieldKey];
						if (key.Equals(controlKey))
						{
							line.Editor.Focus();
						}
					} // if - row is not detached
				} // foreach loop
			}
		} // private void SetFocusToSelectedItem method


		/// <summary>
		/// Does nothing if another handler already cancelled the close.
		/// </summary>
		private void OnTheFlyForm_Closing( object sender, CancelEventArgs e )
		{
			if ( !e.Cancel )
			{
				DropDownListForm onTheFlyForm = (DropDownListForm)sender;
				IOnTheFlyControl setupControl = onTheFlyForm.OnTheFlyControl;
				e.Cancel = !setupControl.Save( true );
			}
		}
		#endregion Design Mode Features

		/// <summary>
		/// used specifically for the setup item for BasicQuestion
		/// </summary>
		internal bool AutoSpellCheck { get; set; }

		/// <summary>
		/// Binds to a DataSet for one owner table and row. The code first makes sure the owner
		/// table's field definitions for the category are present locally, then binds the
		/// Custom_Field list, then sets the row key.
		/// </summary>
		public void SetDataBinding(DataSet dataSource, string ownerTableName, int rowKey)
		{
			// Forcing the key to -1 makes the RowKey assignment below a change, so values are
			// pulled even when rebinding the same row. For example, rebinding row 42 after 42 goes
			// -1 to 42 and triggers PullValues.
			_rowKey = -1;
			OwnerTableName = ownerTableName;
			if (dataSource != null)
			{
				DataTable customFieldTable = dataSource.Tables["Custom_Field"];

				var filter = string.Format(
					new DataSetExpressionFormatter(),
					"{0:@} = {1} and {2:@} = {3}",
					CustomFieldEntity.TableInformationKey, TableInfo.ForName( _ownerTableName ).TableInformationKey,
					CustomFieldEntity.Category, Category
				);

				// Definitions are fetched only when none exist locally for this table and
				// category; existing local rows are not re-queried here.
				if ( customFieldTable.Select( filter ).Length == 0 )
				{
					DataTable refreshedData = GetOwnerTableCustomFields( ServiceManager.CurrentDataService );

					// remove custom field rows that no longer exist
					SetupFacade.RemoveDeletedRows( customFieldTable, refreshedData, CustomFieldEntity.CustomFieldKey, filter );

					// merge the new data
					DataSetToolsInPractice.RunWithConstraintViolationCheck( () => dataSource.Merge( refreshedData ), dataSource, Formatter.CurrentUICulture );
				}
			}

			// bind the new data source
			SetDataBinding( dataSource, "Custom_Field" );
			RowKey = rowKey;
		} // public void SetDataBinding method
		/// <summary>
		/// May be null. GetOwnerTableCustomFields replaces a null with an empty string when it
		/// runs.
		/// </summary>
		[DefaultValue(null), CanBeNull]
		public string Category { get; set; }

		/// <summary>
		/// True only when a Custom_Value row in error belongs to the actual owner table and the
		/// current row key; errors on other owners' rows are ignored.
		/// </summary>
		public bool HasErrors
		{
			get
			{
				// An unbound control never reports errors.
				if ( _dataSource == null  )
				{
					return false;
				}

				if ( _dataSource.Tables[ "Custom_Value" ].HasErrors )
				{
					var customValueRows = _dataSource.Tables[ "Custom_Value" ].GetErrors();
					foreach ( var customValueRow in customValueRows )
					{
						var tableKey = DataSetTools.GetMostRecentValue<int>( customValueRow, CustomValueEntity.TableInformationKey );
						var rowKey = DataSetTools.GetMostRecentValue<int>( customValueRow, CustomValueEntity.RowKey );

						// Compares against the actual owner table's key, so a template's errors
						// are kept apart from the base table's.
						if ( tableKey == TableInfo.ForName( _actualOwnerTableName ).TableInformationKey && rowKey == _rowKey )
						{
							return true;
						}
					}
				}

				return false;
			}
		}
	}
}
