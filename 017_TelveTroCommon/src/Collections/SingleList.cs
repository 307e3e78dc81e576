#nullable enable
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common.PrettyPrinting;

namespace TelveTro.Common.Collections
{
    /// <summary>
    /// A List of Objects, or an object with two "accessors" that, between them, allow
    /// you to make a stack.
    /// <br/>
    /// The first accessor, First, gets or sets the "top-most" object that has been "pushed".
    /// <br/>
    /// The second accessor, Rest, gets or sets the SingleList "under" that first object
    /// (which might be Empty); it also allows you to chain together multiple lists.
    /// <br/>
    /// WARNING: these methods do _not_ check for null.  It's a waste of time to yank it
    /// all off the stack, the test for null/empty follows it.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToString(5,10)}")]
    public abstract class SingleList : System.Collections.Generic.IEnumerable<object>
    {
        /// <summary>
        /// A "printlevel" indicator for when there isn't one specified; i.e., it's a signal to "use
        /// the DefaultPrintLevel value.
        /// </summary>
        public const int DefaultPrintLevel = 10;

        /// <summary>
        /// A "printlength" indicator for when there isn't one specified; i.e., it's a signal to "use
        /// the DefaultPrintLength value.
        /// </summary>
        public const int DefaultPrintLength = 50;


        /// <summary>
        /// EmptyList is a "recognizable" instance that marks the end of a list.  It's not
        /// a "real" object that can grow with Push, or shrink with Pop; rather, it's the "end
        /// of the list", and below that there's nothing.
        /// </summary>
        public static readonly SingleList EmptyList = ListTerminator.Singleton;


        /// <summary>
        /// StructuralEqualityComparer checks each element in two SingleLists to see if they're equal.
        /// <br/>
        /// THough it looks a lot like "ReferenceEquals", that test only returns true if two references
        /// _are to the same object_; this structural equality comparer will determine if two lists
        /// are "the same" regardless of whether they're the same object.
        /// <br/>
        /// Nested SingleLists are compared structurally; other elements are compared with object.Equals.
        /// </summary>
        public static readonly System.Collections.Generic.IEqualityComparer<SingleList> StructuralEqualityComparer = new StructuralComparer();


        /// <summary>
        /// Structural equality: two lists are equal when they hold equal elements in the same order
        /// and have the same length. Nested SingleLists are compared element by element, and
        /// everything else is compared with object.Equals.
        /// </summary>
        private class StructuralComparer : System.Collections.Generic.EqualityComparer<SingleList>
        {
            //--------------------------------------------------------------------------------------------------
            //    Equals
            //--------------------------------------------------------------------------------------------------


            /// <summary>
            /// Equals checks to see if two SingleLists are structurally equal.
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public override bool Equals(SingleList x, SingleList y)
            {
                // This catches the shared EmptyList singleton, so two lists of equal length stop
                // here once both reach their end. It also returns early when both sides share the
                // same tail.
                if (ReferenceEquals(x, y))
                    return true;
                // If only one side is empty, the lengths differ. Both sides cannot be empty here,
                // because the singleton check above would already have returned true.
                if (x.IsEmpty() || y.IsEmpty())
                    return false;

                var xFirst = x.First as SingleList;
                var yFirst = y.First as SingleList;

                // Recursion happens only when both heads are lists. If only one head is a list,
                // object.Equals compares it with the other head, and that normally gives false.
                if (xFirst != null && yFirst != null)
                {
                    return Equals(xFirst, yFirst) &&
                        Equals(x.Rest, y.Rest);
                }
                else
                {
                    // Both the head comparison and the tail comparison recurse, so the stack depth
                    // grows with the list length and with the nesting depth.
                    return object.Equals(x.First, y.First) &&
                        Equals(x.Rest, y.Rest);
                }
            }

            //--------------------------------------------------------------------------------------------------
            //    GetHashCode
            //--------------------------------------------------------------------------------------------------


            /// <summary>
            /// Computes a structural hash code for a SingleList.
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override int GetHashCode(SingleList obj)
            {
                // The EmptyList instance hash ends every chain, so every structural hash folds it
                // in once.
                if (obj is null)
                    throw new ArgumentNullException(nameof(obj));

                // The empty list hash is just its hashcode (unlikely to conflict with anything else)
                if (obj.IsEmpty())
                    return obj.GetHashCode();

                // One of the fields in the list (an object) may also be a SingleList; calculate its
                // hash differently if so.
                var first = obj.First as SingleList;
                if (first is null)
                {
                    // A null head element hashes as zero. XOR does not depend on order, so the
                    // lists (a b) and (b a) hash the same. Equal elements also cancel out: (a a)
                    // hashes the same as the empty list.
                    return (obj.First?.GetHashCode() ?? 0) ^ GetHashCode(obj.Rest);
                }
                else
                {
                    // Nested lists are hashed structurally, so that they agree with Equals above.
                    // Using reference hashes would break the rule that equal lists have equal
                    // hashes.
                    return GetHashCode(first) ^ GetHashCode(obj.Rest);
                }
            }
        }


        /// <summary>
        /// A singleton class to represent the end of a List.
        /// </summary>
        private class ListTerminator : SingleList
        {
            /// <summary>
            /// All EmptyLists are created by this singleton static initializtion
            /// so we "know" that any attempt to "cons" together two lists will
            /// come down to a check on Singleton versus EmptyList.
            /// </summary>
            internal static readonly SingleList Singleton = new ListTerminator();


            /// <summary>
            /// Private constructor, since we only want one EmptyList; systems that call this routine
            /// should use the static singleton instance to represent "EmptyList".  
            /// There's no reason to "create" a new EmptyList, since we can't add to it the way we
            /// can with SinglyLinkedList<> objects.
            /// </summary>
            private ListTerminator()
            {
            }

            /// <summary>
            /// EmptyList is trivially "empty", of course - it's the terminator for
            /// an otherwise "Real" SingleList.
            /// </summary>
            /// <returns>
            /// We're EmptyList!  That's sufficient to say "True"
            /// </returns>
            public override bool IsEmpty()
            {
                // EmptyList is the only ListTerminator instance, so IsEmpty is how the rest of the
                // code detects the end of a list, since no Rest is ever null.
                return true;
            }

            /// <summary>
            /// Member cannot ever be true for an EmptyList - So `this` is trivially the answer.
            /// </summary>
            /// <param name="item"></param>
            /// <returns></returns>
            public override SingleList Member(object item)
            {
                // Reaching the terminator means the item was not found. Returning this makes the
                // result the documented "empty list" value.
                return this;
            }

            /// <summary>
            /// Make a copy of "ourself" - trivial for EmptyList, since it's a singleton
            /// and thus never "needs" copying, just return "this" back to the caller,
            /// since a "Copy" of EmptyList isn't any different than EmptyList itself.
            /// </summary>
            /// <returns></returns>
            public override SingleList ShallowCopy()
            {
                // A copy of the singleton must be the singleton itself, so that comparisons by
                // reference against EmptyList still hold for copied tails.
                return this;
            }



            /// <summary>
            /// First of EmptyList is broken, since there's no object there!
            /// </summary>
            /// <exception cref="InvalidOperationException"></exception>
            public override object First
            {
                get
                {
                    // Reading past the end fails loudly instead of returning null, so callers have
                    // to test IsEmpty first.
                    throw new System.InvalidOperationException("Attempt to retrieve First of empty list.");
                }
                set
                {
                    throw new System.InvalidOperationException("Attempt to set First of empty list.");
                }
            }

            /// <summary>
            /// Rest of EmptyList is broken, since there's no object there!
            /// </summary>
            /// <exception cref="InvalidOperationException"></exception>
            public override SingleList Rest
            {
                get
                {
                    throw new System.InvalidOperationException("Attempt to retrieve Rest of empty list.");
                }
                set
                {
                    throw new System.InvalidOperationException("Attempt to set Rest of empty list.");
                }
            }

            /// <summary>
            /// Second of EmptyList is broken, since there's no object there!
            /// </summary>
            /// <exception cref="InvalidOperationException"></exception>
            public override object Second
            {
                get
                {
                    throw new System.InvalidOperationException("Attempt to retrieve Second of empty list.");
                }
                set
                {
                    throw new System.InvalidOperationException("Attempt to set Second of empty list.");
                }
            }


            /// <summary>
            /// Third of EmptyList is broken, since there's no object there!
            /// </summary>
            /// <exception cref="InvalidOperationException"></exception>
            public override object Third
            {
                get
                {
                    throw new System.InvalidOperationException("Attempt to retrieve Third of empty list.");
                }
                set
                {
                    throw new System.InvalidOperationException("Attempt to set Third of empty list.");
                }
            }

            /// <summary>
            /// Fourth of EmptyList is broken, since there's no object there!
            /// </summary>
            /// <exception cref="InvalidOperationException"></exception>
            public override object Fourth
            {
                get
                {
                    // The message says Third even though this is the Fourth accessor.
                    throw new System.InvalidOperationException("Attempt to retrieve Third of empty list.");
                }
                set
                {
                    throw new System.InvalidOperationException("Attempt to set Third of empty list.");
                }
            }
        }



        /// <summary>
        /// An element in a list.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("{ToString(5,10)}")]
        private class ListElement : SingleList
        {
            /// <summary>
            /// Create a ListElement, with the specified object being "first".  If
            /// it's the first of many, we'll need to specify the "rest" after this; otherwise,
            /// we can set "rest" to null, which will cause Rest to be the "EmptyList".
            /// </summary>
            /// <param name="first">
            /// The item to "Prepend" to the List.
            /// </param>
            /// <param name="rest">
            /// The list this is "chained" to.  If we're the only element
            /// in the list, this can be null, and we'll default to the "EmptyList".
            /// </param>
            public ListElement(object first, SingleList? rest)
            {
                _first = first;
                // A null rest becomes EmptyList, so a chain always ends in the terminator and
                // never in null.
                _rest = rest ?? EmptyList;
            }

            /// <summary>
            /// Create a ListElement with a specified value, but without
            /// a specified chain; instead, use EmptyList, since we have
            /// no "rest".
            /// </summary>
            /// <param name="first">
            /// The value to use in this element.
            /// </param>
            private ListElement(object first)
            {
                _first = first;
                _rest = EmptyList;
            }


            /// <summary>
            /// _first is the object in this ListElement - it might be an object-reference,
            /// or the fringe-end of a tree.
            /// </summary>
            private object _first;

            /// <summary>
            /// _rest is the remainder of the Elements in this list.
            /// </summary>
            private SingleList _rest;


            /// <summary>
            /// IsEmpty is always False on a "real" ListElement.
            /// </summary>
            /// <returns></returns>
            public override bool IsEmpty()
            {
                return false;
            }

            /// <summary>
            /// Search the list for an occurrance of "item".  If found, return the tail of the list
            /// starting with that element.  If not found, return empty list.
            /// </summary>
            /// <param name="item">
            /// The item to seek the list for.
            /// </param>
            /// <returns>
            /// The tail of the list, starting with that element - if found.  If the item isn't in the
            /// list, the empty list is returned as SingleList.
            /// </returns>
            public override SingleList Member(object item)
            {
                // This uses reference equality on object, not Equals, so an equal but separate
                // object, such as a boxed value, is not found.
                if (First == item)
                    return this;
                else
                    return Rest.Member(item);
            }


            /// <summary>
            /// Make a copy of "our" list - i.e., copy the head and tail of the list, preserving
            /// the same Car/Cdr objects in copies of the list elements.
            /// </summary>
            /// <returns></returns>
            public override SingleList ShallowCopy()
            {
                // Only the list cells are new. The element objects are shared with the original,
                // so changing an element changes it in both lists.
                var ret = new ListElement(First);
                var p = ret;
                var rh = Rest;
                while (!rh.IsEmpty())
                {
                    // The loop appends forward through p, which keeps the order without a reverse
                    // pass. Each new cell starts with EmptyList as its Rest, so the copy is always
                    // terminated.
                    p.Rest = new ListElement(rh.First);
                    p = p.Rest as ListElement;
                    rh = rh.Rest;
                }

                return ret;
            }


            //--------------------------------------------------------------------------------------------------
            //    Accessor Methods
            //--------------------------------------------------------------------------------------------------

            /// <summary>
            /// Getter and Setter for accessing the list's head, the object at this position in the list.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public override object First
            {
                get
                {
                    return _first;
                }
                set
                {
                    _first = value;
                }
            }

            /// <summary>
            /// Getter and Setter for accessing the list's Tail - i.e., everything in the list "after"
            /// this element.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public override SingleList Rest
            {
                get
                {
                    return _rest;
                }
                set
                {
                    _rest = value;
                }
            }


            /// <summary>
            /// Getter and Setter for returning the second thing in the list; equivalent to "First"
            /// of "Rest".  Also, tries to "set" the second thing, or get the Rest, but doesn't
            /// check for emptiness.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public override object Second
            {
                get
                {
                    // No empty check is made. A one-element list throws InvalidOperationException
                    // from the terminator.
                    return Rest.First;
                }
                set
                {
                    Rest.First = value;
                }
            }


            /// <summary>
            /// Getter and Setter for returning the third thing in the list; equivalent to "First"
            /// of "Rest" of Rest.  Also, tries to "set" the third thing, or get the Rest, but doesn't
            /// check for emptiness.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public override object Third
            {
                get
                {
                    return Rest.Rest.First;
                }
                set
                {
                    Rest.Rest.First = value;
                }
            }


            /// <summary>
            /// Getter and Setter for returning the fourth thing in the list; equivalent to "First"
            /// of "Rest" of Rest of Rest.  Also, tries to "set" the fourth thing, or get the Rest, but doesn't
            /// check for emptiness.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public override object Fourth
            {
                get
                {
                    return Rest.Rest.Rest.First;
                }
                set
                {
                    Rest.Rest.Rest.First = value;
                }
            }


        }

        //--------------------------------------------------------------------------------------------------
        //    CLASS: SingleList
        //--------------------------------------------------------------------------------------------------

        // This class definition starts below, here are the abstract methods


        /// <summary>
        /// IsEmpty returns true if this list is the EmptyList!
        /// </summary>
        /// <returns>
        /// True if this list is EmptyList
        /// </returns>
        public abstract bool IsEmpty();


        /// <summary>
        /// Search the list for an occurrance of "item".  If found, return the tail of the list
        /// starting with that element.  If not found, return empty list.
        /// </summary>
        /// <param name="item">
        /// The item to seek the list for.
        /// </param>
        /// <returns>
        /// The tail of the list, starting with that element - if found.  If the item isn't in the
        /// list, the empty list is returned as SingleList.
        /// </returns>
        public abstract SingleList Member(object item);


        /// <summary>
        /// Make a copy of "our" list - i.e, copy the head and tail of the list, preserving the
        /// same objects in the list elements.
        /// </summary>
        /// <returns>
        /// A "copy" of our list, so the caller can do destructive operations on it
        /// without damaging the original list.
        /// </returns>
        public abstract SingleList ShallowCopy();


        /// <summary>
        /// Getter and Setter for accessing the list's head, the object at this position in the list.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public abstract object First
        {
            get; set;
        }


        /// <summary>
        /// Getter and Setter for accessing the list's Tail - i.e., everything in the list "after"
        /// this element.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public abstract SingleList Rest
        {
            get; set;
        }



        /// <summary>
        /// Getter and Setter for returning the second thing in the list; equivalent to "First"
        /// of "Rest". 
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public abstract object Second
        {
            get; set;
        }


        /// <summary>
        /// Getter and Setter for returning the third thing in the list; equivalent to "First"
        /// of "Rest" of Rest.  
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public abstract object Third
        {
            get; set;
        }


        /// <summary>
        /// Getter and Setter for returning the fourth thing in the list; equivalent to "First"
        /// of "Rest" of Rest of Rest.  We don't know however long your current list is, we might throw
        /// an exception if you try to get this (of course).
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public abstract object Fourth
        {
            get; set;
        }


        /// <summary>
        /// The prepend method cons's an item onto the front of a list; that is, if I Prepend("A") to
        /// [ "B", "C", "D" ], I'll get a new list [ "A", "B", "C", "D" ], and the original list is unchanged.
        /// </summary>
        /// <param name="elem">
        /// What we'd like to prepend to the list.
        /// </param>
        /// <param name="list">
        /// The list to prepend it to.
        /// </param>
        /// <returns>
        /// A new list, with "elem" first, followed by the items from "list".
        /// </returns>
        public static SingleList Prepend(object elem, SingleList list)
        {
            return new ListElement(elem, list);
        }


        /// <summary>
        /// Make a List from 0, 1, or more items; if no items, you'll get the EmptyList; otherwise,
        /// you'll get a new [ List ] with these items in "the same order as they were specified".
        /// </summary>
        /// <param name="elems">
        /// What to put in your List.
        /// </param>
        /// <returns>
        /// The List (or, EmptyList) you get back.
        /// </returns>
        public static SingleList Make(params object[] elems)
        {
            var ret = SingleList.EmptyList;
            // Elements are pushed from last to first, so the list comes out in argument order. For
            // example, Make(1, 2, 3) pushes 3, then 2, then 1, and gives (1 2 3).
            for (var i = elems.Length - 1; i >= 0; i--)
            {
                SingleList.Push(elems[i], ref ret);
            }
            return ret;
        }

        /// <summary>
        /// MakeAppend constructs a list in which all "specified items" that are "object" are
        /// pushed together into a list; however, if the LAST element in "items" from the
        /// caller is a list, wrap that around the end of the returned list using "append".
        /// </summary>
        /// <param name="items">
        /// The items (which might be SingleLists) to push together.
        /// </param>
        /// <returns>
        /// The new List
        /// </returns>
        public static SingleList MakeAppend(params object[] items)
        {
            var ret = SingleList.EmptyList;
            if (items.Length == 0)
                return ret;

            // A SingleList as the last item is used as the tail by reference and is not copied, so
            // later destructive changes to it show up in the result.
            if (items[items.Length - 1] is SingleList tmp)
            {
                ret = tmp;
            }
            else if (items[items.Length - 1] is System.Collections.IEnumerable en)
            {
                // Any other IEnumerable is copied into a fresh list. Note that a string is an
                // IEnumerable, so a string in the last position becomes a list of its characters.
                ret = SingleList.Map(en);
            }
            else
            {
                // With one or more items, the last one must be enumerable. For example,
                // MakeAppend(1, 2) throws, but MakeAppend(1, list) does not.
                throw new System.ArgumentOutOfRangeException(nameof(items), Translate.DeveloperInfo("Last argument, if present, must be IEnumerable."));
            }

            // Every item except the last is pushed in reverse order in front of the tail. For
            // example, MakeAppend(a, b, (c d)) gives (a b c d).
            for (var i = items.Length - 2; i >= 0; i--)
            {
                SingleList.Push(items[i], ref ret);
            }
            return ret;
        }

        /// <summary>
        /// Map a mapping function (first argument) over a list, collecting the results into a single
        /// list, which is then returned in the same order as the input elements.
        /// </summary>
        /// <typeparam name="T">
        /// This constrains the type of objects "mapped" over with mapper; the input object is
        /// cast to this type before being passed to "mapper".
        /// </typeparam>
        /// <param name="mapper">
        /// The mapping function; it "returns" a new type of object to insert into the list to be returned.
        /// </param>
        /// <param name="elems">
        /// The IEnumerable set of objects to process using "mapper".
        /// </param>
        /// <returns>
        /// The SingleList of the results from evaluating mapper on each element of elems (in the
        /// order they're found by enumerating elems).
        /// </returns>
        public static SingleList Map<T>(Func<T, object> mapper, System.Collections.IEnumerable elems)
        {
            var ret = SingleList.EmptyList;
            foreach (var e in elems)
            {
                // The cast to T fails with InvalidCastException for the first element that is not
                // a T.
                SingleList.Push(mapper((T)e), ref ret);
            }
            // The reverse is safe because every cell in ret was made here, so destroying their
            // order affects no caller.
            return ret.ReverseDestructively(); // (ret here is reversed, since we used Push)
        }


        /// <summary>
        /// Map a mapping function (first argument) over a list, collecting the results into a single
        /// list, which is then returned in the same order as the input elements.
        /// </summary>
        /// <typeparam name="T">
        /// The type of objects "mapped" over with mapper.
        /// </typeparam>
        /// <param name="mapper">
        /// The mapping function; it "returns" a new type of object to insert into the list to be returned.
        /// </param>
        /// <param name="elems">
        /// The IEnumerable set of objects to process using "mapper".
        /// </param>
        /// <returns>
        /// The SingleList of the results from evaluating mapper on each element of elems (in the
        /// order they're found by enumerating elems).
        /// </returns>
        public static SingleList Map<T>(Func<T, object> mapper, IEnumerable<T> elems)
        {
            var ret = SingleList.EmptyList;
            foreach (T e in elems)
            {
                SingleList.Push(mapper(e), ref ret);
            }
            return ret.ReverseDestructively(); // (ret here is reversed, since we used Push)
        }

        /// <summary>
        /// This copies any sequence into a new list in enumeration order, building it reversed and
        /// then turning it around in place.
        /// </summary>
        public static SingleList Map(System.Collections.IEnumerable items)
        {
            var ret = SingleList.EmptyList;
            foreach (var e in items)
            {
                Push(e, ref ret);
            }
            return ret.ReverseDestructively();
        }


        /// <summary>
        /// Append any number of SingleLists; every list but the last is copied, and
        /// the copies are chained together ending in the last list itself.
        /// </summary>
        /// <param name="lists">
        /// The SingleLists to append together.
        /// </param>
        /// <returns>
        /// The new SingleList, sharing its tail with the last of the lists.
        /// </returns>
        public static SingleList Append(params SingleList[] lists)
        {
            if (lists.Length == 0)
                return SingleList.EmptyList;
            if (lists.Length == 1)
                return lists[0];

            // The last list is never copied. The result shares it as its tail, so changing it
            // affects the result.
            var p = lists[lists.Length - 1]; // Point to the end of the last list...
            for (var i = lists.Length - 1; i > 0; i--)
            {
                // A copy is needed because setting Last().Rest on the original would splice it
                // into this result and change the caller's list.
                var c = lists[i - 1].ShallowCopy();
                // Empty inputs are skipped. Their copy is the singleton, which has no Last cell to
                // link from, and setting Rest on it would throw.
                if (!c.IsEmpty())
                {
                    c.Last().Rest = p;
                    p = c;
                }

            }
            return p;
        }



        /// <summary>
        /// Prepend the "element" onto "list" - used when there's no need for
        /// a starting point (this is a "class/static" method, that means it's
        /// safe to call when there is no target notion at all, but you need a way to
        /// "push" new elements onto a SingleList anyway.)
        /// </summary>
        /// <param name="elem">
        /// The element to push "onto" the list.
        /// </param>
        /// <param name="list">
        /// The list being pushed onto; note that the list reference is changed
        /// by this operation, because to add an element to a 0-length list actually
        /// involves creating a new list "with that element first and the rest of the list
        /// after it".
        /// </param>
        public static void Push(object elem, ref SingleList list)
        {
            // Only the caller's variable moves to the new cell. Other references to the old head
            // still see the shorter list.
            list = new ListElement(elem, list);
        }


        /// <summary>
        /// Pop removes the first element from the list, returning it, 
        /// and the list reference is advanced to the rest of the list.
        /// </summary>
        /// <param name="list">
        /// The list to remove the element from.
        /// </param>
        /// <returns>
        /// The element removed, or null if the list is empty.
        /// </returns>
        public static object? Pop(ref SingleList list)
        {
            // Null is returned both for an empty list and for a list whose head is null, so a null
            // result does not prove the list was empty.
            if (list.IsEmpty())
                return null;
            var result = list.First;
            list = list.Rest;
            return result;
        }


        /// <summary>
        /// Determine if a specified object is a member of a list, using the Equals method
        /// to differentiate "perfect identity" from "mere equivalence".
        /// </summary>
        /// <param name="target">
        /// Which object would we like to see in the `list`?
        /// </param>
        /// <returns>
        /// True if an object that matches target is in the list; False otherwise.
        /// </returns>
        public bool Contains(object target)
        {
            foreach (var e in this)
            {
                if (System.Object.Equals(target, e))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// This runs a linear scan even when the argument is a HashSet, so the set built by the
        /// callers does not make lookups faster.
        /// </summary>
        private static bool Contains(System.Collections.IEnumerable list, object target)
        {
            foreach (var e in list)
            {
                if (System.Object.Equals(target, e))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Set difference of two lists' elements, starting with the left (first) argument.
        /// </summary>
        /// <param name="left">
        /// The first thing we want to do "set" difference on.  It's "left"!  The result
        /// will contain the elements in "left" that aren't in "right", in the reverse of
        /// their order of appearance in "left".
        /// </param>
        /// <param name="right">
        /// The second list; the result _won't_ contain elements of this list.
        /// </param>
        /// <returns>
        /// A new list with all elements of `left` that aren't in `right`.
        /// </returns>
        public static SingleList SetDifference(System.Collections.IEnumerable left, System.Collections.IEnumerable right)
        {
            // Any ICollection<object>, such as a List<object>, is used as it is. Any other
            // sequence is copied into a HashSet, which also removes duplicate entries.
            var rh = (right as System.Collections.Generic.ICollection<object>) ??
                new HashSet<object>(right.Cast<object>());

            var ret = SingleList.EmptyList;
            // Pushing reverses the result. For example, left (a b c) with right (b) gives (c a).
            foreach (var e in left)
            {
                if (!Contains(rh, e))
                    Push(e, ref ret);
            }

            return ret;
        }


        /// <summary>
        /// Set intersection of two lists' elements.
        /// </summary>
        /// <param name="left">
        /// The first list we would like to intersect with `right` - the result
        /// will be in the reverse order of "left"s elements.
        /// </param>
        /// <param name="right">
        /// The second list; the elements in the result are _all_ also in this list.  (Whether
        /// or not they're in the same order is irrelevant.)
        /// </param>
        /// <returns>
        /// The resulting List!
        /// </returns>
        public static SingleList SetIntersection(System.Collections.IEnumerable left, System.Collections.IEnumerable right)
        {
            var rh = (right as System.Collections.Generic.ICollection<object>) ??
                new HashSet<object>(right.Cast<object>());

            var ret = SingleList.EmptyList;
            // Pushing reverses the result, and duplicates in left are kept. For example, left (a a
            // b) with right (a) gives (a a).
            foreach (var e in left)
            {
                if (Contains(rh, e))
                    Push(e, ref ret);
            }

            return ret;
        }


        /// <summary>
        /// Return the number of elements in the specified list!
        /// </summary>
        /// <returns>
        /// The number.
        /// </returns>
        public int Count()
        {
            // This walks the whole list each time it is called, so it costs O(n). Pop only moves
            // the local variable l, and the list itself is not changed.
            var ret = 0;
            var l = this;
            while (!l.IsEmpty())
            {
                ret++;
                Pop(ref l);
            }

            return ret;
        }

        /// <summary>
        /// Get the last element of the specified list.
        /// </summary>
        /// <param name="n">
        /// If n is specified, the tail of the list holding the last n elements is returned;
        /// that is, Last(3) returns the tail of the list starting with the 3rd element from
        /// the end of the list.
        /// </param>
        /// <returns>
        /// The tail of this list.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public SingleList Last(int n = 1)
        {
            if (n < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(n));
            }
            // Two pointers n elements apart: when the lead pointer reaches the end, result is n
            // elements from the end. For example, Last(2) on (a b c d) gives (c d), and Last(0)
            // gives EmptyList.
            var n2 = Skip(n);
            var result = this;

            // If n is larger than the length, Skip gives EmptyList, the loop never runs, and the
            // whole list comes back.
            while (!n2.IsEmpty())
            {
                n2 = n2.Rest;
                result = result.Rest;
            }
            return result;
        }


        /// <summary>
        /// Drops the last n elements of the list destructively
        /// </summary>
        /// <param name="n">
        /// How many to drop off the end of the list?
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public SingleList ButLastDestructively(int n = 1)
        {
            if (n < 0)
            {
                throw new System.ArgumentOutOfRangeException(nameof(n));
            }
            // For n = 0, n2 is this list, and the loop below removes the final cell anyway.
            // Calling it on an empty list then throws when reading n2.Rest.
            var n2 = Skip(n);

            // When n is at least the length, everything is dropped. The original cells are not
            // changed, and EmptyList is returned.
            if (n2.IsEmpty())
                return EmptyList;

            var n1 = this;

            // n1 stays n cells behind n2. When n2 reaches the last cell, n1 is the cell just
            // before the part being dropped. For example, n = 1 on (a b c) stops with n1 at b,
            // which gives (a b).
            while (!n2.Rest.IsEmpty())
            {
                n2 = n2.Rest;
                n1 = n1.Rest;
            }
            // This changes this list in place. Other references that share these cells also see
            // the shorter list.
            n1.Rest = EmptyList;
            return this;
        }

        /// <summary>
        /// Reverse the order of the elements in a list, destructively - 
        /// "this" is "destroyed" in the process, and the return value is
        /// the new list.
        /// </summary>
        /// <returns>
        /// The new list, with the elements in reverse order from "this".
        /// </returns>
        public SingleList ReverseDestructively()
        {
            var newList = EmptyList;

            for ( var oldList = this; !oldList.IsEmpty(); )
            {
                // The next cell has to be saved before Rest is overwritten, or the rest of the old
                // chain would be lost.
                var result = oldList.Rest;
                // Each cell is relinked in place and no new cells are made. After this, this list
                // is the last cell of the result and holds only one element.
                oldList.Rest = newList;
                newList = oldList;
                oldList = result;
            }
            return newList;
        }

        /// <summary>
        /// Find the first object in the list that equals the item specified, using
        /// the element's Equals method.
        /// </summary>
        /// <param name="item">
        /// The item to search for.
        /// </param>
        /// <returns></returns>
        public object Find(object item)
        {
            foreach( var element in this)
            {
                // This calls Equals on the element when it is not null; a null element matches
                // only a null item. A null result means either no match or a match on a
                // null.
                if (object.Equals(element, item))
                    return element;
            }
            return null;
        }

        /// <summary>
        /// Find the first object in this list that is "good" if evaluated by "Predicate".
        /// </summary>
        /// <param name="predicate">
        /// An expression, which is true if applied to an element of this
        /// that is a match for the search.
        /// </param>
        /// <returns></returns>
        public object FindIf(Predicate<object> predicate)
        {
            // A null result cannot tell "no match" apart from a matching null element.
            foreach (var element in this)
            {
                if (predicate(element))
                    return element;
            }
            return null;
        }


        /// <summary>
        /// Return the tail of the list specified starting at "n"
        /// </summary>
        /// <param name="n">
        /// Return the tail of the list after "skipping" this many elements
        /// </param>
        public SingleList Skip(int n)
        {
            var rh = this;
            while (n > 0)
            {
                // Skipping past the end gives EmptyList instead of throwing. A zero or negative n
                // returns this list.
                if (rh.IsEmpty())
                    return SingleList.EmptyList;
                rh = rh.Rest;
                n--;
            }
            return rh;
        }


        /// <summary>
        /// Remove all elements from the specified list "x", using "test" to determine which
        /// elements to "abandon".  If no elements are abandoned, return "self" (so that
        /// identity is clear); otherwise, you get a new list with a fresh chain.  Either
        /// way, the original input list is NOT modified!  
        /// </summary>
        /// <param name="test">
        /// A function (method, delegate, lambda function, whatever) that returns true
        /// if the element in question "is the" result of search, and should thus be
        /// "removed" from the list X and not included in the new list we return.
        /// </param>
        /// <returns>
        /// The new list, or self (the list we're calling this method on) if no elements
        /// are removed.
        /// </returns>
        public SingleList Remove(Func<object, bool> test)
        {
            // This recurses once per element, so very long lists can overflow the stack.
            if (IsEmpty())
                return this;
            var xrest = Rest.Remove(test);
            // A removed head is replaced by the filtered tail, so the unchanged part of the list
            // is shared, not copied.
            if (test(First))
                return xrest;
            // If nothing in the tail was removed and the head is kept, this list is returned as
            // is, so callers can detect "no change" by reference.
            if (ReferenceEquals(xrest, Rest))
                return this;

            // A new head cell is linked to the shared filtered tail. MakeAppend uses xrest by
            // reference because it is a SingleList.
            return MakeAppend(First, xrest);
        }


        /// <summary>
        /// Remove later duplicates from the list, keeping the first occurrence of each element.
        /// If nothing is removed, this list itself is returned; otherwise a new list is built
        /// that shares the unchanged tail.
        /// </summary>
        /// <param name="equals">
        /// The equality predicate to use; if absent, the elements' Equals method is used.
        /// </param>
        /// <returns></returns>
        public SingleList RemoveDuplicates(Func<object, object, bool> equals = null)
        {
            // The default comparer calls Equals on the later element, so null elements throw. The
            // recursion depth equals the list length.
            return RemoveDuplicates(0, this, this, equals ?? ((a, b) => a.Equals(b)));
        }

        /// <summary>
        /// nSeen is the number of earlier elements before remaining. The current element is
        /// compared against those first nSeen elements of the full list, so the first occurrence is
        /// the one kept. This is O(n²).
        /// </summary>
        private static SingleList RemoveDuplicates(int nSeen, SingleList list, SingleList remaining, Func<object, object, bool> equals)
        {
            if (remaining.IsEmpty())
                return remaining;

            var rhs = RemoveDuplicates(nSeen + 1, list, remaining.Rest, equals);
            var cmpListItem = list;
            while (nSeen > 0)
            {
                // If any earlier element matches, this element is dropped and only its processed
                // tail is returned.
                if (equals(remaining.First, cmpListItem.First)) 
                    return rhs;
                nSeen--;
                Pop(ref cmpListItem);
            }

            // If nothing after this element changed, the original tail is reused by returning
            // remaining itself. Otherwise only this cell is rebuilt in front of the new tail.
            return ReferenceEquals(rhs, remaining.Rest)
                ? remaining
                : MakeAppend(remaining.First, rhs);
        }


        /// <summary>
        /// Create a new tree just like the old one, but with 
        /// one substitution.  If nothing changes, this list itself is returned.
        /// </summary>
        /// <param name="oldElem">
        /// The old element - note that a substitute is only performed when the two elements
        /// are "the same object", not merely "equivalent".
        /// </param>
        /// <param name="newElem">
        /// The new element to put into the tree; note that the elements in the tree are
        /// still the """same objects""" up until the point of this substitute, so don't
        /// do "destructive" modificaiton or substitution in NewTrees created here.
        /// </param>
        public SingleList Substitute(object oldElem, object newElem)
        {
            if (IsEmpty())
                return this;
            // This holds the replacement head. It stays the same object as First unless a
            // substitution happens here or deeper down.
            var max = First;
            // This uses reference equality, so an equal but separate object is not replaced.
            if (First == oldElem)
            {
                max = newElem;
            }
            else if (First is SingleList newTree)
            {
                // Nested lists are searched recursively. An unchanged sublist comes back as the
                // same object, so the check below still sees no change.
                max = newTree.Substitute(oldElem, newElem);
            }

            var partially = Rest.Substitute(oldElem, newElem);
            // If the head and the tail are both unchanged by reference, the original is returned.
            // Cells are rebuilt only in front of the first change.
            if ( (max == First) && ReferenceEquals(partially, Rest))
                return this;
            else
            {
                return Prepend(max, partially);
            }
        }

        //--------------------------------------------------------------------------------------------------
        //    ToString
        //--------------------------------------------------------------------------------------------------

        /// <summary>
        /// This version of "ToString for a SingleList uses default level and length values.
        /// </summary>
        public override string ToString()
        {
            return ToString(DefaultPrintLevel, DefaultPrintLength);
        }


        /// <summary>
        /// Print a SingleList in "standard LISP syntax", using the "library pretty printer".
        /// Note that we don't use the "standard" `override ToString()` signature because
        /// we want to be able to specify a printlevel and printlength to the output generator,
        /// so the output doesn't "blow up" when it prints out large interconnected data structures
        /// (like, say, looks like circular linked lists, or tables with pointers back to other
        /// objects that, in turn, have pointers to the table...)
        /// </summary>
        /// <param name="printLevel">
        /// How far away do we go, if the structure of the list has "more levels of nested lists"
        /// than this?  Starting at "1", we'll print the nested list, but see a "#" instead of
        /// a list at any second or later level of nesting.
        /// </param>
        /// <param name="printLength">
        /// How big do we let lists become before we only see a "#", rather than having the
        /// list explode?  Lists bigger than this print with `#` in place of elements after
        /// this many elements are seen.
        /// </param>
        /// <returns>
        /// A string of printed output "similar to Lisp syntax".
        /// </returns>
        public string ToString(int printLevel, int printLength)
        {
            using var sw = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            // printLength and printLevel cut off long or deeply nested structures, so printing in
            // the debugger stays bounded. The outer using keeps the StringWriter open until the
            // PrettyTextWriter has been disposed and flushed.
            using (PrettyTextWriter ptw = PrettyPrinter.LogicalBlock(sw,
                null, 0, null, null, null, false, null, null, printLength, printLevel, false, true, null, null, null))
            {
                var tw = ptw;
                tw.WriteObject(this);
            }
            // This is read only after the inner using ends, so any output still buffered in the
            // pretty writer is included.
            return sw.ToString();
        }


        //--------------------------------------------------------------------------------------------------
        //    GetEnumerator
        //--------------------------------------------------------------------------------------------------

        /// <summary>
        /// Get an IEnumerator for this SingleList, to implement the IEnumerable interface
        /// (and packages that use/require it.)
        /// </summary>
        /// <returns>
        /// The result IEnumerator, for iterating over this node's contents from the root.
        /// </returns>
        public System.Collections.Generic.IEnumerator<object?> GetEnumerator()
        {
            var rh = this;
            // The end is found by type, not by IsEmpty. Because EmptyList is the only terminator,
            // both checks mean the same thing.
            while (rh is not ListTerminator)
            { 
                yield return rh.First;
                rh = rh.Rest;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        //    OBJECT CONSTRUCTION STATIC ROUTINES


        /// <summary>
        /// Return "the same list as was input" if every element of the list yields an "unchanged"
        /// object when passed through maybeNewElement; return a new list "with that change" if
        /// the contribution of maybeNewElement yields a new element value.  This is designed
        /// to be a "one-swoop" non-destructive list update utility.  Note that if a new element
        /// is returned, the new list has the "old" elements leading up to the new-result-object
        /// element, followed by the new result, followed by "the remainder of the old list as
        /// merely translated through maybeNewElement".  Note that if the lists are large, this is
        /// an "expensive" operation - because we have to "start at the beginning" and "push" all
        /// of the old elements into a reversed new list!
        /// </summary>
        /// <param name="oldList">
        /// The list we're checking for "identity" vs. "translation through a mapping function".
        /// </param>
        /// <param name="maybeNewElement">
        /// A mapping function; given an element of the old list, map it onto a "maybe new"
        /// element via this method.  If the result of this mapping function is different
        /// than the old item, build a new list with this element there.
        /// </param>
        /// <returns></returns>
        public static SingleList MaybeNewList(SingleList oldList, Func<object, object> maybeNewElement)
        {
            var ptr = oldList;
            while (!ptr.IsEmpty())
            {
                var curr = Pop(ref ptr);
                var newElem = maybeNewElement(curr);
                // Elements are compared by reference, so a mapper that returns an equal but new
                // object, or boxes a value again, counts as a change.
                if (newElem != curr)
                {  
                    var newList = SingleList.EmptyList;
                    // The unchanged prefix is copied up to the first changed element. The test is
                    // by reference, so an earlier element that is the same object as curr stops
                    // the copy too early.
                    while (oldList.First != curr)
                    {
                        // Pop only moves the local oldList variable, and the caller's list cells
                        // are never changed.
                        Push(Pop(ref oldList), ref newList);
                    }
                    // This skips the old cell whose element has already been replaced.
                    Pop(ref oldList);
                    Push(newElem, ref newList);
                    while (!ptr.IsEmpty())
                    {
                        // Elements after the first change are always mapped again, so the mapper
                        // runs twice on no element, and the whole remainder is rebuilt.
                        Push(maybeNewElement(Pop(ref ptr)), ref newList);
                    }

                    // newList holds only cells made here, so reversing it in place is safe.
                    return newList.ReverseDestructively();
                }
            }

            // All the objects checked out as-is
            return oldList;
        }

        /// <summary>
        /// Given that `oldList` has the items in the same position as new, and has the same
        /// tail, return `oldList`, otherwise, make a new list starting where "they" changed.
        /// </summary>
        /// <param name="oldList">
        /// The list we review to see what "would" change.
        /// </param>
        /// <param name="element1">
        /// The 
        /// new element to put into a new list if `oldList` isn't "what we'd like to construct".
        /// </param>
        /// <param name="newTail">
        /// The tail-end of the what we think our new list would look like - note that any element
        /// along the `oldList` that differs from "requested new list" means "what we'll
        /// build to return as a caller is a fresh list."
        /// </param>
        /// <returns>
        ///  oldList, unless `element1 != first` or `newTail != tail of oldList`.
        /// </returns>
        public static SingleList MaybeNewListWithTail(SingleList oldList, object element1, SingleList newTail)
        {
            if (oldList.IsEmpty())
                return Prepend(element1, newTail);
            // The head is compared by reference and the tail by identity. For example, passing
            // oldList's own First and Rest gives back oldList.
            if (oldList.First != element1 || ! ReferenceEquals(oldList.Rest, newTail))
                return Prepend(element1, newTail);
            return oldList;
        }


        /// <summary>
        /// Given that `oldList` has the items in the same position as new, and has the same
        /// tail, return `oldList`, otherwise, make a new list starting where "they" changed.
        /// </summary>
        /// <param name="oldList">
        /// The list we review to see what "would" change.
        /// </param>
        /// <param name="element1">
        /// A new element to put into a new list if `oldList` isn't "what we'd like to construct".
        /// </param>
        /// <param name="element2">
        /// The element just after `element1` if oldList differs from the new list we'd
        /// like to construct.
        /// </param>
        /// <param name="newTail">
        /// The tail-end of the what we think our new list would look like - note that any element
        /// along the `oldList` that differs from "requested new list" means "what we'll
        /// build to return as a caller is a fresh list."
        /// </param>
        /// <returns>
        /// oldList, unless an element differs or `newTail != tail of oldList`.
        /// </returns>
        public static SingleList MaybeNewListWithTail(SingleList oldList, object element1, object element2, SingleList newTail)
        {
            if (oldList.IsEmpty())
                return Prepend(element1, Prepend(element2, newTail));
            // The tail is rebuilt first, so that an unchanged tail keeps its identity and this
            // cell can then be reused.
            newTail = MaybeNewListWithTail(oldList.Rest, element2, newTail);
            if (oldList.First != element1 || !ReferenceEquals(oldList.Rest, newTail))
                return Prepend(element1, newTail);
            return oldList;
        }
        /// <summary>
        /// Given that `oldList` has the items in the same position as new, and has the same
        /// tail, return `oldList`, otherwise, make a new list starting where "they" changed.
        /// </summary>
        /// <param name="oldList">
        /// The list we review to see what "would" change.
        /// </param>
        /// <param name="element1">
        /// A new element to put into a new list if `oldList` isn't "what we'd like to construct".
        /// </param>
        /// <param name="element2">
        /// The element just after `element1` if oldList differs from the new list we'd
        /// like to construct.
        /// </param>
        /// <param name="element3">
        /// The element just after `element2` if oldList differs from the new list we'd 
        /// like to construct.
        /// </param>
        /// <param name="newTail">
        /// The tail-end of the what we think our new list would look like - note that any element
        /// along the `oldList` that differs from "requested new list" means "what we'll
        /// build to return as a caller is a fresh list."
        /// </param>
        /// <returns>
        /// oldList, unless an element differs or `newTail != tail of oldList`.
        /// </returns>
        public static SingleList MaybeNewListWithTail(SingleList oldList, object element1, object element2, object element3, SingleList newTail)
        {
            if (oldList.IsEmpty())
                return Prepend(element1, Prepend(element2, Prepend(element3, newTail)));
            newTail = MaybeNewListWithTail(oldList.Rest, element2, element3, newTail);
            if (oldList.First != element1 || !ReferenceEquals(oldList.Rest, newTail))
                return Prepend(element1, newTail);
            return oldList;
        }


        /// <summary>
        /// Compare `oldList` to the elements provided, and if none differ, return `oldList`;
        /// otherwise, make a new list from `item1..itemn`.
        /// </summary>
        /// <param name="oldList">
        /// The 'original brand' starting list, to see if it is the same "after" we compute
        /// new elements on it with MaybeNewList.
        /// </param>
        /// <param name="item1">
        /// The new element to make the "new list" start with; it if's not "equal" to oldList`s first,
        /// we return a fresh list.
        /// </param>
        /// <returns>
        /// `oldList`, unless `item1  != oldList.first`
        /// </returns>
        public static SingleList MaybeNewListFromItems(SingleList oldList, object item1)
        {
            // This reuses oldList only if it has exactly one element and that element is the same
            // reference as item1.
            if (!oldList.IsEmpty() && oldList.First == item1 && oldList.Rest.IsEmpty())
                return oldList;
            var ret = SingleList.EmptyList;
            Push(item1, ref ret);
            return ret;
        }
        /// <summary>
        /// Compare `oldList` to the elements provided, and if none differ, return `oldList`;
        /// otherwise, make a new list from `item1..itemn`.
        /// </summary>
        /// <param name="oldList">
        /// The 'original brand' starting list, to see if it is the same "after" we compute
        /// new elements on it with MaybeNewList.
        /// </param>
        /// <param name="item1">
        /// The new element(s) to make the "new list" be made of; if any item in the constructed
        /// list isn't "equal" to elements in `oldList`, return the fresh list, otherwise 
        /// return oldList.
        /// </param>
        /// <returns>
        /// `oldList`, unless `item1..itemn  != oldList.list[1..n]`
        /// </returns>
        public static SingleList MaybeNewListFromItems(SingleList oldList, object item1, object item2)
        {
            // The length is checked too, so a longer oldList with a matching start still gives a
            // fresh list.
            if (!oldList.IsEmpty() &&
                oldList.First == item1 && 
                !oldList.Rest.IsEmpty() &&
                oldList.Second == item2 && 
                 oldList.Rest.Rest.IsEmpty() )
                return oldList;
            var newList = SingleList.EmptyList;
            Push(item2, ref newList);
            Push(item1, ref newList);
            return newList;
        }
        /// <summary>
        /// Compare `oldList` to the elements provided, and if none differ, return `oldList`;
        /// otherwise, make a new list from `item1..itemn`.
        /// </summary>
        /// <param name="oldList">
        /// The 'original brand' starting list, to see if it is the same "after" we compute
        /// new elements on it with MaybeNewList.
        /// </param>
        /// <param name="item1">
        /// The new element(s) to make the "new list" be made of; if any item in the constructed
        /// list isn't "equal" to elements in `oldList`, return the fresh list, otherwise 
        /// return oldList.
        /// </param>
        /// <returns>
        /// `oldList`, unless `item1..itemn  != oldList.list[1..n]`
        /// </returns>
        public static SingleList MaybeNewListFromItems(SingleList oldList, object item1, object item2, object item3)
        {
            if (!oldList.IsEmpty() &&
                oldList.First == item1 &&
                !oldList.Rest.IsEmpty() &&
                oldList.Second == item2 &&
                !oldList.Rest.Rest.IsEmpty() &&
                oldList.Third == item3 &&
                oldList.Rest.Rest.Rest.IsEmpty())
                return oldList;
            var newList = SingleList.EmptyList;
            Push(item3, ref newList);
            Push(item2, ref newList);
            Push(item1, ref newList);
            return newList;
        }
        /// <summary>
        /// Compare `oldList` to the elements provided, and if none differ, return `oldList`;
        /// otherwise, make a new list from `item1..itemn`.
        /// </summary>
        /// <param name="oldList">
        /// The 'original brand' starting list, to see if it is the same "after" we compute
        /// new elements on it with MaybeNewList.
        /// </param>
        /// <param name="item1">
        /// The new element(s) to make the "new list" be made of; if any item in the constructed
        /// list isn't "equal" to elements in `oldList`, return the fresh list, otherwise 
        /// return oldList.
        /// </param>
        /// <returns>
        /// `oldList`, unless `item1..itemn  != oldList.list[1..n]`
        /// </returns>
        public static SingleList MaybeNewListFromItems(SingleList oldList, object item1, object item2, object item3, object item4)
        {
            if (!oldList.IsEmpty() &&
                oldList.First == item1 &&
                !oldList.Rest.IsEmpty() &&
                oldList.Second == item2 &&
                !oldList.Rest.Rest.IsEmpty() &&
                oldList.Third == item3 &&
                !oldList.Rest.Rest.Rest.IsEmpty() &&
                oldList.Fourth == item4 &&
                oldList.Rest.Rest.Rest.Rest.IsEmpty())
                return oldList;

            var newList = SingleList.EmptyList;
            Push(item4, ref newList);
            Push(item3, ref newList);
            Push(item2, ref newList);
            Push(item1, ref newList);
            return newList;
        }
    }


    /// <summary>
    /// A class to hold convenience methods for the SinglyLinkedList{TItem} type.
    /// </summary>
    public static class SinglyLinkedListExtensions
    {
        /// <summary>
        /// Adds all elements in the source sequence onto a new linked list, one-by-one, then
        /// reverses that list destructively before returning it.
        /// </summary> 
        /// <typeparam name="TItem"></typeparam>
        /// <param name="sequence"></param>
        /// <returns></returns>
        public static SinglyLinkedList<TItem> ToSinglyLinkedList<TItem>(this IEnumerable<TItem> sequence)
        {
           // Push builds the list in reverse, and the reverse at the end puts it back in sequence
           // order.
           var list = new SinglyLinkedList<TItem>();
           foreach (var element in sequence)
           {
              list.Push(element);
           }
            list.ReverseDestructively();
            return list;
        }
    }
}
