/*
 * Maps objects to the delegates that write them to a PrettyTextWriter, using three tables. Plain
 * writers are keyed by type, prioritised pretty writers with predicates are keyed by type, and
 * call-form writers are keyed by the Symbol at the head of a list. Lookup chooses among them: null
 * gets a fixed writer, and pretty mode tries the call-form table and then the pretty writers.
 * Anything else falls back to the plain writers, searched along the type's base classes and
 * interfaces. The constructor registers writers for lists, strings, symbols, the numeric types and
 * bool, and MakeCopy gives an independent table to extend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.Collections;
using TelveTro.Common.PrettyPrinting;

namespace TelveTro.Common.PrettyPrinting
{
    /// <summary>
    /// A dispatch table for implementing pretty-printing.
    /// </summary>
    public class PrintDispatchTable
    {
        private readonly IDictionary<Symbol, Action<object, PrettyTextWriter>> _callFormPrettyPrintMethods;
        /// <summary>
        /// The private AddPrettyWriter keeps each list in descending priority order, and Lookup
        /// relies on that when it takes the first matching entry.
        /// </summary>
        private readonly IDictionary<Type, List<PrettyPrintMethod>> _prettyPrintMethods;
        private readonly IDictionary<Type, Action<object, PrettyTextWriter>> _printMethods;

        public PrintDispatchTable()
        {
            _printMethods = new Dictionary<Type, Action<object, PrettyTextWriter>>();
            _prettyPrintMethods = new Dictionary<Type, List<PrettyPrintMethod>>();
            _callFormPrettyPrintMethods = new Dictionary<Symbol, Action<object, PrettyTextWriter>>();

            AddWriter<SingleList>(PrettyWriteList);
            AddWriter<string>(WriteString);
            AddWriter<Symbol>(WriteSymbol);

            AddWriter<long>((value, writer) => writer.Write(value));
            AddWriter<ulong>((value, writer) => writer.Write(value));
            AddWriter<int>((value, writer) => writer.Write(value));
            AddWriter<uint>((value, writer) => writer.Write(value));
            // The 16-bit and 8-bit types are widened to int, so they go through the Write(int)
            // overload.
            AddWriter<short>((value, writer) => writer.Write((int) value));
            AddWriter<ushort>((value, writer) => writer.Write((int) value));
            AddWriter<sbyte>((value, writer) => writer.Write((int) value));
            AddWriter<byte>((value, writer) => writer.Write((int) value));
            AddWriter<decimal>((value, writer) => writer.Write(value));
            AddWriter<float>((value, writer) => writer.Write(value));
            AddWriter<double>((value, writer) => writer.Write(value));

            AddWriter<bool>(WriteBool);
        }

        private static void PrettyWriteList(SingleList list, PrettyTextWriter writer)
        {
            // Lists print through FillList, so by default they get parentheses and fill-style
            // newlines between elements.
            PrettyPrinter.FillList(writer, list);
        }

        private static void WriteBool(bool value, PrettyTextWriter writer)
        {
            // We always output #T/#F regardless of whether escape is set, because it's the only
            // format we accept.
            writer.Write(value ? "#T" : "#F");
        }

        /// <summary>
        /// The copy duplicates the dictionaries and each priority list, so writers added to the
        /// copy leave the source unchanged.
        /// </summary>
        private PrintDispatchTable(PrintDispatchTable source)
        {
            _prettyPrintMethods = source._prettyPrintMethods.ToDictionary(pair => pair.Key, pair => new List<PrettyPrintMethod>(pair.Value));
            _printMethods = new Dictionary<Type, Action<object, PrettyTextWriter>>(source._printMethods);
            _callFormPrettyPrintMethods = new Dictionary<Symbol, Action<object, PrettyTextWriter>>(source._callFormPrettyPrintMethods);
        }

        internal Action<object, PrettyTextWriter> Lookup(object obj, bool pretty)
        {
            // null never reaches the type tables and always prints as "#.null".
            if (obj == null)
                return WriteNull;

            var type = obj.GetType();

            if (pretty)
            {
                // The exact-type test means a subclass of SingleList never reaches the call-form
                // table. An empty list, or one whose head is not a registered Symbol, goes on to
                // the type search.
                if (type == typeof (SingleList))
                {
                    var asList = (SingleList) obj;
                    Action<object, PrettyTextWriter> func;
                    if (!asList.IsEmpty() && asList.First is Symbol &&
                        _callFormPrettyPrintMethods.TryGetValue((Symbol) asList.First, out func))
                        return func;
                }

                // Pretty writers are flattened in type-search order, and each type's list is
                // already highest priority first. The first whose predicate accepts obj wins; if
                // none does, the plain writers are used.
                PrettyPrintMethod match = LookupByType(_prettyPrintMethods, type)
                    .SelectMany(lst => lst)
                    .FirstOrDefault(p => p.Predicate(obj));

                if (match != null)
                    return match.Print;
            }

            // Returns null when no plain writer is registered for the type, its base classes or
            // its interfaces.
            return LookupByType(_printMethods, type).FirstOrDefault();
        }

        /// <summary>
        /// Yields the exact type first, then the whole base chain recursively, then this type's
        /// interfaces sorted by ordinal name. For D deriving from B, the order is D, B, object, B's
        /// interfaces, then D's interfaces. GetInterfaces includes inherited interfaces, so one
        /// interface can be yielded more than once.
        /// </summary>
        internal static IEnumerable<T> LookupByType<T>(IDictionary<Type, T> dictionary, Type type)
        {
            if (type == null)
                yield break;

            T print;
            if (dictionary.TryGetValue(type, out print))
                yield return print;

            foreach (var baseMethod in LookupByType(dictionary, type.BaseType))
                yield return baseMethod;

            foreach (var @interface in type.GetInterfaces().OrderBy(i => i.Name, StringComparer.Ordinal))
                if (dictionary.TryGetValue(@interface, out print))
                    yield return print;
        }

        public void AddWriter<TDispatch>(Action<TDispatch, PrettyTextWriter> writerDelegate)
        {
            Action<object, PrettyTextWriter> castPrinter = (obj, stream) => writerDelegate((TDispatch) obj, stream);
            // Dictionary.Add throws ArgumentException if the type already has a writer. The
            // default types set in the constructor therefore cannot be registered again on a new
            // table or its copies.
            _printMethods.Add(typeof (TDispatch), castPrinter);
        }

        public void AddPrettyWriter<T>(Action<T, PrettyTextWriter> writerDelegate, int priority = 0, Func<T, bool> predicate = null)
        {
            if (priority < 0)
                throw new ArgumentOutOfRangeException(nameof(priority));

            // A missing predicate becomes one that accepts every object.
            var castPredicate = (predicate != null) ? (Func<object, bool>) (o => predicate((T) o)) : (o => true);


            AddPrettyWriter(typeof(T), new PrettyPrintMethod(PrintCaster, castPredicate, priority));
            return;

            void PrintCaster(object obj, PrettyTextWriter tw) => writerDelegate((T)obj, tw);
        }

        public void AddCallFormPrettyWriter(Symbol symbol, Action<SingleList, PrettyTextWriter> writerDelegate, int priority = 0)
        {
            if (priority < 0)
                throw new ArgumentOutOfRangeException(nameof(priority));

            // The indexer replaces any writer already set for this symbol, unlike AddWriter.
            _callFormPrettyPrintMethods[symbol] = (obj, writer) => writerDelegate((SingleList) obj, writer);
        }

        private void AddPrettyWriter(Type type, PrettyPrintMethod entry)
        {
            List<PrettyPrintMethod> list;
            if (!_prettyPrintMethods.TryGetValue(type, out list))
            {
                list = new List<PrettyPrintMethod>{entry};
                _prettyPrintMethods.Add(type, list);
                return;
            }

            // Write after for less priority
            var pos = list.FindIndex(e => e.Priority < entry.Priority);
            if (pos == -1)
            {
                pos = list.Count;
            }

            list.Insert(pos, entry);

            return;
        }

        /// <summary>
        /// This goes through the private copy constructor, so the defaults are not registered again
        /// and the copy starts with this table's writers.
        /// </summary>
        public PrintDispatchTable MakeCopy() => new PrintDispatchTable(this);

        private static void WriteString(string value, PrettyTextWriter writer)
        {
            if (writer.Escape || writer.Readable)
            {
                writer.Write('"');
                // Backslashes are doubled before quotes are escaped, so the backslash added for a
                // quote is not doubled again: a"b\c becomes "a\"b\\c".
                writer.Write(value.Replace("\\", @"\\").Replace("\"", @"\"""));
                writer.Write('"');
                return;
            }

            writer.Write(value);
        }

        private static void WriteSymbol(Symbol value, PrettyTextWriter writer)
        {
            // The #: prefix is written only for an uninterned symbol when GeneratedSymbols is on
            // and escape or readable is set.
            if (!value.Interned && writer.GeneratedSymbols)
            {
                if (writer.Escape || writer.Readable)
                {
                    writer.Write("#:");
                }
            }

            var name = value.Name;

            var writtenLength = 0;

            var requiresMultipleEscape = (writer.Escape || writer.Readable) && writer.SyntaxReader.SymbolNameRequiresMultipleEscape(name);

            while (true)
            {
                string name1 = name;
                // Each pass finds the next single-escape character at or after writtenLength and
                // inserts a backslash before it. If X at index 1 of "aXb" is such a character, the
                // name becomes "a\Xb" and scanning resumes at index 3, past both the backslash and
                // X.
                var singleEscape = Enumerable.Range(writtenLength, name.Length - writtenLength)
                    .Select(i => new {value=name1[i], index=i})
                    .FirstOrDefault(p => writer.SyntaxReader.IsSingleEscape(p.value));

                if (singleEscape == null)
                    break;

                name = name.Insert(singleEscape.index, "\\");
                writtenLength = singleEscape.index + 2; // 1 out,  1 next
            }

            // The backslash-escaped name is written only inside bars; otherwise the original
            // value.Name is written unchanged.
            if (requiresMultipleEscape)
            {
                writer.Write('|');
                writer.Write(name);
                writer.Write('|');
            }
            else
            {
                writer.Write(value.Name);
            }
        }

        private static void WriteNull(object theNull, PrettyTextWriter writer)
        {
            writer.Write("#.null");
        }

        /// <summary>
        ///     A dispatch table entry for pretty-printing.
        ///     Represents a pretty-printing function and the conditions
        ///     under which it applies.
        /// </summary>
        private class PrettyPrintMethod
        {
            /// <summary>
            ///     Predicate that must be satisfied for this method to apply.
            /// </summary>
            public readonly Func<object, bool> Predicate;

            /// <summary>
            ///     Print a given object.
            /// </summary>
            public readonly Action<object, PrettyTextWriter> Print;

            /// <summary>
            ///     Priority to use when two methods have the same type.
            ///     Higher is more important.
            /// </summary>
            public readonly int Priority;

            public PrettyPrintMethod(Action<object, PrettyTextWriter> f, Func<object, bool> p, int priority)
            {
                Print = f;
                Predicate = p;
                Priority = priority;
            }
        }
    }
}
