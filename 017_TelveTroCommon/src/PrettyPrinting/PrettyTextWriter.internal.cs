/*
 * Holds the writer's shared mutable state: the target, the output queue with its column
 * bookkeeping, the stack of block layout data, the pending logical blocks, and dynamically bound
 * options and tagging state. Bindable fields are rebound by LogicalBlock and WriteObject and
 * restored when those bindings are disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using TelveTro.Common.Collections;

namespace TelveTro.Common.PrettyPrinting
{
    public sealed partial class PrettyTextWriter
    {
        private DynamicallyBindable<TextWriter> _target;
        private int _lineNumber;
        private readonly StringBuilder _accumulator = new StringBuilder();
        private SinglyLinkedList<IQueueItem> _queueOldest;
        private SinglyLinkedList<IQueueItem> _queueNewest;
        private readonly Stack<LogicalBlockData> _blocks;
        private SinglyLinkedList<BlockStart> _pendingBlocks;
        /// <summary>
        /// NextColumn adds this to _queuedTextLength and the accumulator length. OutputLine resets
        /// it to 0 after a written line break.
        /// </summary>
        private int _queueStartColumn;
        private int _queuedTextLength;
        private readonly DynamicallyBindable<BindableOptions> _options;
        private readonly DynamicallyBindable<int> _currentLevel;
        private readonly DynamicallyBindable<bool> _inWriteObject;
        private readonly DynamicallyBindable<IDictionary<object, int>> _taggedObjects;
        private readonly DynamicallyBindable<HashSet<int>> _tagsPrinted;
        /// <summary>
        /// Non-null only during the discovery pass in TagObjects. The tag methods use it to tell
        /// discovery from real printing.
        /// </summary>
        private HashSet<object> _objectsSeen;
        /// <summary>
        /// Once set, most write and control operations return early until the binding is restored.
        /// </summary>
        private readonly DynamicallyBindable<bool> _logicalBlockOutputDisabled;
        private readonly IFormatProvider _formatProvider;

        /// <summary>
        /// The kinds of newline queued by <see cref="PrettyTextWriter.WriteNewline(NewlineKind)"/>,
        /// plus <see cref="InternalNewlineKind.Literal"/> for line feeds written as text.
        /// </summary>
        private enum InternalNewlineKind
        {
            /// <summary>
            /// WriteNewline casts NewlineKind straight to this enum, so these numeric values must
            /// match NewlineKind's.
            /// </summary>
            Fill = 2,
            Linear = 0,
            Miser = 1,
            Mandatory = 3,
            Literal = 4,
        }
    }
}
