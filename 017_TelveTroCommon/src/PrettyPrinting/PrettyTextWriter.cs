using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using TelveTro.Common.Collections;

namespace TelveTro.Common.PrettyPrinting
{
    // The Common Lisp Hyperspec section "22.1.2 Pretty Printer Concepts"
    // was useful in the implementation of this class:
    //
    // http://www.lispworks.com/documentation/HyperSpec/Body/22_ab.htm

    /// <summary>
    /// Formats arbitrary data in a way that is suitable for both human reading and machine
    /// parsing.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <see cref="PrettyTextWriter"/> encapsulates a target <see cref="TextWriter"/>. Text
    /// written to the <see cref="PrettyTextWriter"/> ultimately ends up in the target. In
    /// addition, <see cref="PrettyTextWriter"/> supports pretty printing by interpreting the
    /// control operations <see cref="PrettyTextWriter.LogicalBlock"/>, <see
    /// cref="PrettyTextWriter.WriteNewline"/>, <see cref="PrettyTextWriter.Indent"/>, and <see
    /// cref="PrettyTextWriter.Pop"/>. In general these operations affect how text written to the
    /// <see cref="PrettyTextWriter"/> is laid out in the output when the target writer is
    /// eventually reached. For example, it is typical to think of a <see cref="PrettyTextWriter"/>
    /// as buffering output: text output is queued by the <see cref="PrettyTextWriter"/> until some
    /// control operation or the end of the (optionally) limited output width forces it to be
    /// written to the target. Text still queued is written to the target when the
    /// <see cref="PrettyTextWriter"/> is disposed.
    /// </para>
    /// <para>
    /// The <see cref="PrettyTextWriter.Write(object)"/> method controls how objects of various
    /// kinds are represented, in some cases by calls to the control operations. Applications can
    /// also specify custom representations for new types of objects by providing delegates in
    /// <see cref="PrintDispatchTable"/>.
    /// </para>
    /// </remarks>
    public sealed partial class PrettyTextWriter : TextWriter
    {
        /// <summary>
        /// Initializes a <see cref="PrettyTextWriter"/> object.
        /// </summary>
        /// <param name="target">The target <see cref="TextWriter"/>.</param>
        /// <param name="currentColumn">The column number after the last character written to the
        ///                             target output stream.</param>
        /// <param name="outputFormatProvider">The <see cref="IFormatProvider"/> that should be
        ///                                    chosen when writing to the <see cref="PrettyTextWriter"/>'s
        ///                                    underlying <see cref="TextWriter"/>. Pass null
        ///                                    to choose the <see cref="PrettyTextWriter"/>'s
        ///                                    invariant format provider.</param>
        /// <remarks>
        /// This constructor can be used to connect a pretty printing writer to some context in
        /// which column number and a <see cref="IFormatProvider"/> are already being maintained.
        /// <paramref name="currentColumn"/> allows the applications to specify the column number
        /// after the last character written to the target output stream.
        /// </remarks>
        internal PrettyTextWriter(
            [NotNull] TextWriter target,
            int currentColumn,
            [CanBeNull] IFormatProvider outputFormatProvider = null
            )
            : base(outputFormatProvider ?? CultureInfo.InvariantCulture)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            _formatProvider = outputFormatProvider ?? CultureInfo.InvariantCulture;
            _target = new DynamicallyBindable<TextWriter>(target);
            _blocks = new Stack<LogicalBlockData>();
            // The root block has no prefix, indentation or suffix, so the stack is never empty
            // while output is flushed and Peek always has a frame.
            _blocks.Push(new LogicalBlockData(0, 0, "", 0, 0, 0));
            _pendingBlocks = new SinglyLinkedList<BlockStart>();
            // Seeds the column count so fit decisions account for text already on the target line.
            _queueStartColumn = currentColumn;
            _options = new DynamicallyBindable<BindableOptions>(new BindableOptions());
            _currentLevel = new DynamicallyBindable<int>(-1);
            _inWriteObject = new DynamicallyBindable<bool>(false);
            _objectsSeen = null;
            _taggedObjects = new DynamicallyBindable<IDictionary<object, int>>(null);
            _tagsPrinted = new DynamicallyBindable<HashSet<int>>(null);
            _logicalBlockOutputDisabled = new DynamicallyBindable<bool>(false);
            // Console output adopts the window width as the right margin; other targets keep the
            // default of 132.
            if (target == Console.Out && !Console.IsOutputRedirected)
            {
                _options.Value.RightMargin = Console.WindowWidth;
            }
        }

        /// <summary>
        /// Returns the character encoding in which the output is being written.
        /// </summary>
        /// <returns>The character encoding in which the output is being written.</returns>
        public override Encoding Encoding
        {
            get { return _target.Value.Encoding; }
        }

        /// <summary>
        /// Gets or sets the new line string to use when only piping out text. Does not stop the
        /// pretty text writer from outputting newline characters due to exceeding the right
        /// margin, or other rules that can force the line to be output.
        /// </summary>
        /// <returns>
        /// The new line string to use.
        /// </returns>
        public override string NewLine
        {
            get { return _target.Value.NewLine; }
            set { _target.Value.NewLine = value; }
        }

        /// <summary>
        /// Gets the <see cref="IFormatProvider"/> that should be chosen when writing
        /// text to this <see cref="PrettyTextWriter"/>'s underlying <see cref="TextWriter"/>.
        /// </summary>
        public override IFormatProvider FormatProvider
        {
            // Readable output always formats with the invariant culture so a parser can read it
            // back regardless of the caller's provider.
            get { return Readable ? CultureInfo.InvariantCulture : _formatProvider; }
        }

        /// <summary>
        /// <para>
        /// Gets a value indicating whether pretty printing is enabled.
        /// </para>
        /// <para>
        /// Other than the output of newlines, there is no way for an application to directly test
        /// whether pretty printing is enabled. However components can use <see
        /// cref="Pretty"/> to implement special formatting in those cases where the newlines
        /// are the same whether or not pretty printing is enabled.
        /// </para>
        /// </summary>
        public bool Pretty
        {
            get { return _options.Value.Pretty; }
        }

        /// <summary>
        /// Gets the right margin the pretty printer uses on column positions. The default is
        /// <c>132</c>, or the width of the console window when the target is the console.
        /// </summary>
        public int RightMargin
        {
            get { return _options.Value.RightMargin; }
        }

        /// <summary>
        /// Gets the width of the area before the right margin within which logical blocks are
        /// printed in miser style. A value of <c>-1</c> (the default) disables miser style.
        /// </summary>
        public int MiserWidth
        {
            get { return _options.Value.MiserWidth; }
        }

        /// <summary>
        /// After this many lines of output, output is abbreviated. A value of <c>-1</c> (the
        /// default) means there is no limit on output lines and output is never abbreviated on
        /// that basis.
        /// </summary>
        public int MaxLines
        {
            get { return _options.Value.MaxLines; }
        }

        /// <summary>Gets the table that controls the behavior of <see cref="PrettyTextWriter.Write(object)"/>.</summary>
        public PrintDispatchTable DispatchTable
        {
            get { return _options.Value.DispatchTable; }
        }

        /// <summary>Gets the object that controls how sequences of identifiers are interpreted.</summary>
        public SingleListReader SyntaxReader
        {
            get { return _options.Value.SyntaxReader; }
        }

        /// <summary>
        /// <see langword="true"/> if a call to this object's <see cref="PrettyTextWriter.Write(object)"/> method, <see
        /// cref="PrettyTextWriter.LogicalBlock"/> method, or any other potentially
        /// nesting method will result in nested output being elided due to <see
        /// cref="PrettyTextWriter.MaxLevel"/>.
        /// </summary>
        public bool MaxNestingLevelReached
        {
            get { return MaxLevel >= 0 && _currentLevel.Value >= MaxLevel; }
        }

        /// <summary>
        /// Called by <see cref="PrettyTextWriter.WriteObject" />, <see cref="PrettyTextWriter.LogicalBlock" />,
        /// and other methods that control output. Applications generally don't need to call
        /// this method directly.
        /// </summary>
        public void WriteLevelElisionMark()
        {
            Write('#');
        }

        /// <summary>
        /// Writes a <see cref="char"/>. A line feed is queued as a literal newline and a
        /// carriage return is ignored.
        /// </summary>
        /// <param name="value">The Unicode character to write.</param>
        public override void Write(char value)
        {
            switch (value)
            {
            case '\n':
                EnqueueNewline(InternalNewlineKind.Literal);
                break;
            // Carriage returns are dropped so a CR LF pair yields one queued newline, not two.
            case '\r':
                break;
            default:
                // While the target is bound to Null (the tag discovery pass), text is discarded
                // instead of accumulated, so that pass produces no output.
                if (_target.Value != Null)
                {
                    _accumulator.Append(value);
                }
                break;
            }
        }

        /// <summary>
        /// Writes an arbitrary object as by <see cref="PrettyTextWriter.WriteObject"/>.
        /// </summary>
        /// <param name="value">The object to write.</param>
        public override void Write(object value)
        {
            WriteObject(value);
        }

        private void Enqueue(IQueueItem item)
        {
            // During the discovery pass nothing is queued, which keeps the queue unchanged by the
            // second walk over the object.
            if (_target.Value == Null)
            {
                return;
            }
            // Pending characters must enter the queue before the item so the queue keeps the order
            // in which things were written.
            FlushAccumulatorToQueue();
            var newNode = new SinglyLinkedList<IQueueItem>();
            newNode.Push(item);
            if (_queueOldest.IsEmpty)
            {
                _queueOldest = newNode;
            }
            else
            {
                _queueNewest.Rest = newNode;
            }
            _queueNewest = newNode;
        }

        /// <summary>
        /// Walks the queue from the oldest item and decides each newline and block start as soon as
        /// its fit is known; it stops at the first item whose fit is still undetermined so later
        /// items keep their order.
        /// </summary>
        private void MaybeOutput(bool forceNewlines)
        {
            FlushAccumulatorToQueue();
            var node = _queueOldest;
            while (!node.IsEmpty)
            {
                var queued = node.First();
                var newline = queued as Newline;
                if (newline != null)
                {
                    // A null result means the section's end has not been queued yet and the margin
                    // is not exceeded, so the decision must wait for more text.
                    bool? done = null;
                    switch (newline.Kind)
                    {
                    case InternalNewlineKind.Linear:
                    case InternalNewlineKind.Mandatory:
                    case InternalNewlineKind.Literal:
                        done = false;
                        break;
                    case InternalNewlineKind.Miser:
                        // Miser newlines break only while the enclosing block is in miser style.
                        done = !IsMisering();
                        break;
                    case InternalNewlineKind.Fill:
                        // A fill newline breaks if the previous section already wrapped onto a new
                        // line, otherwise only when the next section would not fit.
                        if (IsMisering() || _lineNumber > _blocks.Peek().SectionStartLine)
                        {
                            done = false;
                        }
                        else
                        {
                            done = FitsOnLine(newline.EndOfSection, forceNewlines);
                        }
                        break;
                    }
                    if (done == false)
                    {
                        OutputLine(newline, node.Rest);
                    }
                    else
                    {
                        if (done == null)
                        {
                            break;
                        }
                        // Decided items are blanked in place rather than unlinked; later scans
                        // skip them because they match no item type.
                        node.First = null;
                    }
                }
                else if (queued is QueuedIndent)
                {
                    var indent = (QueuedIndent) queued;
                    var blockData = _blocks.Peek();
                    // Block indentation is measured from the block's start column, current
                    // indentation from the column where this indent item sits in the queue.
                    var sectionColumn = indent.Kind == IndentationKind.Block
                        ? blockData.StartColumn
                        : Column(queued);
                    // Indentation is stored net of the per-line prefix, since the prefix is
                    // emitted separately; for example a block at column 10 with amount 2 and a
                    // 4-character prefix stores 8. Negative results clamp to 0.
                    blockData.Indentation = Math.Max(
                        0,
                        checked(
                            sectionColumn + indent.Amount -
                            blockData.EffectivePerLinePrefix.Length
                            )
                        );
                }
                else if (queued is BlockStart)
                {
                    var blockItem = (BlockStart) queued;
                    // If the block's first section fits, its newlines and indents can never fire,
                    // so they are removed up to its end and the block is never pushed.
                    if (FitsOnLine(blockItem.EndOfSection, forceNewlines) == true)
                    {
                        RemovePendingOps(blockItem.EndOfBlock);
                        node.First = null;
                    }
                    else if (FitsOnLine(blockItem.EndOfSection, forceNewlines) == false)
                    {
                        ReallyStartLogicalBlock(blockItem);
                        node.First = null;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (queued is BlockEnd)
                {
                    _blocks.Pop();
                    node.First = null;
                }
                node = node.Rest;
            }
        }

        private void OutputLine(Newline until, SinglyLinkedList<IQueueItem> rest)
        {
            // The texts are materialised first because trimming changes them and the queue head is
            // replaced afterwards.
            var texts = QueuedTexts(until).ToArray();
            // The length is taken before trimming, so it matches what was added to the queued-text
            // count.
            var lineLength = texts.Sum(qt => qt.Text.Length);
            var literalNewline = until.Kind == InternalNewlineKind.Literal;
            if (!literalNewline)
            {
                // Trailing spaces before a generated break are trimmed only from the last
                // non-blank piece; literal newlines keep the text exactly as written.
                foreach (var queuedText in Enumerable.Reverse(texts))
                {
                    queuedText.Text = queuedText.Text.TrimEnd(' ');
                    if (queuedText.Text.Length > 0)
                    {
                        break;
                    }
                }
            }
            foreach (var queuedText in texts)
            {
                _target.Value.Write(queuedText.Text);
            }
            var lineNumber = _lineNumber + 1;
            // When the line cap is reached, " .." ends the output and the queue head moves past
            // the written text, so nothing further is written on a new line.
            if (MaxLines >= 0 && lineNumber >= MaxLines)
            {
                _target.Value.Write(" ..");
                _queueStartColumn = checked(_queueStartColumn + lineLength + 3);
                _queuedTextLength -= lineLength;
                _queueOldest = rest;
                if (_queueOldest.IsEmpty)
                {
                    _queueNewest = _queueOldest;
                }
                return;
            }
            else
            {
                _lineNumber = lineNumber;
            }
            _target.Value.WriteLine();
            _queueStartColumn = 0;
            // Everything up to the newline has been written, so the new line starts at column 0
            // and the emitted length is subtracted from the queued count.
            _queuedTextLength -= lineLength;
            _queueOldest = rest;
            if (_queueOldest.IsEmpty)
            {
                _queueNewest = _queueOldest;
            }
            var blockData = _blocks.Peek();
            if (!literalNewline && (blockData.Indentation != 0))
            {
                // Indentation is pushed before the prefix so that, at the head of the queue, the
                // prefix comes first and the padding follows it.
                _queueOldest.Push(new QueuedText(string.Empty.PadRight(blockData.Indentation)));
                _queuedTextLength += blockData.Indentation;
            }
            if (!string.IsNullOrEmpty(blockData.EffectivePerLinePrefix))
            {
                _queueOldest.Push(new QueuedText(blockData.EffectivePerLinePrefix));
                _queuedTextLength += blockData.EffectivePerLinePrefix.Length;
            }
            // If the queue was empty, the pushed prefix and indentation nodes also become its
            // newest end.
            if (_queueNewest.IsEmpty)
            {
                _queueNewest = _queueOldest;
            }
            // Literal newlines do not start a new section, so a later fill newline still judges
            // fit against the earlier section.
            if (!literalNewline)
            {
                blockData.SectionColumn =
                    blockData.EffectivePerLinePrefix.Length + blockData.Indentation;
                blockData.SectionStartLine = lineNumber;
            }
        }

        private void RemovePendingOps(BlockEnd endOfBlock)
        {
            // Removes everything except text up to and including this block's end, leaving the
            // text in order.
            foreach (var oldestNodes in EachSubList(_queueOldest))
            {
                var first = oldestNodes.First;
                if (!(first is QueuedText))
                {
                    var l = oldestNodes;
                    l.First = null;
                    if (first == endOfBlock)
                    {
                        break;
                    }
                }
            }
        }

        private static IEnumerable<SinglyLinkedList<T>> EachSubList<T>(SinglyLinkedList<T> list)
        {
            while (!list.IsEmpty)
            {
                yield return list;
                list = list.Rest;
            }
        }

        private void ReallyStartLogicalBlock(BlockStart blockStart)
        {
            var column = Column(blockStart);
            var parentData = _blocks.Peek();
            var parentPrefix = parentData.EffectivePerLinePrefix;
            // The new block's section never starts left of the parent's prefix.
            var sectionColumn = Math.Max(column, parentPrefix.Length);
            var nextPrefix = blockStart.PerLinePrefix;
            if (!string.IsNullOrEmpty(nextPrefix))
            {
                // The parent prefix is padded so the new per-line prefix ends at the block's
                // column; for example a parent prefix "; " at column 6 with prefix "| " gives "; "
                // padded to 4 columns followed by "| ".
                parentPrefix = parentPrefix.PadRight(
                    Math.Max(0, checked(sectionColumn - nextPrefix.Length))
                    ) + nextPrefix;
            }
            var indentation = checked(sectionColumn - parentPrefix.Length);
            // Suffix lengths add up across nesting so the line-cap check can reserve room for
            // every closing delimiter still open.
            var suffixLength = checked(parentData.SuffixLength + blockStart.Suffix.Length);
            var newBlockData = new LogicalBlockData(
                column,
                column,
                parentPrefix,
                indentation,
                suffixLength,
                _lineNumber
                );
            _blocks.Push(newBlockData);
        }

        private IEnumerable<QueuedText> QueuedTexts(IQueueItem until)
        {
            // Column positions count only text queued ahead of the given item; for an item not in
            // the queue, all queued text is counted.
            return _queueOldest.TakeWhile(item => item != until).OfType<QueuedText>();
        }

        private bool? FitsOnLine(ISectionEnd until, bool forceNewlines)
        {
            var margin = RightMargin;
            // On the last allowed line the margin shrinks by the three characters of " .." and by
            // the open suffixes, so those can still be written.
            if (MaxLines >= 0 && MaxLines == _lineNumber)
            {
                margin -= 3;  // leave room for " .."
                margin -= _blocks.Peek().SuffixLength;
            }
            if (until != null)
            {
                // A known section end fits if its column is within the margin; an unknown end
                // forces a break only if a flush is forced or the current column already exceeds
                // the margin.
                return Column(until) <= margin;
            }
            else if (forceNewlines)
            {
                return false;
            }
            else if (NextColumn() > margin)
            {
                return false;
            }
            else
            {
                return null;
            }
        }

        private int NextColumn()
        {
            return checked(_queueStartColumn + _queuedTextLength + _accumulator.Length);
        }

        private int Column(IQueueItem item)
        {
            var startColumn = _queueStartColumn;
            return QueuedTexts(item).Aggregate(
                startColumn,
                (sum, t) => checked(sum + t.Text.Length)
                );
        }

        private bool IsMisering()
        {
            // Miser style applies when the space between the block's start column and the margin
            // is no wider than MiserWidth; -1 turns it off.
            return MiserWidth >= 0 && RightMargin - _blocks.Peek().StartColumn <= MiserWidth;
        }

        /// <summary>
        /// Resets all resources used by this <see cref="PrettyTextWriter"/> and flushes any
        /// outstanding output to the target writer.
        /// </summary>
        /// <remarks>
        /// An application must call <see cref="PrettyTextWriter.Dispose()"/> or <see
        /// cref="PrettyTextWriter.Close"/> to ensure that all output is actually written to the
        /// underlying target writer.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            // A null target marks a writer already disposed, so a second dispose does nothing.
            if (_target == null)
            {
                return;
            }
            if (disposing)
            {
                // End the innermost logical block
                EndLogicalBlock();
                // If there are pending uncompleted blocks, don't flush output
                if (_pendingBlocks.Any())
                {
                    return;
                }
                // Finally, flush all queued up text to the target writer
                foreach (var queuedText in _queueOldest.OfType<QueuedText>())
                {
                    _target.Value.Write(queuedText.Text);
                }
                _target = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// <para>
        /// Removes and returns the first object of the enclosing sequence.
        /// </para>
        /// <para>
        /// The return value is <c>null</c> in the following circumstances:
        /// </para>
        /// <para>
        /// Output of the enclosing logical block is disabled.
        /// </para>
        /// <para>
        /// <see cref="PrettyTextWriter.MaxLength"/> objects have already been popped; in that
        /// case "..." is written.
        /// </para>
        /// <para>
        /// The rest of the list is a circular reference (see <see cref="PrettyTextWriter.Circle"/>).
        /// </para>
        /// <para>
        /// The enclosing sequence is exhausted.
        /// </para>
        /// </summary>
        /// <returns>
        /// <para>
        /// The first item in the sequence, or <c>null</c> if no more output is desired.
        /// </para>
        /// </returns>
        public object Pop()
        {
            if (_logicalBlockOutputDisabled.Value)
            {
                return null;
            }
            if (!_pendingBlocks.Any())
            {
                throw new InvalidOperationException(
                    Translate.DeveloperInfo(
                        "PrettyTextWriter.Pop called outside of a logical block."
                        )
                    );
            }
            var innerBlock = _pendingBlocks.First;
            // Readable output ignores MaxLength so no element is dropped from something meant to
            // be parsed.
            if (!Readable && MaxLength >= 0 && innerBlock.NumPopped >= MaxLength)
            {
                Write("...");
                _logicalBlockOutputDisabled.Value = true;
                return null;
            }
            innerBlock.NumPopped = checked(innerBlock.NumPopped + 1);
            if (innerBlock.List != null)
            {
                // After the first element, the remaining list tail may itself be shared or
                // circular, so it is checked for a tag before it is popped.
                if (innerBlock.NumPopped > 1)
                {
                    if (MaybePrintTagDefinition(innerBlock.List, ". "))
                    {
                        // During normal output a newly defined tail is printed whole with FillList
                        // and the block stops popping.
                        if (_objectsSeen == null)
                        {
                            PrettyPrinter.FillList(this, innerBlock.List, true);
                            _logicalBlockOutputDisabled.Value = true;
                            return null;
                        }
                    }
                    else if (MaybePrintTagReference(innerBlock.List, ". "))
                    {
                        _logicalBlockOutputDisabled.Value = true;
                        return null;
                    }
                }
                return SingleList.Pop(ref innerBlock.List);
            }
            else if (innerBlock.Iterator != null && !innerBlock.IteratorAtEnd)
            {
                var item = innerBlock.Iterator.Current;
                // The iterator stays one step ahead, so IteratorAtEnd always says whether Current
                // still holds an element.
                innerBlock.IteratorAtEnd = !innerBlock.Iterator.MoveNext();
                return item;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Tests whether the enclosing sequence is exhausted.
        /// </summary>
        /// <returns><see langword="true"/> if the enclosing sequence is exhausted.</returns>
        public bool CheckSequenceExhausted()
        {
            if (_logicalBlockOutputDisabled.Value)
            {
                return true;
            }
            if (!_pendingBlocks.Any())
            {
                throw new InvalidOperationException(
                    Translate.DeveloperInfo(
                        "PrettyTextWriter.CheckSequenceExhausted called outside of a logical block."
                        )
                    );
            }
            var innerBlock = _pendingBlocks.First;
            bool exhausted;
            if (innerBlock.List != null)
            {
                // Exhausting the sequence also disables output for the rest of the block, so later
                // writes in it are dropped.
                exhausted = innerBlock.List.IsEmpty();
            }
            else if (innerBlock.Iterator != null)
            {
                exhausted = innerBlock.IteratorAtEnd;
            }
            else
            {
                throw new InvalidOperationException(
                    "PrettyTextWriter.CheckSequenceExhausted called in a logical block that is not"
                    + " printing a sequence."
                    );
            }
            if (exhausted)
            {
                _logicalBlockOutputDisabled.Value = true;
            }
            return exhausted;
        }

        /// <summary>
        /// Starts a logical block, writing the optional prefix, and returns this
        /// <see cref="PrettyTextWriter"/> with the new property values specified in optional
        /// parameters bound until the logical block ends.
        /// </summary>
        /// <param name="obj">
        /// If given, this logical block is expected to print this object.
        /// <see cref="PrettyTextWriter.Pop"/> must be called within the logical block to
        /// incrementally access the components of the object.
        /// </param>
        /// <param name="prefix">
        /// If given, this is typically an "opening delimiter" such as <c>"("</c> and is written
        /// at the start of the logical block.
        /// </param>
        /// <param name="perLinePrefix">
        /// If given, this string is written at the start of the logical block and at the
        /// beginning of each new line generated within it.
        /// </param>
        /// <param name="suffix">
        /// If given, this is typically a "closing delimiter" such as <c>")"</c> and is written
        /// when the logical block ends.
        /// </param>
        /// <param name="generatedSymbols">
        /// Option overriding the value of <see cref="PrettyTextWriter.GeneratedSymbols" /> within
        /// the logical block.
        /// </param>
        /// <param name="circle">
        /// Option overriding the value of <see cref="PrettyTextWriter.Circle" /> within
        /// the logical block.
        /// </param>
        /// <param name="escape">
        /// Option overriding the value of <see cref="PrettyTextWriter.Escape" /> within
        /// the logical block.
        /// </param>
        /// <param name="readable">
        /// Option overriding the value of <see cref="PrettyTextWriter.Readable" /> within
        /// the logical block.
        /// </param>
        /// <param name="miserWidth">
        /// Option overriding the value of <see cref="PrettyTextWriter.MiserWidth" /> within
        /// the logical block.
        /// </param>
        /// <param name="maxLines">
        /// Option overriding the value of <see cref="PrettyTextWriter.MaxLines" /> within
        /// the logical block.
        /// </param>
        /// <param name="maxLevel">
        /// Option overriding the value of <see cref="PrettyTextWriter.MaxLevel" /> within
        /// the logical block.
        /// </param>
        /// <param name="dispatchTable">
        /// Option overriding the value of <see cref="PrettyTextWriter.DispatchTable" /> within
        /// the logical block.
        /// </param>
        /// <param name="syntaxReader">
        /// Option overriding the value of <see cref="PrettyTextWriter.SyntaxReader" /> within
        /// the logical block.
        /// </param>
        /// <returns>
        /// This <see cref="PrettyTextWriter" />, in which the logical block should be printed.
        /// </returns>

        [NotNull]
        public PrettyTextWriter LogicalBlock(
            object obj = null,
            string prefix = null,
            string perLinePrefix = null,
            string suffix = null,
            bool? circle = null,
            bool? escape = null,
            bool? generatedSymbols = null,
            int? maxLength = null,
            int? maxLevel = null,
            bool? readable = null,
            bool? pretty = null,
            int? rightMargin = null,
            int? miserWidth = null,
            int? maxLines = null,
            PrintDispatchTable dispatchTable = null,
            [CanBeNull] SingleListReader syntaxReader = null
            )
        {
            if (prefix != null && perLinePrefix != null)
            {
                throw new ArgumentException(
                    @"The optional parameters ""prefix"" and ""perLinePrefix"" are mutually"
                    + " exclusive."
                    );
            }
            var enclosingBlock = _pendingBlocks.FirstOrDefault();
            // Inside a disabled block no real block starts; the count lets the matching end call
            // decrement instead of popping.
            if (_logicalBlockOutputDisabled.Value)
            {
                enclosingBlock.ElidedLevels = checked(enclosingBlock.ElidedLevels + 1);
                return this;
            }
            var newOptions = new BindableOptions(
                _options.Value,
                circle,
                escape,
                generatedSymbols,
                maxLength,
                maxLevel,
                readable,
                pretty,
                rightMargin,
                miserWidth,
                maxLines,
                dispatchTable,
                syntaxReader
                );
            // Each binding is restored when the block ends, so option overrides and tag state hold
            // only within the block.
            var optionsBinding = _options.BoundTo(newOptions);
            var taggedBinding = _taggedObjects.BoundTo(_taggedObjects.Value);
            var tagsBinding = _tagsPrinted.BoundTo(_tagsPrinted.Value);
            var targetBinding = _target.BoundTo(_target.Value);
            var levelBinding = _currentLevel.BoundTo(_currentLevel.Value);
            var disabledBinding = _logicalBlockOutputDisabled.BoundTo(_logicalBlockOutputDisabled.Value);
            if (obj != null)
            {
                TagObjects(obj);
            }
            var elideThisLevel = false;
            var seq = obj as IEnumerable;
            // A non-sequence object is written whole and the block is disabled, since there is
            // nothing to pop.
            if (obj != null && seq == null)
            {
                // The object doesn't support Pop so just print it and be done
                WriteObject(obj);
                elideThisLevel = true;
            }
            else if (obj != null && !_inWriteObject.Value && MaybePrintTagReference(obj))
            {
                elideThisLevel = true;
            }
            else if (MaxNestingLevelReached)
            {
                WriteLevelElisionMark();
                elideThisLevel = true;
            }
            if (elideThisLevel)
            {
                _logicalBlockOutputDisabled.Value = true;
            }
            else
            {
                // Inside WriteObject the tag definition was already written by WriteObject itself,
                // so it is not written again here.
                if (!_inWriteObject.Value)
                {
                    MaybePrintTagDefinition(obj);
                }
                if (prefix != null)
                {
                    Write(prefix);
                }
                if (perLinePrefix != null)
                {
                    Write(perLinePrefix);
                }
            }
            ScopeSentry sentry;
            {
                // The level rises even for an elided block, and the sentry restores it when the
                // block ends.
                _currentLevel.Value = checked(_currentLevel.Value + 1);
                sentry = new ScopeSentry(
                    () =>
                    {
                        disabledBinding.Dispose();
                        levelBinding.Dispose();
                        targetBinding.Dispose();
                        tagsBinding.Dispose();
                        taggedBinding.Dispose();
                        optionsBinding.Dispose();
                    }
                    );
            }
            // An elided block gets no per-line prefix or suffix so nothing is written when it
            // closes.
            var blockStart =
                new BlockStart(
                    obj,
                    0,
                    elideThisLevel ? null : perLinePrefix,
                    elideThisLevel ? null : suffix,
                    _pendingBlocks.Count(),
                    sentry
                    );
            Enqueue(blockStart);
            _pendingBlocks.Push(blockStart);
            return this;
        }

        private void EndLogicalBlock()
        {
            // Ends that match elided starts only unwind the count; no block is popped.
            if (_pendingBlocks.First().ElidedLevels > 0)
            {
                --_pendingBlocks.First().ElidedLevels;
                return;
            }
            var blockStart = _pendingBlocks.Pop();
            var blockEnd = new BlockEnd();
            // The end marker must be queued before the suffix so the suffix is written outside the
            // block.
            Enqueue(blockEnd);
            blockStart.EndOfBlock = blockEnd;
            Write(blockStart.Suffix);
            MaybeOutput(false);
            // Options are restored only after the flush, so the pending output is laid out under
            // the block's own settings.
            blockStart.BlockOptions.Dispose();
            blockStart.BlockOptions = null;
        }

        /// <summary>
        /// Queues a newline of the given kind, possibly generating output. This has no effect
        /// if <see cref="PrettyTextWriter.Pretty"/> is <see langword="false"/>.
        /// </summary>
        /// <param name="kind">
        /// Indicates the style of this newline with respect to nesting logical blocks.
        /// </param>
        public void WriteNewline(NewlineKind kind)
        {
            if (_logicalBlockOutputDisabled.Value || !Pretty)
            {
                return;
            }
            EnqueueNewline((InternalNewlineKind) kind);
        }

        /// <summary>
        /// Queues a change of the indentation of the innermost logical block. If
        /// <see cref="PrettyTextWriter.Pretty"/> is <see langword="false"/>, this has no
        /// effect.
        /// </summary>
        /// <param name="relativeTo">
        /// Whether the indentation is relative to the start column of the innermost logical
        /// block or to the current column.
        /// </param>
        /// <param name="amount">
        /// The number of columns by which the indentation is offset from the position given by
        /// <paramref name="relativeTo" />.
        /// </param>
        public void Indent(IndentationKind relativeTo, int amount = 0)
        {
            if (_logicalBlockOutputDisabled.Value || !Pretty)
            {
                return;
            }
            Enqueue(new QueuedIndent(relativeTo, amount));
        }

        private void EnqueueNewline(InternalNewlineKind kind)
        {
            // A newline closes every open section at its depth or deeper, marking where those
            // sections end for fit checks.
            var newline = new Newline(_pendingBlocks.Count(), kind);
            foreach (var item in _queueOldest)
            {
                var sectionStart = item as SectionStart;
                if (sectionStart != null &&
                    sectionStart.EndOfSection == null &&
                    newline.Depth <= sectionStart.Depth)
                {
                    sectionStart.EndOfSection = newline;
                }
            }
            Enqueue(newline);
            // Mandatory and literal newlines force a break of every undecided section before them.
            MaybeOutput(kind == InternalNewlineKind.Mandatory || kind == InternalNewlineKind.Literal);
        }

        private void FlushAccumulatorToQueue()
        {
            var n = _accumulator.Length;
            if (n == 0)
            {
                return;
            }
            var accumulated = _accumulator.ToString();
            _accumulator.Clear();
            Enqueue(new QueuedText(accumulated));
            _queuedTextLength += accumulated.Length;
        }

        /// <summary>
        /// <para>
        /// Outputs <paramref name="obj"/> subject to controls in the <see
        /// cref="PrettyTextWriter"/> writer.
        /// </para>
        /// <para>
        /// Applications usually don't call this function directly, instead call <see
        /// cref="TextWriter.Write(object)" /> which in turn calls this function.
        /// </para>
        /// </summary>
        /// <param name="obj">The object to be printed</param>
        /// <param name="circle">
        /// Option overriding the value of <see cref="PrettyTextWriter.Circle" />.
        /// </param>
        /// <param name="escape">
        /// Option overriding the value of <see cref="PrettyTextWriter.Escape" />.
        /// </param>
        /// <param name="generatedSymbols">
        /// Option overriding the value of <see cref="PrettyTextWriter.GeneratedSymbols" />.
        /// </param>
        /// <param name="readable">
        /// Option overriding the value of <see cref="PrettyTextWriter.Readable" />.
        /// </param>
        /// <param name="miserWidth">
        /// Option overriding the value of <see cref="PrettyTextWriter.MiserWidth" />.
        /// </param>
        /// <param name="maxLines">
        /// Option overriding the value of <see cref="PrettyTextWriter.MaxLines" />.
        /// </param>
        /// <param name="maxLength">
        /// Option overriding the value of <see cref="PrettyTextWriter.MaxLength" />.
        /// </param>
        /// <param name="maxLevel">
        /// Option overriding the value of <see cref="PrettyTextWriter.MaxLevel" />.
        /// </param>
        /// <param name="dispatchTable">
        /// Option overriding the value of <see cref="PrettyTextWriter.DispatchTable" />.
        /// </param>
        /// <param name="syntaxReader">
        /// Option overriding the value of <see cref="PrettyTextWriter.SyntaxReader" />.
        /// </param>
        public void WriteObject(
            object obj,
            bool? circle = null,
            bool? escape = null,
            bool? generatedSymbols = null,
            int? maxLength = null,
            int? maxLevel = null,
            bool? readable = null,
            bool? pretty = null,
            int? rightMargin = null,
            int? miserWidth = null,
            int? maxLines = null,
            PrintDispatchTable dispatchTable = null,
            [CanBeNull] SingleListReader syntaxReader = null
            )
        {
            if (_logicalBlockOutputDisabled.Value)
            {
                return;
            }
            var newOptionsBinding = _options.BoundTo(
                new BindableOptions(
                    _options.Value,
                    circle,
                    escape,
                    generatedSymbols,
                    maxLength,
                    maxLevel,
                    readable,
                    pretty,
                    rightMargin,
                    miserWidth,
                    maxLines,
                    dispatchTable,
                    syntaxReader
                    )
                );
            var taggedObjectsBinding = _taggedObjects.BoundTo(_taggedObjects.Value);
            var tagsPrintedBinding = _tagsPrinted.BoundTo(_tagsPrinted.Value);
            var inWriteObjectBinding = _inWriteObject.BoundTo(true);
            using (newOptionsBinding)
            {
                using (taggedObjectsBinding)
                {
                    using (tagsPrintedBinding)
                    {
                        using (inWriteObjectBinding)
                        {
                            // The nesting limit applies only to sequences; scalars are still
                            // written at any depth.
                            if (obj is IEnumerable && !(obj is string) && MaxNestingLevelReached)
                            {
                                WriteLevelElisionMark();
                                return;
                            }
                            TagObjects(obj);
                            // A first sighting writes the #n= definition and then prints the
                            // object; later sightings print only the #n# reference.
                            if (!MaybePrintTagDefinition(obj) && MaybePrintTagReference(obj))
                            {
                                return;
                            }
                            var printAction = DispatchTable.Lookup(obj, Pretty);
                            if (printAction == null)
                            {
                                // Readable output refuses an unknown type rather than emit text a
                                // parser could not read.
                                if (Readable)
                                {
                                    throw new ArgumentOutOfRangeException(
                                        nameof(obj),
                                        string.Format(
                                            CultureInfo.InvariantCulture,
                                            Translate.DeveloperInfo(
                                                "Don't know how to print an object of type {0}."
                                                ),
                                            obj.GetType()
                                            )
                                        );
                                }
                                else
                                {
                                    printAction = WriteUnreadableDefaultRepresentation;
                                }
                            }
                            printAction(obj, this);
                        }
                    }
                }
            }
        }

        private static void WriteUnreadableDefaultRepresentation(object o, PrettyTextWriter writer)
        {
            writer.Write("#<{0}>", o);
        }

        /// <summary>
        /// Gets a value indicating whether the pretty writer visits compound objects only once.
        /// </summary>
        public bool Circle
        {
            get { return _options.Value.Circle; }
        }

        /// <summary>
        /// Gets a value indicating whether the pretty writer writes objects in a form potentially
        /// readable by a human or machine.
        /// </summary>
        public bool Escape
        {
            get { return _options.Value.Escape; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="PrettyTextWriter"/> handles uninterned
        /// symbols.
        /// </summary>
        public bool GeneratedSymbols
        {
            get { return _options.Value.GeneratedSymbols; }
        }

        /// <summary>
        /// Gets a value indicating the maximum length a list in general printing.  A value of
        /// <c>-1</c> (the default) means there is no maximum.
        /// </summary>
        public int MaxLength
        {
            get { return _options.Value.MaxLength; }
        }

        /// <summary>
        /// Gets a value indicating the maximum nesting depth when we are in general printing.  A
        /// value of <c>-1</c> (the default) means there is no maximum.
        /// </summary>
        public int MaxLevel
        {
            get { return _options.Value.MaxLevel; }
        }

        /// <summary>
        /// Gets a value indicating whether this pretty writer writes objects in a form
        /// readable by a Lisp parser.
        /// </summary>
        public bool Readable
        {
            get { return _options.Value.Readable; }
        }

        /// <summary>
        /// If <see cref="PrettyTextWriter.Circle"/> is <see langword="true"/>, discovers the
        /// objects referred to more than once within <paramref name="obj"/> so that they can be
        /// printed with tags.
        /// </summary>
        /// <param name="obj">
        /// The object to be printed with respect to <see cref="PrettyTextWriter.Circle"/>.
        /// </param>
        private void TagObjects(object obj)
        {
            // Discovery runs once for the outermost call; nested calls reuse the tags already
            // bound.
            if (!Circle || _taggedObjects.Value != null)
            {
                return;
            }
            _taggedObjects.Value = new Dictionary<object, int>();
            var disabled = _logicalBlockOutputDisabled.Value;
            // Discover objects that are referred to multiple times within obj
            _objectsSeen = new HashSet<object>();
            using (new ScopeSentry(() => _objectsSeen = null))
            {
                // The discovery pass writes into Null, so it records shared objects without
                // producing output.
                using (_target.BoundTo(Null))
                {
                    WriteObject(obj);
                    // The walk may disable block output as it goes; the earlier flag is restored
                    // for the real pass.
                    _logicalBlockOutputDisabled.Value = disabled;
                    _tagsPrinted.Value = new HashSet<int>();
                }
            }
        }

        private static bool IsObjectSubjectToTagging(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Strings, value types, interned symbols and empty lists are not tagged, so equal
            // values are never shown as shared.
            if (obj is string)
            {
                return false;
            }
            var symbol = obj as Symbol;
            if (symbol != null)
            {
                return !symbol.Interned;
            }
            if (obj.GetType().IsValueType)
            {
                return false;
            }
            var seq = obj as SingleList;
            return seq == null || !seq.IsEmpty();
        }

        internal bool MaybePrintTagDefinition(object obj, string prefix = "")
        {
            if (Circle && IsObjectSubjectToTagging(obj) && _taggedObjects.Value != null)
            {
                if (_objectsSeen != null)
                {
                    // During discovery this only records the first sighting and reports whether it
                    // was new.
                    return _objectsSeen.Add(obj);
                }
                int tag;
                if (_taggedObjects.Value.TryGetValue(obj, out tag))
                {
                    var tagString = tag.ToString(CultureInfo.InvariantCulture);
                    if (_tagsPrinted.Value.Add(tag))
                    {
                        Write("{0}#{1}=", prefix, tagString);
                        return true;
                    }
                }
            }
            return false;
        }

        internal bool MaybePrintTagReference(object obj, string prefix = "")
        {
            if (Circle && IsObjectSubjectToTagging(obj) && _taggedObjects.Value != null)
            {
                if (_objectsSeen != null)
                {
                    if (_taggedObjects.Value.ContainsKey(obj))
                    {
                        return true;
                    }
                    if (_objectsSeen.Contains(obj))
                    {
                        // A second sighting during discovery assigns the next tag number, starting
                        // at 1, in the order repeats are found.
                        _taggedObjects.Value.Add(obj, _taggedObjects.Value.Count + 1);
                        _objectsSeen.Remove(obj);
                        return true;
                    }
                }
                else
                {
                    int tag;
                    if (_taggedObjects.Value.TryGetValue(obj, out tag))
                    {
                        var tagString = tag.ToString(CultureInfo.InvariantCulture);
                        if (_tagsPrinted.Value.Contains(tag))
                        {
                            Write("{0}#{1}#", prefix, tagString);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
