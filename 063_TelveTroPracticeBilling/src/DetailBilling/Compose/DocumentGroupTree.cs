/*
 * Wraps a document's root group node and edits the document's flat section list to match
 * group-tree operations. Queries scan Document.Sections or a node's ContainedSections for header
 * sections whose node carries a given group. Moves and clones remove and insert a node's run of
 * contained sections, starting at its header's index. TransferNode and CreateNodeSibling suspend
 * layout and updates around their edits and always resume both. TransferNode first calls
 * PrepareParentForRemovalOfChild, which clones a hidden sibling when the moved node is its
 * parent's only child. Deletion climbs upward, deleting every ancestor that has the doomed node as
 * its sole child.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    public class DocumentGroupTree
    {
        /// <summary>
        /// Built once from the constructor's document; Document and Root both read through it.
        /// </summary>
        private readonly DocumentGroupNode _root;
        public DocumentGroupTree(IDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            _root = new DocumentGroupNode(document);
        }

        public IDocument Document
        {
            get { return _root.Document; }
        }
        public DocumentGroupNode Root
        {
            get { return _root; }
        }

        /// <summary>
        /// Walks every section in document order, so the result follows document order; it is empty
        /// rather than null when nothing matches.
        /// </summary>
        public List<DocumentGroupNode> GetNodesWithGroup(DocumentGroup group)
        {
            if (group == null) { throw new ArgumentNullException("group"); }

            var nodes = new List<DocumentGroupNode>();
            foreach (var section in Document.Sections)
            {
                // Only header sections count, so a node's detail and footer sections, which share
                // the same GroupNode, don't add it a second time.
                if (section.GroupNode != null &&
                    (section.Type == DocumentSectionType.Header) &&
                    section.GroupNode.Group.Equals(group))
                {
                    nodes.Add(section.GroupNode);
                }
            }

            return nodes;
        }
	    /// <summary>
	    /// Unlike GetNodesWithGroup, this searches only the sections inside parent, and it skips
	    /// parent's own node.
	    /// </summary>
	    public static List<DocumentGroupNode> GetChildNodesWithGroup(DocumentGroupNode parent, DocumentGroup group)
	    {
		    if (parent == null) { throw new ArgumentNullException("parent"); }
		    if (group == null) { throw new ArgumentNullException("group"); }

		    var nodes = new List<DocumentGroupNode>();
		    // A parent whose group level is equal to or greater than the requested one yields an
		    // empty list at once. For example, parent level 3 with group level 2 returns nothing.
		    // A parent with no group, such as the root, always goes on to the scan.
		    if (parent.Group != null &&
			    parent.Group.Level >= group.Level)
		    {
			    return nodes;
		    }

		    foreach (var section in parent.ContainedSections)
		    {
			    // ContainedSections includes the parent's own header, so the parent is excluded
			    // explicitly.
			    if (section.GroupNode != parent &&
				    section.GroupNode != null &&
				    (section.Type == DocumentSectionType.Header) &&
				    section.GroupNode.Group.Equals(group))
			    {
				    nodes.Add(section.GroupNode);
			    }
		    }

		    return nodes;
	    }
        /// <summary>
        /// Moves node's sections to sit before destination's header or after its footer. The node
        /// becomes destination's child when destination can parent it, and otherwise becomes
        /// destination's sibling under destination's parent.
        /// </summary>
        public void TransferNode(DocumentGroupNode node, DocumentGroupNode destination, bool insertBefore)
        {
            if (node == null) { throw new ArgumentNullException("node"); }
            if (destination == null) { throw new ArgumentNullException("destination"); }

            // Moving a node onto itself or next to its own parent is a no-op.
            if (node == destination || node == destination.Parent)
            {
                return;
            }

            // A node that neither the destination nor its parent can take is left where it is.
            if (!destination.CanParent(node) && !destination.Parent.CanParent(node))
            {
                return;
            }
            
            // Layout and updates stay suspended for the whole edit; the finally block resumes both
            // even if an exception is thrown.
            Document.SuspendLayout();
            Document.BeginUpdate();
            try
            {
                // This runs before the removal because it counts node.Parent.Nodes and clones the
                // node while its sections are still in the document.
                PrepareParentForRemovalOfChild(node);
                // The list is captured before removal, and the same section objects are reinserted
                // later as one block.
                var sectionsToRemove = node.ContainedSections;
                // The removal assumes the node's sections are contiguous, starting at its header,
                // with ContainedSections.Count entries.
                Document.Sections.RemoveRange(node.Header.GetIndex(), sectionsToRemove.Count);

                // We need to know which index to insert the 
                // sections at. If we're inserting before the targeted
                // node, we'll use that node's header's index. Otherwise,
                // we'll use that node's footer's index + 1 (i.e. after).
                int index;
                if (insertBefore)
                {
                    index = destination.Header.GetIndex();
                }
                else
                {
                    index = destination.Footer.GetIndex() + 1;
                }

                // The destination's indexes are read after the removal, so they refer to the
                // shortened list.
                if (index == -1)
                {
                    throw new InvalidOperationException("index == -1");
                }

                // When destination becomes the parent, the index is moved one step inward. With
                // destination's header at 10 and footer at 20, insertBefore gives 11, just after
                // the header. Otherwise it gives 20 + 1 - 1 = 20, just ahead of the footer.
                if (destination.CanParent(node))
                {
                    node.Parent = destination;
                    if (insertBefore)
                    {
                        index++;
                    }
                    else
                    {
                        index--;
                    }
                }
                else if (destination.Parent.CanParent(node))
                {
                    // As a sibling, the index stays as computed, so the block lands right before
                    // destination's header or right after its footer.
                    node.Parent = destination.Parent;
                }
                else
                {
                    // If neither the destination nor its parent can take the node, the method
                    // returned earlier, before any section was removed.
                    return;
                }

                // There could be an inconsistency between index and Document.Sections because
                // the collection isn't up to date.  Ensure that we don't throw an exception.
	            if (index > Document.Sections.Count)
	            {
		            index = Document.Sections.Count;
	            }

                // Reinserts the very section objects that were removed earlier.
                Document.Sections.InsertRange(index, sectionsToRemove);
            }
            finally
            {
                Document.ResumeLayout(performLayout: true);
                Document.EndUpdate();
            }
        }
        /// <summary>
        /// Clones node and inserts the clone's sections after the footer of the parent's last
        /// child, so the new node always ends up last under the parent, whichever child was passed.
        /// Deleted, parentless or root nodes are rejected. The caller receives the clone.
        /// </summary>
        public DocumentGroupNode CreateNodeSibling(DocumentGroupNode node)
        {
            if (node == null) { throw new ArgumentNullException("node"); }
            if (node.IsRoot) { throw new InvalidOperationException("node.IsRoot"); }
            if (node.IsDeleted) { throw new ArgumentException("node.IsDeleted"); }
            if (node.Parent == null) { throw new ArgumentException("node.Parent == null"); }
            if (node.Parent.IsDeleted) { throw new ArgumentException("node.Parent.IsDeleted"); }

            Document.SuspendLayout();
            Document.BeginUpdate();

            DocumentGroupNode thisNode;
            try
            {
                // The last entry of Nodes is used even if it is deleted.
                var lastSibling = node.Parent.Nodes[node.Parent.Nodes.Count - 1];

                var insertionPt = lastSibling.Footer.GetIndex();
                if (insertionPt == -1)
                {
                    throw new InvalidOperationException("insertionPt == -1");
                }

                // The insertion point is just past the last sibling's footer; a footer at 14 gives
                // 15.
                insertionPt++;

                // There could be an inconsistency between insertionPt and Document.Sections because
                // the collection isn't up to date.  Ensure that we don't throw an exception.
                if (insertionPt > Document.Sections.Count)
                {
                    insertionPt = Document.Sections.Count;
                }

                thisNode = node.Clone();

                foreach (var thisSection in thisNode.ContainedSections)
                {
                    var section = thisSection;
                    // Takes the first layout definition whose group name and section type both
                    // match. Without a match, the cloned section keeps whatever visibility the
                    // clone gave it.
                    var matchingLayoutDef = Document.Layout.SectionDefinitions.Find(
                        sd => (sd.GroupName == section.GroupNode.Group.Name) &&
                              (sd.SectionType == section.Type));
                    if (matchingLayoutDef != null)
                    {
                        thisSection.Visible = matchingLayoutDef.Section.Visible;
                    }
                }

                Document.Sections.InsertRange(insertionPt, thisNode.ContainedSections);
            }
            finally
            {
                Document.ResumeLayout(performLayout: true);
                Document.EndUpdate();
            }

            return thisNode;
        }
        /// <summary>
        /// Deletes node together with every ancestor whose only child would otherwise be left
        /// deleted. The climb stops at the root or at an already deleted node.
        /// </summary>
        public static void DeleteNodeBranch(DocumentGroupNode node)
        {
            if (node == null) { throw new ArgumentNullException("node"); }
            DeleteNodeBranchRecursive(node);
        }

        /// <summary>
        /// Returns the parent's non-deleted children, including node itself when it is listed
        /// there. The list is empty for the root, an orphan, or a node whose parent is deleted.
        /// </summary>
        public static List<DocumentGroupNode> GetNodeSiblings(DocumentGroupNode node)
        {
            if (node == null) { throw new ArgumentNullException("node"); }

            var siblings = new List<DocumentGroupNode>();
            if (node.IsRoot)
            {
                return siblings;
            }

            if (node.Parent == null ||
                node.Parent.IsDeleted)
            {
                return siblings;
            }

            siblings.AddRange(node.Parent.Nodes.FindAll(n => !n.IsDeleted));

            return siblings;
        }

        private static void DeleteNodeBranchRecursive(DocumentGroupNode node)
        {
            if (node.IsDeleted || node.IsRoot)
            {
                return;
            }
            if (node.Parent != null)
            {
                // The parent is deleted before the child. For root > A > B where A's only child is
                // B, A goes first (and, if A is also an only child, its parent), then B.
                if (node.Parent.Nodes.Count == 1)
                {
                    DeleteNodeBranchRecursive(node.Parent);
                }
            }
            // Checked again because deleting an ancestor above may already have marked this node
            // deleted.
            if (!node.IsDeleted)
            {
                node.Delete();
            }
        }

        /// <summary>
        /// Acts only when child is the sole child of a live parent: it clones child as a new last
        /// sibling and hides every section of the clone. CreateNodeSibling's own suspend/update
        /// calls then nest inside TransferNode's.
        /// </summary>
        private void PrepareParentForRemovalOfChild(DocumentGroupNode child)
        {
            if (child.IsDeleted) { return; }
            if (child.IsRoot) { return; }
            if (child.Parent == null) { return; }
            if (!child.Parent.IsDeleted && child.Parent.Nodes.Count == 1)
            {
                var sibling = CreateNodeSibling(child);
                if (sibling == null)
                {
                    return;
                }

                foreach (var section in sibling.ContainedSections)
                {
                    // Hide goes through the Visible setter, which also writes the suppress column
                    // of the clone's row.
                    section.Hide();
                }
            }
        }
    }
}
