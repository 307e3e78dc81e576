/*
 * Provides TextWriter extension methods that print sequences through logical blocks, plus
 * ToPrettyString, which renders one object to a string. LogicalBlock is the entry point for the
 * others. It checks the options, wraps a plain TextWriter or reuses an existing PrettyTextWriter,
 * and hands every print option on to that writer's own LogicalBlock. The four list and sequence
 * helpers share one loop and differ only in the element source, the separator and whether the
 * newlines are fill or linear.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using TelveTro.Common.Collections;
using JetBrains.Annotations;

namespace TelveTro.Common.PrettyPrinting
{
    public static class PrettyPrinter
    {
        [NotNull]
        public static PrettyTextWriter LogicalBlock([NotNull] this TextWriter writer,
            object possibleSequence = null,
            int currentColumn = 0,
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
            SingleListReader syntaxReader = null,
            IFormatProvider outputFormatProvider = null)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            // prefix and perLinePrefix cannot both be given. readable true together with an
            // explicit format provider is also rejected, while readable null or false accepts any
            // provider.
            if ((prefix != null) && (perLinePrefix != null))
                throw new ArgumentException("The optional parameters \"prefix\" and \"perLinePrefix\" are mutually exclusive.");
            if (readable.HasValue && readable.Value && outputFormatProvider != null)
                throw new ArgumentException("The optional parameter \"outputFormatProvider\" cannot be specified when \"readable\" is true.");

            // Invariant culture is the default. Both currentColumn and the provider are used only
            // when a new PrettyTextWriter is built, so passing a PrettyTextWriter keeps its own
            // settings.
            outputFormatProvider = outputFormatProvider ?? CultureInfo.InvariantCulture;
            PrettyTextWriter prettyWriter = writer as PrettyTextWriter ?? new PrettyTextWriter(writer, currentColumn, outputFormatProvider);

            return prettyWriter.LogicalBlock(possibleSequence, prefix, perLinePrefix, suffix, circle, escape, generatedSymbols, maxLength, maxLevel, readable, pretty, rightMargin, miserWidth, maxLines, dispatchTable, syntaxReader);
        }

        public static void FillList(this TextWriter writer, SingleList list, bool withParentheses = true)
        {
            // With withParentheses false, prefix and suffix are null, so no delimiters are written
            // around the items.
            using var lb = writer.LogicalBlock(list, prefix: withParentheses ? "(" : null, suffix: withParentheses ? ")" : null);
            lb.CheckSequenceExhausted();

            while (true)
            {
                // Each pass writes one popped element and stops if the sequence is used up.
                // Otherwise it writes a space and a fill-kind newline, so a separator only appears
                // between two elements.
                lb.WriteObject(lb.Pop());

                if (lb.CheckSequenceExhausted())
                    break;

                lb.Write(' ');
                lb.WriteNewline(NewlineKind.Fill);
            }
        }

        public static void LinearList(this TextWriter writer, SingleList list, bool withParentheses = true)
        {
            using var lb = writer.LogicalBlock(list, prefix: withParentheses ? "(" : null, suffix: withParentheses ? ")" : null);
            lb.CheckSequenceExhausted();

            while (true)
            {
                lb.WriteObject(lb.Pop());

                if (lb.CheckSequenceExhausted())
                    break;

                lb.Write(' ');
                // The linear newline kind is the only difference from FillList.
                lb.WriteNewline(NewlineKind.Linear);
            }
        }

        public static void FillSequence(this TextWriter writer, IEnumerable sequence, bool withParentheses = true, string separator = " ")
        {
            using var lb = writer.LogicalBlock(sequence, prefix: withParentheses ? "(" : null, suffix: withParentheses ? ")" : null);
            lb.CheckSequenceExhausted();

            while (true)
            {
                lb.WriteObject(lb.Pop());

                if (lb.CheckSequenceExhausted())
                    break;

                // The separator is written as given, before the newline, and may be longer than
                // one character.
                lb.Write(separator);
                lb.WriteNewline(NewlineKind.Fill);
            }
        }

        
        /// <summary>
        /// Unlike the other three helpers, this one extends PrettyTextWriter rather than
        /// TextWriter, so it can only be called on a writer that is already a PrettyTextWriter.
        /// </summary>
        public static void LinearSequence(this PrettyTextWriter writer, IEnumerable sequence, bool withParentheses = true, string separator = " ")
        {
            using var lb = writer.LogicalBlock(sequence, prefix: withParentheses ? "(" : null, suffix: withParentheses ? ")" : null);
            lb.CheckSequenceExhausted();

            while (true)
            {
                lb.WriteObject(lb.Pop());

                if (lb.CheckSequenceExhausted())
                    break;

                lb.Write(separator);
                lb.WriteNewline(NewlineKind.Linear);
            }
        }

        public static string ToPrettyString(this object obj,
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
            SingleListReader syntaxReader = null)
        {
            using var stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            // The outer block receives only obj, and the caller's print options go to WriteObject.
            // The block is disposed before ToString, so whatever it writes on close is in the
            // returned string.
            using (var lb = stringWriter.LogicalBlock(obj))
            {
                lb.WriteObject(obj, circle, escape, generatedSymbols, maxLength, maxLevel, readable, pretty, rightMargin, miserWidth, maxLines, dispatchTable, syntaxReader);
            }

            return stringWriter.ToString();
        }
    }
}
