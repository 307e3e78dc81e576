using System;
using System.Text;

namespace TelveTro.Common
{
    public static class StringBuilderExtensions
    {
        public static void AppendBlockWithHangingIndent(this StringBuilder builder, string textBlock)
        {
            StringTools.AppendIndentedBlock(textBlock, builder);
        }

        public static void Append(this StringBuilder builder, StringBuilder source)
        {
            // The checked sum throws on overflow instead of wrapping into a negative capacity.
            builder.EnsureCapacity(checked(builder.Length + source.Length));

            // Characters are copied one by one so no intermediate string of the source is
            // allocated.
            for (int i = 0; i < source.Length; i = checked(i + 1))
            {
                builder.Append(source[i]);
            }
        }

        /// <summary>
        /// Adds a sequence of characters from the <paramref name="source"/> builder 
        /// to the end of this builder, instead of the default approach of appending 
        /// the entire source.
        /// </summary>
        public static void Append(this StringBuilder builder, StringBuilder source, int startIndex, int count)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (startIndex < 0)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Checked addition makes a huge startIndex plus count throw instead of wrapping past
            // the length check.
            int endIndex = checked(startIndex + count);

            if (endIndex > source.Length)
            {
                throw new ArgumentOutOfRangeException("count", "The requested substring reaches beyond the end of the source.");
            }

            builder.EnsureCapacity(checked(builder.Length + count));

            for (int i = startIndex; i < endIndex; i = checked(i + 1))
            {
                builder.Append(source[i]);
            }
        }

        /// <summary>
        /// Returns the index of the first specific character in the current instance.
        /// The search starts at the specified character position.
        /// </summary>
        public static int IndexOf(this StringBuilder builder, char value, int startIndex)
        {
            // A negative startIndex makes the indexer throw; a start at or past Length returns -1.
            for (int index = startIndex; index < builder.Length; index = checked(index + 1))
            {
                if (builder[index] == value)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Takes the text in the given block and appends it indented to this text builder below the end of the current line or
        /// at the beginning of it if the current position is already at the beginning of a line.
        /// </summary>
        public static void AppendBlockWithHangingIndent(this StringBuilder builder, StringBuilder textBlock)
        {
            if (textBlock == null)
            {
                throw new ArgumentNullException("textBlock");
            }

            if (textBlock.Length == 0)
            {
                return;
            }

            // The current column width becomes the indent for every following line, so the block
            // lines up under its first character.
            int lineLength = StringTools.GetLastLineLength(builder);

            // Are we at the beginning of a line?
            if (lineLength == 0)
            {
                builder.Append(textBlock);
                return;
            }

            //-----------------------------
            // We're not at the beginning
            // of a line, so we must copy
            // everything line by line.
            //-----------------------------

            //-------------------------------
            // Copy the beginning portion
            // of the block to complete a
            // partial line.
            //-------------------------------
            int startIndex = 0;
            int index = textBlock.IndexOf('\n', startIndex);

            if (index == -1)
            {
                // With no newline, the whole block completes the current line and the loop below
                // never runs.
                index = textBlock.Length; // last line doesn't end with \n
            }
            else
            {
                // The newline is copied with its line, so the next line starts the indented copy.
                index = checked(index + 1); // do include \n
            }

            builder.Append(textBlock, startIndex, checked(index - startIndex));

            //-------------------------------
            // Copy the rest of the lines of
            // the block with indenting
            // prepended to each line.
            //-------------------------------
            while (index < textBlock.Length)
            {
                startIndex = index;
                index = textBlock.IndexOf('\n', startIndex);

                if (index == -1)
                {
                    index = textBlock.Length; // last line doesn't end with \n
                }
                else
                {
                    index = checked(index + 1); // do include \n
                }

                // Each later line is prefixed with exactly as many spaces as the partial line had
                // characters, e.g. "Name: " gives 6.
                builder.Append(' ', lineLength);    // add indenting
                builder.Append(textBlock, startIndex, checked(index - startIndex));
            }
        }
    }
}
