using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using JetBrains.Annotations;

#nullable enable
namespace TelveTro.Common.Collections 
{
    /// <summary>
    /// An immutable singly-linked list, where each item has a single pointer to the next item in the list, and
    /// where the next-most item of an empty list is null.  This is a discriminated union between a list with an
    /// element, and an empty list.
    /// </summary>
    public struct SinglyLinkedList<TItem> : ICollection<TItem>, ICloneable, IEquatable<SinglyLinkedList<TItem>>
    {
        [CanBeNull]
        private Node _node;


        /// <summary>
        /// Generates a list with the elements of the specified sequence.
        /// </summary>
        public SinglyLinkedList(IEnumerable<TItem> sequence)
        {
            // A default-constructed struct also has a null node, so the empty list and
            // default(SinglyLinkedList<TItem>) are the same value.
            _node = null;

            // Each item is pushed onto the front, so the chain is built in reverse; for (a b c) it
            // holds c->b->a until it is reversed below. This keeps the sequence to one pass with
            // no tail search per item.
            foreach (TItem item in sequence)
                _node = new Node(item, next: _node);

            // Reverse the list in place.
            if (_node != null)
                _node = _node.ReverseDestructively();

            // _node will now be empty, or a pointer to the first item.
        }


        /// <summary>
        /// Generates a list with the specified elements.
        /// </summary>
        /// <param name="sequence">The sequence of items to be set as elements of the list.</param>
        public SinglyLinkedList(params TItem[] sequence)
            : this((IEnumerable<TItem>) sequence)
        {
        }


        /// <summary>
        /// Gets the first item in the list.
        /// </summary>
        public TItem First
        {
            get
            {
                if (_node == null)
                    throw new InvalidOperationException(
                            $"Attempt to retrieve {nameof(First)} of an empty {nameof(SinglyLinkedList<TItem>)}.");

                return _node.First;
            }
            set
            {
                if (_node == null)
                    throw new InvalidOperationException(
                            $"Attempt to set {nameof(First)} of an empty {nameof(SinglyLinkedList<TItem>)}.");

                // Node is a class, so the write goes to the shared node and every list that
                // reaches this node sees the new item.
                _node.First = value;
            }
        }


        /// <summary>
        /// Gets the rest of the list (i.e. the tail after the first item).
        /// </summary>
        public SinglyLinkedList<TItem> Rest
        {
            get
            {
                if (_node == null)
                    throw new InvalidOperationException(
                            $"Attempt to retrieve {nameof(Rest)} of an empty {nameof(SinglyLinkedList<TItem>)}.");

                // The returned list wraps the same next node, so it shares its nodes with this
                // list and a destructive change to either is seen by both.
                return new SinglyLinkedList<TItem>(_node.Next);
            }
            set
            {
                if (_node == null)
                    throw new InvalidOperationException(
                            $"Attempt to set {nameof(Rest)} of an empty {nameof(SinglyLinkedList<TItem>)}.");

                // This relinks the shared first node, so every copy of this struct that holds the
                // same head sees the new rest too.
                _node.Next = value._node;
            }
        }


        /// <summary>
        /// Returns whether the list is empty.
        /// </summary>
        public bool IsEmpty => (_node == null);



        #region ICollection<T> Implementation

        /// <summary>
        /// Adds an item to the list destructively, by appending a node at the end of the list.
        /// For an immutable operation, use Prepend.
        /// </summary>
        public void Add (TItem item)
        {
            if (_node == null)
            {
                _node = new Node(item, null);
                return;
            }

            // This walks to the last node and relinks it, so any other list sharing that node
            // gains the item as well.
            _node.AppendDestructively(new Node(item, null));
        }


        /// <summary>
        /// Removes all items from the list (in place), so this list is the empty list.
        /// This clears the list by replacing the first node with a null node.
        /// </summary>
        public void Clear()
        {
            _node = null;
        }


        /// <summary>
        /// Determines whether this list contains the specified item.
        /// </summary>
        public bool Contains(TItem item)
        {
            EqualityComparer<TItem> comparer = EqualityComparer<TItem>.Default;
            // Items are matched by the default equality comparer for TItem.
            return !Member(x => comparer.Equals(item, x)).IsEmpty;
        }


        /// <summary>
        /// Copies the elements of the List to an array, starting at a particular array index.
        /// </summary>
        public void CopyTo(TItem[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));

            if (arrayIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(arrayIndex));

            // Count walks the whole chain, so this check costs one extra full pass before the
            // copy.
            if (Count > (array.Length - arrayIndex))
                throw new ArgumentException($"The number of elements in the {nameof(SinglyLinkedList<TItem>)} is greater than the available space from {nameof(arrayIndex)} to the end of the destination array.");

            for (Node node = _node; node != null; node = node.Next)
                array[arrayIndex++] = node.First;
        }


        /// <summary>
        /// Removes the first occurrence of a specific object from this list.
        /// </summary>
        public bool Remove(TItem item)
        {
            // A removal always returns a different head node than before, because removal rebuilds
            // the prefix up to the match, so comparing heads tells whether an item was removed.
            Node startNode = _node;

            EqualityComparer<TItem> comparer = EqualityComparer<TItem>.Default;
            // Assigning to this replaces only this struct's head; other copies still hold the
            // original chain, which the new list may share as a suffix.
            this = this.Remove(x => comparer.Equals(item, x),
                                count: 1);

            // If nothing matched, Remove returns this unchanged and the head is the same
            // reference, giving false.
            return (_node != startNode);
        }


        /// <summary>
        /// Gets the number of elements contained in the ICollection&lt;T&gt;.
        /// </summary>
        public int Count
        {
            get
            {
                int length = 0;
                for (SinglyLinkedList<TItem> remainder = this;
                        !remainder.IsEmpty;
                        remainder = remainder.Rest)
                    length++;

                return length;
            }
        }


        /// <summary>
        /// Gets a value indicating whether this list is read-only.
        /// </summary>
        public bool IsReadOnly => false;

        #endregion


        #region Single Item Collection Operations

        /// <summary>
        /// Artificial essential predicate "member".
        /// Search this list for the first item satsifying the specified predicate function.
        /// Return the list, if found, or the empty list, if not.
        /// </summary>
        private SinglyLinkedList<TItem> Member(Func<TItem, bool> predicate)
        {
            SinglyLinkedList<TItem> list = this;

            // Pop here acts on the local copy only, so this list itself is not advanced.
            while (!list.IsEmpty && !predicate(list.First))
                list.Pop();

            return list;
        }


        /// <summary>
        /// Creates a new list consisting of item followed by the items of this instance (LIST)
        /// </summary>
        public SinglyLinkedList<TItem> Prepend(TItem item)
        {
            // The new node points at the existing head, so the result shares all of this list's
            // nodes and this list is left as it was.
            return new SinglyLinkedList<TItem>(new Node(item, _node));
        }


        /// <summary>
        /// Removes and returns the first item in the list.
        /// </summary>
        /// <remarks>
        /// This method is different from the Rest, which does NOT mutate the list.
        /// </remarks>
        public TItem Pop()
        {
            if (_node == null)
                throw new InvalidOperationException("Attempt to Pop empty list.");

            // First is read before the head moves; reading it after would return the second item.
            TItem result = First;
            _node = _node.Next;

            return result;
        }
        
        
        /// <summary>
        /// Pushes an item into the specified list.
        /// </summary>
        public void Push(TItem item)
        {
            _node = new Node(item, _node);
        }

        #endregion


        #region Multiple Item Collection Operations

        /// <summary>
        /// Appends the tail to this list, returning a new list.
        /// </summary>
        public SinglyLinkedList<TItem> Append(SinglyLinkedList<TItem> tail)
        {
            return Append(this, tail);
        }


        /// <summary>
        /// Appends list in list-of-lists order.
        /// The result is immutable, but may include elements of the latter lists.
        /// </summary>
        public static SinglyLinkedList<TItem> Append(params SinglyLinkedList<TItem>[] lists)
        {
            if (lists.Length == 0)
                return default(SinglyLinkedList<TItem>);

            if (lists.Length == 1)
                return lists[0];

            // The last list is used as it is and never copied, so the result shares its nodes with
            // that argument.
            SinglyLinkedList<TItem> result = lists[lists.Length - 1];

            // Work backwards through the list, to avoid starting with a copy.
            for (int i = lists.Length - 2; i >= 0; i--)
            {
                // Each earlier list is cloned before its last node is relinked, so the callers'
                // lists are not changed; for (a b) (c) (d e) the result is copies of a,b,c
                // followed by the original d,e nodes.
                SinglyLinkedList<TItem> cloneList = lists[i].Clone();
                cloneList.AppendDestructively(result);
                result = cloneList;
            }

            return result;
        }


        /// <summary>
        /// Substitutes newItem for items satisfying the specified predicate.
        /// The items may be substituted for other items, and the result is immutable, but may include elements of the original list.
        /// Optionally, only the first count occurrences are substituted.
        /// </summary>
        public SinglyLinkedList<TItem> Substitute(TItem newItem, Func<TItem, bool> predicate, int? count = null)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            // A null count means every match; a count of zero or less, or an empty list, returns
            // this list with its head node unchanged.
            if ((count <= 0) || (_node == null))
                return this;

            // Accumulate in reverse.
            // The portions of the list that are not substituted will continue to exist as a
            // suffix of the new list.

            Node remainder = _node;
            Node reversedResult = null;
            for ( ; ; )
            {
                Node searchNode = remainder;
                while ((searchNode != null) && !predicate(searchNode.First))
                    searchNode = searchNode.Next;

                if (searchNode == null)
                    break;

                // Items before the match are copied in reverse onto the result, because only the
                // changed prefix may be rebuilt; the untouched suffix is shared.
                while (remainder != searchNode)
                {
                    Trace.Assert(remainder != null);

                    reversedResult = new Node(remainder.First, reversedResult);
                    remainder = remainder.Next;
                }

                reversedResult = new Node(newItem, reversedResult);
                // The matched node is skipped; its replacement was pushed just above.
                remainder = remainder.Next;

                // Decrementing a nullable keeps it null, so without a count the loop runs until no
                // more matches are found.
                if (count != null)
                {
                    count--;
                    if (count == 0)
                        break;
                }
            }

            Node resultNode = remainder;
            if (reversedResult != null)
            {
                // Link the new portion to the suffix, and reverse.
                resultNode = reversedResult.ReverseDestructively();
                // After reversing, reversedResult is the tail of the rebuilt prefix, so linking it
                // to remainder joins the new nodes to the shared suffix. For (1 2 3 4) with 2
                // replaced by x and count 1, the new nodes 1 and x are followed by the original 3
                // and 4.
                reversedResult.Next = remainder;
            }

            return new SinglyLinkedList<TItem>(resultNode);
        }


        /// <summary>
        /// Removes up to count items from the list, of which predicate is true.
        /// The result is immutable, but may include elements of the original list.
        /// </summary>
        public SinglyLinkedList<TItem> Remove (Func<TItem, bool> predicate, int? count = null)
        {
            if (predicate == null)
                throw new ArgumentNullException (nameof (predicate));
            // Same limits as Substitute: a null count removes every match, and a count of zero or
            // less or an empty list returns this.
            if ((count <= 0) || (_node == null))
                return this;

            // Accumulate in reverse.
            // The portions of the list that are not removed will continue to exist as a
            // suffix of the new list.

            Node remainder = _node;
            Node reversedResult = null;
            for ( ; ; )
            {
                Node searchNode = remainder;
                while ((searchNode != null) && !predicate (searchNode.First))
                    searchNode = searchNode.Next;

                if (searchNode == null)
                    break;

                while (remainder != searchNode)
                {
                    Trace.Assert (remainder != null);

                    reversedResult = new Node (remainder.First, reversedResult);
                    remainder = remainder.Next;
                }

                // The matched node is skipped, with nothing pushed in its place, which removes it.
                remainder = remainder.Next;

                if (count != null)
                {
                    count--;
                    if (count == 0)
                        break;
                }
            }

            Node resultNode = remainder;
            if (reversedResult != null)
            {
                // Link the new portion to the suffix, and reverse.
                resultNode = reversedResult.ReverseDestructively();
                // As in Substitute, this joins the rebuilt prefix to the original suffix after the
                // match.
                reversedResult.Next = remainder;
            }

            return new SinglyLinkedList<TItem> (resultNode);
        }


        /// <summary>
        /// Destructively reverses the list in place; this mutablity means the list loses its immutable nature.
        /// </summary>
        public void ReverseDestructively()
        {
            if (_node != null)
                _node = _node.ReverseDestructively();
        }


        /// <summary>
        /// Gets the last tail in the list, from which to AppendDestructively.
        /// </summary>
        public SinglyLinkedList<TItem> LastTail
        {
            get
            {
                Node lastNode = _node;
                if (lastNode == null)
                    return default(SinglyLinkedList<TItem>);

                Node next = lastNode.Next;
                while (next != null)
                {
                    lastNode = next;
                    next = lastNode.Next;
                }

                // The result wraps the actual last node, so AppendDestructively on it relinks a
                // node that every sharing list reaches.
                return new SinglyLinkedList<TItem>(lastNode);
            }
        }


        /// <summary>
        /// Appends tail after the last item of this list, modifying the final node of this instance to include tail.
        /// </summary>
        public void AppendDestructively(SinglyLinkedList<TItem> tail)
        {
            if (_node == null)
            {
                // When this list is empty it takes the tail's head, so both lists then share one
                // chain.
                _node = tail._node;
                return;
            }

            // The tail's nodes are linked in, not copied, so later changes to them show in both
            // lists.
            _node.AppendDestructively(tail._node);
        }

        /// <summary>
        /// Constructor from a node, used by other methods that rely on the tail share principle with embedded Node objects.
        /// </summary>
        private SinglyLinkedList(Node node)
        {
            _node = node;
        }

        #endregion


        #region IEnumerable<T> Implementation

        public IEnumerator<TItem> GetEnumerator()
        {
            Node current = _node;
            while (current != null)
            {
                yield return current.First;
                current = current.Next;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion


        #region Miscellaneous Methods

        /// <summary>
        /// Copies the list; i.e. copies the nodes, which does not duplicate the items.
        /// </summary>
        private SinglyLinkedList<TItem> Clone()
        {
            if (_node == null)
                return default(SinglyLinkedList<TItem>);

            return new SinglyLinkedList<TItem>(_node.Clone());
        }
        object ICloneable.Clone()
        {
            return Clone();
        }


        /// <summary>
        /// Determines if this instance of the list equals the other list.
        /// </summary>
        public bool Equals(SinglyLinkedList<TItem> other)
        {
            // Short circuit if same head pointer.
            if (_node == other._node)
                return true;

            // Enumerate the other, comparing items with our items.
            SinglyLinkedList<TItem> list = this;
            // Only the other list is enumerated; this list is walked by popping a local copy, so
            // neither list is changed.
            using (IEnumerator<TItem> otherEnumerator = other.GetEnumerator())
                while (otherEnumerator.MoveNext())
                {
                    TItem otherItem = otherEnumerator.Current;
                    // A false result comes either from this list being shorter than the other or
                    // from an unequal item, and both stop the walk early.
                    if (list.IsEmpty || !Equals(otherItem, list.Pop()))
                        return false;
                }

            // Must have finished enumerating both lists.
            return list.IsEmpty;
        }


        /// <summary>
        /// Determines if this instance of the list equals the other list.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The cast to a nullable struct yields null for anything but this list type, including
            // a null object.
            SinglyLinkedList<TItem>? sList = obj as SinglyLinkedList<TItem>?;
            if (sList == null)
                return false;

            return Equals(sList.Value);
        }


        /// <summary>
        /// Renders a representation of a list, which can be useful for debugging.
        /// If the elements are known types, such as string, etc., they will be rendered with reference to the contents.
        /// </summary>
        public override string ToString()
        {
            List<string> strings = new List<string>();
            foreach (TItem elem in this)
                strings.Add(ElementToString(elem));

            // If it all fits on one line, put it on one.
            int lineLength = 1;
            foreach (string str in strings)
                lineLength += str.Length + 1;

            // The starting length of 1 counts the opening parenthesis, and each item adds a space;
            // for items "a" and "bc" the total is 1+2+3 = 6.
            if (lineLength < 80)
                return '(' + StringTools.ToSeparatedList(strings, " ") + ')';


            // Render each element with a newline, if we still have many elements, even if they exceed the maximum line length.
            // Probably not a good idea if there are a lot of elements.
            StringBuilder builder = new StringBuilder();
            builder.Append("(");

            using (IEnumerator<string> enumerator = strings.GetEnumerator())
                if (enumerator.MoveNext())
                {
                    StringTools.AppendIndentedBlock(enumerator.Current, builder);

                    while (enumerator.MoveNext())
                    {
                        builder.Append(Environment.NewLine);
                        builder.Append("  ");
                        StringTools.AppendIndentedBlock(enumerator.Current, builder);
                    }
                }

            builder.Append(')');

            return builder.ToString();
        }


        /// <summary>
        /// Developer utility function for rendering elements, most useful on debug lists.
        /// </summary>
        public static string ElementToString(TItem elem)
        {
            if (elem == null)
                return "null";

            // String-like items are put in quotes with inner quotes escaped, so an empty string
            // still shows as a pair of quotes.
            if ((elem is string) || (elem is StringBuilder))
                return '"' + elem.ToString().Replace("\"", "\\\"") + '"';

            string result = elem.ToString();
            // When an item renders as nothing, its type name and hash code are shown instead, so
            // it stays visible.
            if (string.IsNullOrEmpty(result))
                return "#<" + elem.GetType().Name + ':' + elem.GetHashCode() + '>';
            
            return result;
        }


        /// <summary>
        /// Developer utility function for getting a hash code of the list.
        /// </summary>
        public override int GetHashCode()
        {
            // The empty list hashes to zero, the same as a default struct, matching Equals where
            // two empty lists are equal.
            if (_node == null)
                // This an arbitrary constant.
                // Overloading underlying elements GetHashCode doesn't work for structural-equal lists.
                return 0;

            // Node hashes walk the whole chain by value, so lists with equal items get equal
            // hashes, as structural Equals requires.
            return _node.GetHashCode();
        }

        #endregion


        /// <summary>
        /// An immutable node of a singly-linked list, containing an item and the next in line.
        /// This also can function as a list, where a node with a no-next is the empty list.
        /// </summary>
        /// <remarks>
        /// This class is private, so implementors can change the internal structure, if desired.
        /// </remarks>
        private class Node
        {
            public Node (TItem item, [CanBeNull] Node next)
            {
                First = item;
                Next = next;
            }

            /// <summary>
            /// Gets or sets the first item in the list.
            /// </summary>
            /// <remarks>
            /// The reason this is not readonly is so lists can be dynamic, 
            /// and present a mutable view of immutable nodes.
            /// </remarks>
            public TItem First { get; set; }


            /// <summary>
            /// Gets or sets the next node in the list, or null if this is the end.
            /// </summary>
            [CanBeNull]
            public Node? Next { get; set; }


            /// <summary>
            /// Convenience method for simpler dynamic casts.
            /// </summary>
            public override bool Equals(object obj)
            {
                return Equals(obj as Node);
            }


            /// <summary>
            /// Determines if this node is equivalent to the other, in another pool.
            /// </summary>
            private bool Equals(Node other)
            {
                if (other == null)
                    return false;

                // Reaching the same node means the rest of both chains is shared, so it is equal
                // without further walking.
                if (this == other)
                    return true;

                if (!Equals(other.First, First))
                    return false;

                if ((other.Next == null) && (Next == null))
                    return true;

                if (Next == null)
                    return false;

                // This recurses once per node, so very long lists use deep call stacks in Equals
                // and GetHashCode.
                return Next.Equals(other.Next);
            }


            /// <summary>
            /// Creates a hashcode by mixing the hash code of the current item, and the same calculated for the next item, depth-first.
            /// </summary>
            public override int GetHashCode()
            {
                // The multiplier makes item order matter, so (a b) and (b a) usually hash
                // differently.
                return (EqualityComparer<TItem>.Default.GetHashCode(First)*397)
                       ^ ((Next == null)
                          ? 0
                          : Next.GetHashCode());
            }


            /// <summary>
            /// Creates a deep copy of this node, duplicating all the next elements of the next in the list.
            /// </summary>
            public Node Clone()
            {
                Node source = this;
                Node? newList = null;

                while (source != null)
                {
                    newList = new Node(source.First, newList);
                    source = source.Next;
                }

                // The copy is built reversed and then reversed again; this node is never null, so
                // the copy has at least one node.
                return newList!.ReverseDestructively();
            }


            /// <summary>
            /// Destructively reverses the node, returning the new head of the list.
            /// </summary>
            public Node ReverseDestructively()
            {
                Node? newTail = null;

                for (Node? current = this; current != null; )
                {
                    Node? temp = current.Next;
                    current.Next = newTail;
                    newTail = current;
                    current = temp;
                }

                // The loop starts from this node, so newTail is set at least once and is never
                // null here.
                return newTail!;
            }


            /// <summary>
            /// Appends the other node to the last node of this list, destructively mutating the structure.
            /// </summary>
            public void AppendDestructively(Node tail)
            {
                if (tail == null)
                    return;

                Node? current = this;
                while (current.Next != null)
                    current = current.Next;

                // The tail is linked, not copied, so this list and the tail then share those
                // nodes.
                current.Next = tail;
            }
        }
    }
}
