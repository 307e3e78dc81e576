/*
 * Defines the items kept in the output queue: text runs, indentation changes, block starts and
 * ends, and newlines. SectionStart items stay open until EnqueueNewline gives them an end, and
 * MaybeOutput measures columns up to that end to decide whether a section fits. When a block does
 * not fit, ReallyStartLogicalBlock pushes a LogicalBlockData onto the block stack, and the
 * matching BlockEnd pops it.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using TelveTro.Common.Collections;

namespace TelveTro.Common.PrettyPrinting
{
    public sealed partial class PrettyTextWriter
    {
        #region LogicalBlockData Class
        
        /// <summary>
        /// Layout state for one block that did not fit on its line; OutputLine reads it to prefix
        /// and indent each new line.
        /// </summary>
        private class LogicalBlockData
        {
            public readonly int StartColumn;

            [NotNull]
            public readonly string EffectivePerLinePrefix;

            /// <summary>
            /// Set from a QueuedIndent as max(0, base + amount - prefix length); a Block indent of
            /// 2 at start column 10 with an empty prefix gives 12.
            /// </summary>
            public int Indentation;

            public int SectionColumn;

            /// <summary>
            /// Sum of this block's suffix length and those of its enclosing blocks; FitsOnLine
            /// reserves this room on the last allowed line.
            /// </summary>
            public readonly int SuffixLength;

            /// <summary>
            /// A Fill newline always breaks once the line number has passed this line.
            /// </summary>
            public int SectionStartLine;

            public LogicalBlockData(
                int startColumn,
                int sectionColumn,
                [NotNull] string effectivePerLinePrefix,
                int indentation,
                int suffixLength,
                int sectionStartline
                )
            {
                StartColumn = startColumn;
                SectionColumn = sectionColumn;
                EffectivePerLinePrefix = effectivePerLinePrefix ?? string.Empty;
                Indentation = indentation;
                SuffixLength = suffixLength;
                SectionStartLine = sectionStartline;
            }
        }
        
        #endregion

        #region QueuedText Class

        [DebuggerDisplay("Text: {Text}")]
        private class QueuedText : IQueueItem
        {
            /// <summary>
            /// Mutable because OutputLine trims trailing spaces from queued text in place.
            /// </summary>
            public string Text;

            public QueuedText(string text)
            {
                Text = text;
            }
        }
        
        #endregion

        #region SectionStart Class
        
        private abstract class SectionStart : IQueueItem
        {
            public readonly int Depth;
            /// <summary>
            /// Stays null while the section is open; EnqueueNewline sets it to the first later
            /// newline whose depth is at most Depth.
            /// </summary>
            public ISectionEnd EndOfSection;

            protected SectionStart(int depth)
            {
                Depth = depth;
            }

            protected virtual string DebuggerStateDisplay
            {
                get { return EndOfSection != null ? "" : " open section"; }
            }
        }
        
        #endregion

        #region BlockStart Class

        /// <summary>
        /// A SingleList goes in List; any other IEnumerable gets an enumerator that is advanced
        /// once here, so Pop can return Current and then advance it.
        /// </summary>
        [DebuggerDisplay("BlockStart: {DebuggerStateDisplay,nq}")]
        private class BlockStart : SectionStart
        {
            [CanBeNull]
            public SingleList List;

            [CanBeNull]
            public readonly System.Collections.IEnumerator Iterator;

            public bool IteratorAtEnd;
            public readonly string PerLinePrefix;
            public readonly string Suffix;
            public BlockEnd EndOfBlock;
            /// <summary>
            /// Counts LogicalBlock calls made while output was disabled; EndLogicalBlock decrements
            /// this instead of popping the block.
            /// </summary>
            public int ElidedLevels;
            /// <summary>
            /// Undoes the block's bindings when EndLogicalBlock disposes it.
            /// </summary>
            public IDisposable BlockOptions;
            /// <summary>
            /// Pop compares this with MaxLength, and checks the remaining list for tags once it
            /// exceeds 1.
            /// </summary>
            public int NumPopped;

            public BlockStart(
                object possibleSequence,
                int elidedLevels,
                string prefix,
                string suffix,
                int depth,
                IDisposable options
                )
                : base(depth)
            {
                List = possibleSequence as SingleList;
                var enumerable = List == null ? possibleSequence as System.Collections.IEnumerable : null;
                if (enumerable != null)
                {
                    Iterator = enumerable.GetEnumerator();
                    IteratorAtEnd = !Iterator.MoveNext();
                }
                PerLinePrefix = prefix ?? string.Empty;
                Suffix = suffix ?? string.Empty;
                ElidedLevels = elidedLevels;
                BlockOptions = options;
                NumPopped = 0;
            }

            [UsedImplicitly]
            protected override string DebuggerStateDisplay
            {
                get { return (EndOfBlock == null ? "open block" : " ") + base.DebuggerStateDisplay; }
            }
        }

        #endregion

        #region BlockEnd Class

        /// <summary>
        /// RemovePendingOps matches it by reference to stop clearing, and MaybeOutput pops the
        /// block stack when it reaches it.
        /// </summary>
        [DebuggerDisplay("BlockEnd")]
        private class BlockEnd : IQueueItem
        {
        }

        #endregion

        #region Newline Class

        /// <summary>
        /// Ends the sections opened before it and opens a new one. Depth is the count of pending
        /// blocks when it is queued.
        /// </summary>
        [DebuggerDisplay("Newline: {DebuggerStateDisplay,nq}")]
        private class Newline : SectionStart, ISectionEnd
        {
            public Newline(int depth, InternalNewlineKind kind)
                : base(depth)
            {
                Kind = kind;
            }

            public InternalNewlineKind Kind { get; private set; }

            protected override string DebuggerStateDisplay
            {
                get { return Kind + base.DebuggerStateDisplay; }
            }
        }
        #endregion

        #region QueuedIndent Class
        
        /// <summary>
        /// A Block indent is measured from the block's start column; any other kind is measured
        /// from the column where this item sits in the queue.
        /// </summary>
        private class QueuedIndent : IQueueItem
        {
            public QueuedIndent(IndentationKind kind, int amount)
            {
                Kind = kind;
                Amount = amount;
            }

            public IndentationKind Kind { get; private set; }

            public int Amount { get; private set; }
        }
        #endregion
    }
}
