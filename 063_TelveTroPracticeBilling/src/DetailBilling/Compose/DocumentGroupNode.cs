/*
 * Models one node of a document's group tree: each node has a header, a detail and a footer
 * section, an ordered list of child nodes, and a DataRow that stores its key and display order.
 * Setting Parent moves the node between parents' Nodes lists, links the two rows through
 * DocumentData and takes the parent's document. The document keeps all sections in one flat list,
 * so a non-root node's contained sections are the contiguous run from its header to its footer.
 * Moving, deleting and error checks work on that run, falling back to a recursive walk of the tree
 * when the header or footer is not in the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Common.Log;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
	public class DocumentGroupNode : DocumentControlBase
	{
		private DocumentSection _header;
		private DocumentSection _detail;
		private DocumentSection _footer;
		/// <summary>
		/// Child nodes in list order; MoveSections re-sorts this list by each child's display_order
		/// value after moving sections.
		/// </summary>
		private readonly DocumentGroupNodeCollection _nodes = new DocumentGroupNodeCollection();
		private DocumentGroup _group;
		private DocumentGroupNode _parent;
		private DataRow _row;
		/// <summary>
		/// Set by the document constructor, or copied from the parent whenever Parent is assigned a
		/// non-null value.
		/// </summary>
		private IDocument _document;
		/// <summary>
		/// Set only by DeleteImpl, on this node and on descendant nodes whose sections it removes.
		/// </summary>
		private bool _isDeleted;

		public DocumentGroupNode() {}

		public DocumentGroupNode(IDocument document)
		{
			_document = document;
		}

		public DocumentGroupNode(DocumentGroupNode parent, DocumentGroup group)
		{
			_group = group;
			Parent = parent;	// removes from old parent if exists and adds to new parent
		}

		public override IDocument Document
		{
			get { return _document; }
		}

		public DocumentSection Header
		{
			get { return _header; }
			// The setter writes the back-reference into the section, so a null value throws when
			// GroupNode is assigned.
			set {
				if (_header != value) {
					_header = value;
					_header.GroupNode = this;
				}
			}
		}

		public DocumentSection Detail
		{
			get { return _detail; }
			set {
				if (_detail != value) {
					_detail = value;
					_detail.GroupNode = this;
				}
			}
		}

		public DocumentSection Footer
		{
			get { return _footer; }
			set {
				if (_footer != value) {
					_footer = value;
					_footer.GroupNode = this;
				}
			}
		}

		public DocumentGroup Group
		{
			get { return _group; }
			set { _group = value; }
		}

		public DocumentGroupNodeCollection Nodes
		{
			get { return _nodes; }
		}

		public DocumentGroupNode Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				// Reassigning the same parent returns early, so the node is not removed and
				// re-added at the end of the parent's list.
				if (_parent == value) return;

				if (_parent != null)
				{
					_parent.Nodes.Remove(this);
					_parent = null;
				}

				if (value != null)
				{
					_parent = value;
					_parent.Nodes.Add(this);
					// Rows are linked only when both exist; clone code sets Parent before Row, so
					// no adoption happens there.
					if (_parent.Row != null && Row != null)
					{
						DocumentData.AdoptDocumentRow(_parent.Row, Row);
					}
					// Replaces any document given to the constructor with the parent's document.
					_document = _parent.Document;
				}
			}
		}

		[XmlIgnore]
		public DataRow Row
		{
			get
			{
				return _row;
			}
			set
			{
				_row = value;
			}
		}

		public object Key
		{
			// Stored in the row's "key" column; with no row the getter returns DBNull.Value and
			// the setter does nothing.
			get { return GetKeyValue(); }
			set { SetKeyValue(value); }
		}

		public bool IsRoot
		{
			// A node with no document is never root.
			get { return _document != null && Equals(_document.GroupTree.Root); }
		}

		public bool IsDetail
		{
			get
			{
				if (Group == null) return false;
				return Group.IsDetail;
			}
		}

		public bool IsOnlyChild
		{
			get { return DocumentUtility.NodeIsOnlyChild(this); }
		}

		public int DisplayOrder
		{
			get { return GetDisplayOrder(); }
			set { SetDisplayOrder(value); }
		}

		public DocumentSectionCollection ContainedSections
		{
			get { return GetContainedSections(); }
		}

		public DocumentSectionCollection Sections
		{
			get { return GetSections(); }
		}

		public DocumentFieldCollection Fields
		{
			get { return GetFields(); }
		}

		public bool HasErrors
		{
			get
			{
				return GetHasErrors();
			}
		}

		public bool IsDeleted
		{
			get
			{
				return _isDeleted;
			}
		}

		/// <summary>
		/// Worked example: siblings A, B and C own sections 0-2, 3-5 and 6-8. Moving A by +1
		/// targets B's footer at index 5, giving insert index 6. A's three sections are removed at
		/// 0, which shifts everything left, so 3 is subtracted and they go in at 3, giving B, A, C.
		/// Moving C by -1 targets B's header at 3; removing sections from 6 onward does not shift
		/// index 3, so no adjustment is made.
		/// </summary>
		public void MoveSections(int distance)
		{
			if (IsRoot || distance == 0) return;

			Document.BeginUpdate();
			Document.SuspendLayout();
			try
			{
				int insertIndex = GetMoveSectionsInsertIndex(distance);
				// -1 means the clamped target is this node itself, for example when moving the
				// first child upward.
				if (insertIndex < 0) return;
				List<DocumentSection> sections = GetContainedSectionsFromDocument();
				if (sections.Count == 0) return;
				int index = sections[0].GetIndex();
				Document.Sections.RemoveRange(index, sections.Count);
				if (distance > 0)
				{
					insertIndex -= sections.Count;
				}
				Document.Sections.InsertRange(insertIndex, sections);
			}
			finally
			{
				Document.ResumeLayout(true);
				Document.EndUpdate();
			}

			// Sorting reads display_order from the rows, not section positions, so the children's
			// list order changes only as far as those values differ.
			Parent.Nodes.SortByDisplayOrder();
		}

		public DocumentGroupNode Clone()
		{
			return CloneWithParentRecursive(null);
		}

		public void Delete()
		{
			if (IsDeleted) return;
			if (IsRoot) return;	// cannot delete root node
			if (_document == null) return;
			_document.SuspendLayout();
			_document.BeginUpdate();
			try
			{
				// Runs before sections are removed, while the node is still counted as the only
				// child.
				PrepareForDeletion();
				DeleteImpl();
			}
			finally
			{
				_document.ResumeLayout(true);
				_document.EndUpdate();
			}
		}

		public DocumentSection GetSectionByType(DocumentSectionType type)
		{
			switch (type)
			{
			case DocumentSectionType.Header:
				return Header;
			case DocumentSectionType.Detail:
				return Detail;
			case DocumentSectionType.Footer:
				return Footer;
			default:
				return null;
			}
		}

		/// <summary>
		/// True when this node's group level equals the level of the group of groupNode's current
		/// parent. False for itself, for null, for a node with no parent, and when either group is
		/// missing.
		/// </summary>
		public bool CanParent(DocumentGroupNode groupNode)
		{
			if (Group == null) return false;
			if (this == groupNode) return false;
			return groupNode != null &&
				   (groupNode.Parent != null && 
				   (groupNode.Parent.Group != null && 
				   (Group.Level == groupNode.Parent.Group.Level)));
		}

		public DocumentField GetFirstSelectableField()
		{
			// Skips hidden sections and sections with empty bounds.
			foreach (DocumentSection section in ContainedSections)
			{
				if (!section.Visible) continue;
				if (section.Bounds.IsEmpty) continue;
				DocumentField field = section.GetFirstSelectableField();
				if (field != null) return field;
			}
			return null;
		}

		protected override void ProcessHeightChange(float change)
		{
			// Height changes bubble up: each non-root node adds the change to its parent's height,
			// and the root triggers a full document layout.
			if (IsRoot)
			{
				Document.PerformLayout();
			}
			else
			{
				Parent.Height += change;
			}
		}

		private bool GetHasErrors()
		{
			List<DocumentSection> sections = ContainedSections;
			DocumentSection sectionWithError = sections.Find(delegate(DocumentSection section){ return section.HasErrors ; });
			return sectionWithError != null;
		}

		private void PrepareForDeletion()
		{
			// When this is the parent's only child, a sibling is created through the group tree
			// and its sections are hidden, so the parent still has a child after this one goes.
			if (IsOnlyChild)
			{
				DocumentGroupNode sibling = _document.GroupTree.CreateNodeSibling(this);
				sibling.ContainedSections.ForEach(delegate(DocumentSection s) { s.Hide(); });
			}
		}

		private void DeleteImpl()
		{
			// Includes descendants' sections, so one deletion removes the node's whole
			// header-to-footer run.
			DocumentSectionCollection sections = ContainedSections;
			if (sections.Count > 0)
			{
				// Starts empty so the first section's bounds seed the union; the union is then
				// redrawn once.
				RectangleF invalidateRect = RectangleF.Empty;
				foreach (DocumentSection section in sections)
				{
					if (invalidateRect.IsEmpty)
					{
						invalidateRect = section.Bounds;
					}
					else
					{
						invalidateRect = RectangleF.Union(invalidateRect, section.Bounds);
					}
					// Sections owned by descendants get their rows deleted here. The _isDeleted
					// check stops a descendant owning up to three sections from having its row
					// deleted more than once.
					if (!section.GroupNode.Equals(this) &&
						!section.GroupNode._isDeleted)
					{
						section.GroupNode.Row.Delete();
						section.GroupNode._isDeleted = true;
					}
				}
				Document.Invalidate(invalidateRect);

				int headerIndex = Header.GetIndex();
				// If the header is not found in the document, the method returns without removing
				// the node from its parent or deleting its row.
				if (headerIndex == -1) return;
				_document.Sections.RemoveRange(headerIndex, sections.Count);
			}
			// Skips removing the node from a parent that is already marked deleted.
			if (!Parent.IsDeleted) Parent.Nodes.Remove(this);
			Row.Delete();
			_isDeleted = true;
		}

		private int GetDisplayOrder()
		{
			if (_row == null) return 0;
			object value = _row["display_order"];
			// The cast requires the column to hold a boxed Int32; DBNull counts as 0.
			return value != DBNull.Value ? (int)value : 0;
		}

		private void SetDisplayOrder(int value)
		{
			if (_row == null) return;
			_row["display_order"] = value;
		}

		private object GetKeyValue()
		{
			if (_row == null) return DBNull.Value;
			object value = _row["key"];
			return value;
		}

		private void SetKeyValue(object value)
		{
			if (_row == null) return;
			_row["key"] = value;
		}

		private List<DocumentSection> GetContainedSectionsFromDocument()
		{
			// Example: header at 4 and footer at 9 yields the 6 sections 4 to 9. A missing or
			// reversed pair, or a range past the list end, yields an empty list.
			int startIndex = Header.GetIndex();
			int lastIndex = Footer.GetIndex();
			if (startIndex == -1 || lastIndex == -1) return new List<DocumentSection>(0);
			if (lastIndex < startIndex) return new List<DocumentSection>(0);
			List<DocumentSection> sections;
			try
			{
				sections = Document.Sections.GetRange(startIndex, lastIndex - startIndex + 1);
			}
			catch (ArgumentOutOfRangeException ex)
			{
				Logger.Info(ex);
				return new List<DocumentSection>(0);
			}
			return sections;
		}

		private DocumentSectionCollection GetContainedSections()
		{
			DocumentSectionCollection sections = new DocumentSectionCollection();
			// The root always takes the recursive branch, because HeaderAndFooterInDocument
			// returns false for it.
			if (Document != null &&
				Document.Sections.Count > 0 &&
				HeaderAndFooterInDocument())
			{
				sections.AddRange(GetContainedSectionsFromDocument());
			}
			else
			{
				List<DocumentSection> foundSections = new List<DocumentSection>();
				GetContainedSectionsRecursive(this, foundSections);
				sections.AddRange(foundSections);
			}
			return sections;
		}

		private bool HeaderAndFooterInDocument()
		{
			if (IsRoot) return false;
			if (Header == null || Footer == null) return false;
			int startIndex = Header.GetIndex();
			int lastIndex = Footer.GetIndex();
			if (startIndex == -1 || lastIndex == -1) return false;
			return true;
		}

		/// <summary>
		/// Adds the header, then the detail for detail groups or each child's sections otherwise,
		/// then the footer, matching the order sections take in the document.
		/// </summary>
		private static void GetContainedSectionsRecursive(DocumentGroupNode node, ICollection<DocumentSection> sections)
		{
			if (node == null) return;
			if (node.Header != null) sections.Add(node.Header);
			if (node.IsDetail)
			{
				if (node.Detail != null) sections.Add(node.Detail);
			}
			else
			{
				foreach (DocumentGroupNode child in node.Nodes)
				{
					GetContainedSectionsRecursive(child, sections);
				}
			}
			if (node.Footer != null) sections.Add(node.Footer);
		}

		private int GetMoveSectionsInsertIndex(int distance)
		{
			// Example: with 3 children, the node at index 2 moved by +5 is clamped to index 2,
			// which equals its own index, so -1 is returned.
			int nodeIndex = Parent.Nodes.IndexOf(this);
			int otherNodeIndex = nodeIndex + distance;
			if (otherNodeIndex < 0)
				otherNodeIndex = 0;
			else if (otherNodeIndex > Parent.Nodes.Count - 1) otherNodeIndex = Parent.Nodes.Count - 1;
			if (nodeIndex == otherNodeIndex) return -1;
			DocumentGroupNode otherNode = Parent.Nodes[otherNodeIndex];
			// Moving down inserts after the other node's footer; moving up inserts at the other
			// node's header.
			DocumentSection otherSection = distance > 0 ? otherNode.Footer : otherNode.Header;
			int distToSection = Equals(otherSection, otherNode.Footer) ? 1 : 0;	// insert after last section
			return otherSection.GetIndex() + distToSection;
		}

		/// <summary>
		/// Only this node's own three sections, unlike ContainedSections, which also includes
		/// descendants.
		/// </summary>
		private DocumentSectionCollection GetSections()
		{
			DocumentSectionCollection sections = new DocumentSectionCollection();
			if (Header != null) sections.Add(Header);
			if (Detail != null) sections.Add(Detail);
			if (Footer != null) sections.Add(Footer);
			return sections;
		}

		private DocumentFieldCollection GetFields()
		{
			DocumentFieldCollection allFields = new DocumentFieldCollection();
			foreach (DocumentSection section in GetSections())
			{
				allFields.AddRange(section.Fields);
			}
			return allFields;
		}

		/// <summary>
		/// The clone is attached to the given parent, or to this node's parent at the top level.
		/// Its row is cloned into the same table under the new parent's row, its sections are
		/// freshly created from the layout, and their visibility is copied. Only the first child is
		/// cloned at each level, so the copy holds a single chain of descendants.
		/// </summary>
		private DocumentGroupNode CloneWithParentRecursive(DocumentGroupNode parent)
		{
			DocumentGroupNode newNode = new DocumentGroupNode(_document);
			newNode.Group = Group;
			newNode.Bounds = Bounds;

			newNode.Parent = parent ?? Parent;	// set before creating a row
			// Reads newNode.Parent.Row, which is why Parent is assigned first; Row.Table needs
			// this node to have a row.
			newNode.Row = DocumentData.CloneDocumentRow(Row.Table, newNode.Parent.Row);

			newNode.Detail = Document.Layout.CreateDetail(Group);
			newNode.Header = Document.Layout.CreateHeader(Group);
			newNode.Footer = Document.Layout.CreateFooter(Group);

			// Detail nodes show only their detail section; group nodes show only header and
			// footer.
			if (IsDetail)
			{
				newNode.Detail.Visible = Detail.Visible;
				newNode.Header.Visible = false;
				newNode.Footer.Visible = false;
			}
			else
			{
				newNode.Detail.Visible = false;
				newNode.Header.Visible = Header.Visible;
				newNode.Footer.Visible = Footer.Visible;
			}

			if (Nodes.Count > 0)
			{
				Nodes[0].CloneWithParentRecursive(newNode);
			}

			return newNode;
		}
	}

	public class DocumentGroupNodeCollection : List<DocumentGroupNode>
	{
		public void SortByDisplayOrder()
		{
			Sort(CompareByDisplayOrder);
		}

		/// <summary>
		/// Orders ascending by display_order; equal values compare as 0, and List.Sort does not
		/// keep their original order.
		/// </summary>
		private static int CompareByDisplayOrder(DocumentGroupNode first, DocumentGroupNode second)
		{
			if (first.DisplayOrder > second.DisplayOrder) return 1;
			if (first.DisplayOrder < second.DisplayOrder) return -1;
			return 0;
		}
	}
}
