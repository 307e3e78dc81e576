/*
 * Builds and lays out a billing document from a DocumentData set. LoadFromDocumentData rebuilds
 * the groups from the data's group table and restores margins, page size and section layout from
 * serialized properties. It then walks the data tables from the top-level group down, creating a
 * DocumentGroupNode per row and appending its sections in reading order. PerformLayout then stacks
 * the visible sections vertically and numbers the group nodes. Three counters gate the work: while
 * initializing, layout and invalidation are ignored; while layout is suspended, PerformLayout does
 * nothing; while updating, invalidated areas are merged and the DocumentInvalidated event waits
 * for the last EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
	internal class Document : IDocument, ISupportInitialize
	{
		private readonly DocumentLayout _layout = new DocumentLayout();
		private readonly DocumentGroupCollection _groups = new DocumentGroupCollection();
		private readonly DocumentGroupTree _groupTree;
		private readonly DocumentSectionCollection _sections = new DocumentSectionCollection();
		private readonly PageMargins _pageMargins = new PageMargins();
		/// <summary>
		/// The instance passed to LoadFromDocumentData is kept as is; the previous one is cleared
		/// first by Initialize.
		/// </summary>
		private DocumentData _data = new DocumentData();
		private System.Collections.ObjectModel.ReadOnlyCollection<string> _summaryValueNames;
		private SizeF _pageSize;
		/// <summary>
		/// Union of the areas invalidated since the last DocumentInvalidated event; an empty size
		/// means nothing is pending.
		/// </summary>
		private RectangleF _invalidatedRectangle;
		/// <summary>
		/// Nesting counters; each matching End or Resume call lowers its counter by one but never
		/// below zero, so unmatched calls cannot drive them negative.
		/// </summary>
		private int _suspendLayoutCount;
		private int _initializingCount;
		private int _updatingCount;

		public Document()
		{
			_groupTree = new DocumentGroupTree(this);
		}

		public IDocumentLayout Layout
		{
			get { return _layout; }
		}

		public DocumentGroupCollection Groups
		{
			get { return _groups; }
		}

		public DocumentGroupTree GroupTree
		{
			get { return _groupTree; }
		}

		public DocumentSectionCollection Sections
		{
			get { return _sections; }
		}

		public DocumentFieldCollection Fields
		{
			get { return GetAllFields(); }
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<string> SummaryValueNames
		{
			get
			{
				// Built on the first read and kept for the life of this object.
				if (_summaryValueNames == null)
					_summaryValueNames = DocumentGroupNodeSummary.BuildSummaryValueNamesList(this).AsReadOnly();
				return _summaryValueNames;
			}
		}

		public PageMargins PageMargins
		{
			get { return _pageMargins; }
		}

		public SizeF PageSize
		{
			get { return _pageSize; }
			protected set { _pageSize = value; }
		}

		public DocumentData Data
		{
			get { return _data; }
		}

		public void PerformLayout()
		{	
			// Layout is skipped during BeginInit/EndInit or while suspended, so callers must run
			// PerformLayout or ResumeLayout(true) afterwards to get tops and display orders set.
			if (_initializingCount > 0)
				return;
			if (_suspendLayoutCount > 0)
				return;
			// Any invalidation raised while section tops change is merged and reported once, at
			// EndUpdate.
			BeginUpdate();
			try
			{
				DocumentGroupNode lastGroup = null;
				var numberedGroups = new HashSet<DocumentGroupNode>();
				var displayOrder = 0;
				// Sections of height 10, 20 (hidden) and 15 get tops 0, 10 and 10; the running top
				// ends at 25.
				var lastSectiontop = 0.0f;
				foreach (var section in _sections)
				{
					// if section is not visible set the top attribute lazily but don't do calculations or increment the section base
					if(!section.Visible)
					{
						section.Top = lastSectiontop; // try not to break the area underneath.
						continue;
					}
					// A parent node's footer follows its children's sections, so a node gets a
					// display order only at its first visible section. Order numbers start at 0 and count
					// visible nodes only.
					if (!section.GroupNode.Equals(lastGroup) && numberedGroups.Add(section.GroupNode))
					{
						section.GroupNode.DisplayOrder = displayOrder++;
						lastGroup = section.GroupNode;
					}
					section.Top = lastSectiontop;
					lastSectiontop += section.Height;
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		public void SuspendLayout()
		{
			_suspendLayoutCount++;
		}

		public void ResumeLayout(bool performLayout)
		{
			// With nested suspends, passing true still does nothing until the outermost call,
			// because PerformLayout checks the count.
			_suspendLayoutCount = Math.Max(0, _suspendLayoutCount - 1);
			if (performLayout)
				PerformLayout();
		}

		public void BeginUpdate()
		{
			_updatingCount++;
		}

		public void EndUpdate()
		{
			_updatingCount = Math.Max(0, _updatingCount - 1);


			// Raises the pending invalidation only once the count is zero and an area is pending.
			InvokeDocumentInvalidated();
		}

		public void Invalidate(RectangleF rectangle)
		{
			if (_initializingCount > 0)
				return;
			// Empty areas are dropped; the first non-empty area starts the union and later ones
			// enlarge it, e.g. (0,0,10,10) then (20,0,5,5) gives (0,0,25,10).
			if (rectangle.Size.IsEmpty)
				return;
			if (_invalidatedRectangle.Size.IsEmpty)
				_invalidatedRectangle = new RectangleF(rectangle.Location, rectangle.Size);
			else
				_invalidatedRectangle = RectangleF.Union(_invalidatedRectangle, rectangle);
			InvokeDocumentInvalidated();
		}

		public event EventHandler<DocumentInvalidatedEventArgs> DocumentInvalidated;

		public void BeginInit()
		{
			_initializingCount++;
		}

		/// <summary>
		/// Ending initialization neither lays out nor raises an event; areas invalidated meanwhile
		/// were discarded, not queued.
		/// </summary>
		public void EndInit()
		{
			_initializingCount = Math.Max(0, _initializingCount - 1);
		}

		public void LoadFromDocumentData(DocumentData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			Initialize();

			_data = data;

			// Both are released in finally, so layout and one combined invalidation still happen
			// if loading throws; ResumeLayout(true) runs before EndUpdate, so invalidations from
			// layout are held until the outer EndUpdate.
			BeginUpdate();
			SuspendLayout();
			try
			{
				// create document groups
				LoadDocumentGroupsFromDataGroups();

				// load document properties

				var pageMarginsSerializedString = _data.IDocument_Properties.GetPropertyValue("PageMargins");
				var pageSizeSerializedString = _data.IDocument_Properties.GetPropertyValue("PageSize");
				var layoutSerializedString = _data.IDocument_Properties.GetPropertyValue("Layout");

				var pageMargins = (PageMargins) ReportDocumentHelper.GetObjectFromSerializedString(pageMarginsSerializedString, typeof (PageMargins));
				var pageSize = (SizeF) ReportDocumentHelper.GetObjectFromSerializedString(pageSizeSerializedString, typeof (SizeF));
				var layout = (IDocumentLayout) ReportDocumentHelper.GetObjectFromSerializedString(layoutSerializedString, typeof (DocumentLayout));

				// The readonly margins instance is updated field by field instead of replaced.
				_pageMargins.Left = pageMargins.Left;
				_pageMargins.Top = pageMargins.Top;
				_pageMargins.Right = pageMargins.Right;
				_pageMargins.Bottom = pageMargins.Bottom;
				_pageSize = new SizeF(pageSize.Width, pageSize.Height);

				_layout.Clear();
				foreach (var definition in layout.SectionDefinitions)
				{
					// Each saved definition is re-bound to the live DocumentGroup with the same
					// name.
					_layout.AddSection(definition.Section, Groups.FindByName(definition.GroupName), definition.SectionType);
				}

				// create document sections
				LoadDocumentData();
			}
			finally
			{
				ResumeLayout(true);
				EndUpdate();
			}
		}

		private void OnDocumentInvalidated(DocumentInvalidatedEventArgs e)
		{
			if (DocumentInvalidated != null)
				DocumentInvalidated(this, e);
		}

		private bool Updating
		{
			get { return _updatingCount > 0; }
		}

		/// <summary>
		/// Clears the current data object too, so calling this before _data is reassigned also
		/// empties the previous DocumentData.
		/// </summary>
		protected void Initialize()
		{
			_data.Clear();
			_sections.Clear();
			_groups.Clear();
			_layout.Clear();
		}

		protected void LoadDocumentGroupsFromDataGroups()
		{
			foreach (var group in _data.GroupTable)
				AddDocumentGroup(group);
			// Sorting happens once, after every group from the table has been added.
			_groups.SortByLevel();
		}

		private void AddDocumentGroup(DocumentData.Group group)
		{
			var documentGroup = new DocumentGroup();
			documentGroup.Document = this;
			documentGroup.Name = group.GroupByTableName;
			documentGroup.Level = group.GroupByLevel;
			documentGroup.IsDetail = group.IsDetail;
			_groups.Add(documentGroup);
		}

		private void InvokeDocumentInvalidated()
		{
			// While initializing or updating the event is held back; the pending area is reset
			// only after the handlers have run.
			if (_initializingCount > 0)
				return;
			if (Updating)
				return;
			if (_invalidatedRectangle.Size.IsEmpty)
				return;
			OnDocumentInvalidated(new DocumentInvalidatedEventArgs(_invalidatedRectangle));
			_invalidatedRectangle = RectangleF.Empty;
		}

		private void LoadDocumentData()
		{
			try
			{
				ReportDocumentHelper.BeginLoadDataSet(_data);
				try
				{
					var topLevelGroup = _data.GroupTable.GetTopLevelGroup();
					if (topLevelGroup != null)
					{
						// Top-level rows are ordered by their display_order column; the empty
						// filter keeps all current rows.
						var dataView = new DataView(topLevelGroup.GetTable(), string.Empty, "display_order",
						                            DataViewRowState.CurrentRows);
						RecursiveLoadByDocumentDataView(dataView, _groupTree.Root);
					}
				}
				finally
				{
					ReportDocumentHelper.EndLoadDataSet(_data);
				}
			}
			catch (ConstraintException exception)
			{
				// Constraint violations while loading are rethrown as ApplicationException with a
				// localized prompt, keeping the original as the inner exception.
				throw new ApplicationException(BillingStrings.Compose_CouldNotCreateDataPrompt, exception);
			}
		}

		private void RecursiveLoadByDocumentDataView(DataView view, DocumentGroupNode parent)
		{
			// The group is found by the view's table name, so each data table must be registered
			// in GroupTable under its group-by table name.
			var group = _data.GroupTable.FindByGroupByTableName(view.Table.TableName);
			var groupData = _groups.FindByName(group.GroupByTableName);
			foreach (DataRowView rowView in view)
			{
				var groupNode = new DocumentGroupNode(parent, groupData);
				groupNode.Row = rowView.Row;
				groupNode.Detail = _layout.CreateDetail(groupData);
				groupNode.Header = _layout.CreateHeader(groupData);
				groupNode.Footer = _layout.CreateFooter(groupData);

				groupNode.Detail.Initialize(null, null, null);
				groupNode.Header.Initialize(null, null, null);
				groupNode.Footer.Initialize(null, null, null);

				// A detail group is a leaf and adds header, detail and footer consecutively; any
				// other group adds its header, then every child row's sections through the
				// relation to the next group, then its footer, so Sections ends up in
				// top-to-bottom reading order.
				if (group.IsDetail)
				{
					_sections.Add(groupNode.Header);
					_sections.Add(groupNode.Detail);
					_sections.Add(groupNode.Footer);
				}
				else
				{
					_sections.Add(groupNode.Header);
					var viewName = DocumentData.GetRelationName(group.GroupByTableName, group.GetNextGroup().GroupByTableName);
					var childView = rowView.CreateChildView(viewName);
					childView.Sort = "display_order";
					RecursiveLoadByDocumentDataView(childView, groupNode);
					_sections.Add(groupNode.Footer);
				}
				// Runs after the recursion, so child heights have already been added to this node
				// before its own sections are counted and the total is passed up.
				SetgroupNodeHeights(groupNode);
			}
		}

		/// <summary>
		/// Adds each present section's height to the node, then the node's whole height to its
		/// parent; e.g. header 10, detail 5 and footer 8 on a leaf starting at 0 give 23, and the
		/// parent grows by 23.
		/// </summary>
		private static void SetgroupNodeHeights(DocumentGroupNode groupNode)
		{
			if (groupNode.Detail != null)
				groupNode.Height = groupNode.Height + groupNode.Detail.Height;
			if (groupNode.Header != null)
				groupNode.Height = groupNode.Height + groupNode.Header.Height;
			if (groupNode.Footer != null)
				groupNode.Height = groupNode.Height + groupNode.Footer.Height;
			if (groupNode.Parent != null)
				groupNode.Parent.Height = groupNode.Parent.Height + groupNode.Height;
		}

		/// <summary>
		/// Builds a new collection on every call by concatenating each section's fields in section
		/// order.
		/// </summary>
		private DocumentFieldCollection GetAllFields()
		{
			var fields = new DocumentFieldCollection();
			foreach (DocumentSection section in Sections)
				fields.AddRange(section.Fields);
			return fields;
		}
	}
}
