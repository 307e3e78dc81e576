using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.Annotations;

namespace TelveTro.Common.Collections
{
    /// <summary>
    /// Reads S-expressions from a TextReader and produces object structures.
    /// This class's syntax is based on the Common Lisp reader syntax and semantics, standard library functions, and tokenization process, so general knowledge and understanding  of the Common Lisp S-expression reader is required to use and fully understand this class.
    /// HyperSpec to S-expression reader: http://www.lispworks.com/documentation/HyperSpec/Body/02_.htm
    /// HyperSpec to S-expression reader macro characters: http://www.lispworks.com/documentation/HyperSpec/Body/02_d.htm
    /// Custom macro characters can be defined by using the SetMacroCharacter, MakeDispatchMacroCharacter, and SetDispatchMacroCharacter methods.
    /// Objects may be remembered and referred to again using the #= and ## syntax, which allows circular structures to be read.
    /// </summary>
    public class SingleListReader
    {
        /// <summary>Returned by the Read method when an EOF is encountered and throwOnEndOfStream specifies not to throw in that case, and no value specified as endOfStreamValue should be returned.</summary>
        public static readonly object NoObject = new object();

        /// <summary>The collection of reader macros readable by this instance.</summary>
        private readonly IDictionary<int, ReaderMacro> _readerMacros = new Dictionary<int, ReaderMacro>();

        /// <summary>The character set of characters which are constituents of Lisp symbols.</summary>
        private readonly RangeListCollection _constituentCharacterSet = new RangeListCollection
        {
            {8 }, // backspace
            {'!' }, // exclamation mark
            {'$' }, // dollar sign
            {'%' }, // percent sign
            {'&' }, // ampersand
            {'*' }, // asterisk
            {'+' }, // plus sign
            {'-' }, // hyphen-minus
            {'.' }, // full stop
            {'/' }, // slash
            {'0','9' }, // digits
            {':' }, // colon
            {'<' }, // less-than sign
            {'=' }, // equals sign
            {'>' }, // greater-than sign
            {'?' }, // question mark
            {'@' }, // commercial at
            {'A','Z' }, // uppercase latin letters
            {'[' }, // left square bracket
            {']' }, // right square bracket
            {'^' }, // caret
            {'_' }, // low line
            {'a','z' }, // lowercase latin letters
            {'{' }, // left curly bracket
            {'}' }, // right curly bracket
            {'~' }, // tilde
            {255 } // latin small letter y with diaeresis
        };

        /// <summary>The character set of characters treated as whitespace.</summary>
        private readonly RangeListCollection _whitespaceCharacterSet = new RangeListCollection
        {
            {9 },   // horizontal tab
            {10 },  // line feed
            {12 },  // form feed
            {13 },  // carriage return
            {' ' }  // space
        };

        /// <summary>
        /// List of characters which are single-escape characters.
        /// A single-escape causes the next character to be accumulated into a token, rather than interpreted as being a non-constituent.
        /// </summary>
        private readonly RangeListCollection _singleEscapeCharacterSet = new RangeListCollection
        {
            { '\\' } // backslash
        };

        /// <summary>List of characters which are the bounds of multiple escape areas.</summary>
        private readonly RangeListCollection _multipleEscapeCharacterSet = new RangeListCollection
        {
            { '|' } // vertical bar
        };

        /// <summary>
        /// Track data related to remembering constructed objects in order to allow for 
        /// the construction of circularly recursive data structures using the #= and ## syntax.
        /// This instance must only be set while actually reading (i.e. not recursively reading)
        /// </summary>
        private readonly DynamicallyBindable<RememberedObjectsContext> _rememberedObjects =
            new DynamicallyBindable<RememberedObjectsContext>(null);

        /// <summary>
        /// This is bound only around a top-level ReadPreservingWhitespace. ReadToken consults it to
        /// decide whether to consume the whitespace that ends a token.
        /// </summary>
        private readonly DynamicallyBindable<bool> _preservingWhitespace = new DynamicallyBindable<bool>(false);

        private static readonly char[] _numberMarkers = { 'E', 'e', 'D', 'd' };
        /// <summary>
        /// These are interned once so ReadAndEvaluate can compare them by reference.
        /// </summary>
        private static readonly Symbol _nullMarker = Symbol.Intern("null");
        private static readonly Symbol _trueMarker = Symbol.Intern("true");
        private static readonly Symbol _falseMarker = Symbol.Intern("false");

        public SingleListReader()
        {
            SetMacroCharacter('(', ReadStandardList);
            SetMacroCharacter(')', ReadInvalidCharacter);
            SetMacroCharacter('"', ReadQuotedString);
            SetMacroCharacter(';', ReadComment);
            // The dispatch character has to exist before its sub-characters can be registered
            // below.
            MakeDispatchMacroCharacter('#');
            SetDispatchMacroCharacter('#', ':', ReadUninternedSymbol);
            SetDispatchMacroCharacter('#', '=', ReadAndRemember);
            SetDispatchMacroCharacter('#', '#', ReadRemembered);
            SetDispatchMacroCharacter('#', '.', ReadAndEvaluate);
            SetDispatchMacroCharacter('#', '<', FailOnUnreadableRepresentation);
            SetDispatchMacroCharacter('#', 't', ReadTrue);
            SetDispatchMacroCharacter('#', 'f', ReadFalse);
        }

        /// <summary>
        /// A set of character codes, stored as a sorted list of inclusive ranges.
        /// </summary>
        private class RangeListCollection : IEnumerable<Range>
        {
            private SinglyLinkedList<Range> _list;

            /// <summary>Returns true if the character is in the collection, false otherwise.</summary>
            public bool Contains(int charCode)
            {
                return _list.Any(r => r.Contains(charCode));
            }

            /// <summary>Adds the range to the collection.</summary>
            public void Add(int low, int high)
            {
                _list = AddRange(_list, low, high);
            }

            /// <summary>Adds the character to the collection.</summary>
            public void Add(int c)
            {
                _list = AddRange(_list, c, c);
            }

            /// <summary>Remove the character from the collection. It is no longer considered an element of this collection.</summary>
            public void Remove(int c)
            {
                _list = RemoveItem(_list, c);
            }

            private static SinglyLinkedList<Range> AddRange(SinglyLinkedList<Range> list, int low, int high)
            {
                // The collection is kept as sorted, non-overlapping, non-adjacent ranges. Each
                // case below either places the new range before the head or merges it with the
                // head and recurses into the tail.
                if (list.IsEmpty) return new SinglyLinkedList<Range>().Prepend(new Range(low, high));
                Range cur = list.First;
                // Only a gap of at least one code between high and the head keeps them as separate
                // ranges.
                if (cur.Low > (high + 1)) // inserting a new item before the first one
                    return list.Prepend(new Range(low, high));
                // Here the new range ends just below the head, so the two join. For example,
                // adding 5..7 in front of 8..10 gives 5..10.
                if (cur.Low == (high + 1)) // prepending to the beginning of the first range
                    return list.Rest.Prepend(new Range(low, cur.High));
                // If the head already holds high, the new range only needs to extend the head
                // downward.
                if (cur.Contains(high))
                    return list.Rest.Prepend(new Range(Math.Min(low, cur.Low), cur.High));
                // The new range covers the whole head, so the head is dropped and the same range
                // is tried against the rest, where it may absorb further ranges.
                if (low <= cur.Low) // Note that it will always be less than high at this point
                    return AddRange(list.Rest, low, high);
                // This overlaps or touches the head from above, so the head's low is carried
                // forward. For example, adding ':' (58) to '0'..'9' (48..57) recurses with 48..58.
                if (low <= (cur.High + 1)) // And high or higher is not already contained
                    return AddRange(list.Rest, cur.Low, high);
                // The head lies wholly below the new range and stays in place.
                return AddRange(list.Rest, low, high).Prepend(cur);
            }

            private static SinglyLinkedList<Range> RemoveItem(SinglyLinkedList<Range> list, int item)
            {
                if (list.IsEmpty) return list;
                Range cur = list.First;
                // The item lies above this range, so the range is kept and the search continues
                // further up.
                if (cur.High < item)
                    return RemoveItem(list.Rest, item).Prepend(cur);
                // Ranges are sorted, so an item below this one is not in the collection at all,
                // and the list is returned unchanged.
                if (cur.Low > item)
                    return list;
                if (cur.Low == item) // And above the first check
                {
                    if (cur.High == cur.Low) return list.Rest; // Return the rest
                    // Removing the low end shrinks the range by one from below and re-adds the
                    // remainder.
                    return AddRange(list.Rest, (cur.Low + 1), cur.High);
                }
                // Remaining options: high == item and cur.Low != item, or item strictly inside the range
                if (cur.High == item) return AddRange(list.Rest, cur.Low, cur.High - 1);
                return AddRange(list.Rest, item + 1, cur.High).Prepend(new Range(cur.Low, item - 1));
            }

            /// <summary>Enumerates the ranges of the collection.</summary>
            public IEnumerator<Range> GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>Represents an inclusive range of character codes.</summary>
        private struct Range
        {
            public readonly int Low;
            public readonly int High;
            public Range(int low, int high)
            {
                if(low > high) throw new ArgumentException("The low character must be less than or equal to the high character.");
                Low = low;
                High = high;
            }

            public bool Contains(int c)
            {
                return c >= Low && c <= High;
            }
        }

        #region Reader Syntax Manipulation
        /// <summary>
        /// Sets the specified macroChar's syntax to be treated as a reader macro.
        /// The character is first removed from all other character sets.
        /// </summary>
        [PublicAPI]
        public void SetMacroCharacter(char macroChar, Func<SingleListReader, TextReader, char, object> function,
            bool isTerminating = true)
        {
            // Clearing every other role first ensures a character belongs to at most one syntax
            // class, since the read loops test them in a fixed order.
            MakeInvalid(macroChar);
            _readerMacros[macroChar] = new ReaderMacro(function, isTerminating);
        }

        /// <summary>
        /// Makes the specified character invalid for the purpose of reading.
        /// It is removed from the reader macros, the constituent characters and the escape characters.
        /// </summary>
        [PublicAPI]
        public void MakeInvalid(char c)
        {
            _readerMacros.Remove(c);
            _constituentCharacterSet.Remove(c);
            _multipleEscapeCharacterSet.Remove(c);
            _singleEscapeCharacterSet.Remove(c);
        }

        /// <summary>Makes the character dispatchChar into a dispatch macro character.</summary>
        [PublicAPI]
        public void MakeDispatchMacroCharacter(char dispatchChar, bool isTerminating = false)
        {
            MakeInvalid(dispatchChar);
            // Allocating so many dictionaries isn't too bad since it only needs to be called when defining syntax characters:
            var dispatchTable = new Dictionary<char, Func<SingleListReader, TextReader, char, int?, object>>();
            // The lambda captures this table. Entries added later through the table stored in
            // ReaderMacro are therefore seen by the dispatcher.
            _readerMacros[dispatchChar] = new ReaderMacro(
                (rdr, textRdr, macroChar) => Dispatch(rdr, textRdr, macroChar, dispatchTable),
                isTerminating, dispatchTable: dispatchTable);
        }

        private static object Dispatch(SingleListReader reader, TextReader textReader, char macroChar,
            IDictionary<char, Func<SingleListReader, TextReader, char, int?, object>> dispatchTable)
        {
            // Decimal digits between the dispatch character and the sub-character form the numeric
            // argument, e.g. "#12=" passes 12. With no digits the argument is null. A run too long
            // for an int makes Convert.ToInt32 throw OverflowException.
            StringBuilder digitsBuilder = new StringBuilder();
            int input;
            char cInputUpper;
            for (;;)
            {
                input = textReader.Read();
                if (input == -1) throw new ReaderErrorException(
                    string.Format(CultureInfo.InvariantCulture,
                    "End of stream encountered after dispatch macro character '{0}'.",
                    macroChar));
                // The sub-character is upper-cased with the invariant culture, so "#t" and "#T"
                // select the same entry. This matches the upper-casing done when entries are
                // registered.
                cInputUpper = char.ToUpper(Convert.ToChar(input), CultureInfo.InvariantCulture);
                if (!char.IsDigit(cInputUpper)) break;
                digitsBuilder.Append(cInputUpper);
            }

            Func<SingleListReader, TextReader, char, int?, object> function;
            if (!dispatchTable.TryGetValue(cInputUpper, out function))
                throw new ReaderErrorException(
                    string.Format(CultureInfo.InvariantCulture,
                    "Found invalid sub-character '{0}' for dispatch macro character '{1}'.",
                    cInputUpper, macroChar));

            return function(reader, textReader, cInputUpper,
                digitsBuilder.Length == 0 ?
                    (int?)null :
                    Convert.ToInt32(digitsBuilder.ToString(), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets the dispatch character dispatchChar, so that when it and subChar are encountered, function is called with the input stream, dispatchChar, and subChar's numeric arguments.
        /// The character dispatchChar must already be a dispatchMacroCharacter (see MakeDispatchMacroCharacter).
        /// </summary>
        [PublicAPI]
        public void SetDispatchMacroCharacter(char dispatchChar, char subChar,
            Func<SingleListReader, TextReader, char, int?, object> function)
        {
            // Digits are taken as the numeric argument before the sub-character is looked up, so a
            // digit sub-character could never be reached.
            if (char.IsDigit(subChar)) throw new ArgumentOutOfRangeException("subChar",
                Translate.DeveloperInfo("Dispatch macro sub-character may not be a decimal digit."));
            if (function == null) throw new ArgumentNullException("function");
            
            ReaderMacro dispatchChar_Macro;
            // Only characters set up through MakeDispatchMacroCharacter carry a dispatch table. A
            // plain macro or a non-macro character is rejected.
            if (!_readerMacros.TryGetValue(dispatchChar, out dispatchChar_Macro) || dispatchChar_Macro.DispatchTable == null)
                throw new ArgumentOutOfRangeException("dispatchChar",
                    Translate.DeveloperInfo("Specified dispatch character has not been defined by calling MakeDispatchCharacter."));

            // The key is stored upper-cased so it matches the upper-cased lookup in Dispatch.
            subChar = char.ToUpper(subChar, CultureInfo.InvariantCulture);
            dispatchChar_Macro.DispatchTable[subChar] = function;
        }
        #endregion
        #region Reader Methods
        /// <summary>
        /// Returns a value representing the next Lisp personage in textReader, preserving all white space.
        /// See the Read method.
        /// </summary>
        public object ReadPreservingWhitespace(TextReader textReader, bool throwOnEndOfStream = true,
            object endOfStreamValue = null)
        {
            // Only a top-level call binds true. A nested call binds false, so tokens inside the
            // object still consume the whitespace that ends them.
            using (_preservingWhitespace.BoundTo(!IsRecursing))
                return Read(textReader, throwOnEndOfStream, endOfStreamValue);
        }

        /// <summary>
        /// Reads Lisp data from the specified string.
        /// </summary>
        public object ReadFromString(string str, bool throwOnRemainder = true)
        {
            using (StringReader sr = new StringReader(str))
            {
                object o = Read(sr, true);
                if (throwOnRemainder && sr.Peek() != -1) throw new ArgumentException(Translate.DeveloperInfo("Extra data at end of string."));
                return o;
            }
        }

        /// <summary>
        /// Returns a value representing the next Lisp personage within textReader.
        /// Blocks until a complete value may be returned.
        /// </summary>
        /// <exception cref="ReaderErrorException">
        /// Given syntax is invalid.
        /// </exception>
        /// <exception cref="EndOfStreamException">
        /// Stream ended in the middle of reading a value, including users entering incomplete
        /// expressions into a console.
        /// </exception>
        public object Read(TextReader textReader, bool throwOnEndOfStream = true, object endOfStreamValue = null)
        {
            // Only the outermost call binds a fresh remembered-objects context and then re-enters
            // itself. Nested calls made by reader macros see IsRecursing as true and share that
            // context, so #n= and #n# tags work across one whole top-level read and are dropped
            // when it ends.
            if (!IsRecursing)
            using (_rememberedObjects.BoundTo(new RememberedObjectsContext()))
                return Read(textReader, throwOnEndOfStream, endOfStreamValue);

            object result = NoObject;
            // A reader macro may return NoObject, as ReadComment does, to mean it produced
            // nothing. The loop then keeps reading, so a comment before a value is skipped rather
            // than returned.
            while (result == NoObject)
            {
                int charCode = textReader.Peek();
                if (charCode == -1)
                {
                    if (throwOnEndOfStream) throw new EndOfStreamException("While reading.");
                    result = endOfStreamValue;
                    break;
                }
                if (_whitespaceCharacterSet.Contains(charCode))
                {
                    textReader.Read();
                    continue;
                }

                // The macro check comes before the constituent check, so a character that is both
                // a macro and a constituent is always read as a macro.
                if (MaybeCallReaderMacro(charCode, textReader, out result)) continue;

                if (_singleEscapeCharacterSet.Contains(charCode) ||
                    _multipleEscapeCharacterSet.Contains(charCode) ||
                    _constituentCharacterSet.Contains(charCode))
                    result = ReadToken(textReader);
                else
                {
                    textReader.Read();
                    throw new ReaderErrorException("Invalid character.");
                }
            }
            return result;
        }

        private bool MaybeCallReaderMacro(int charCode, TextReader textReader, out object result)
        {
            result = null;
            ReaderMacro macro;
            if (!_readerMacros.TryGetValue(charCode, out macro)) return false;
            // We call reader macro functions with the full stream, 
            // allowing for non-standard arbitrary reading within the stream.
            // The same applies to sub-character reader macro functions.
            // Implementer responsibility!
            textReader.Read();
            result = macro.Function(this, textReader, Convert.ToChar(charCode));
            return true;
        }

        /// <summary>
        /// Reads data members of a list within textReader, returning all values encountered before a character with charCode as its character code.
        /// </summary>
        [PublicAPI]
        public SingleList ReadDelimitedList(TextReader textReader, int terminatingCharCode)
        {
            SingleList values = SingleList.EmptyList;
            object dot = null;
            for (;;)
            {
                int charCode = textReader.Peek();
                if (charCode == -1)
                    throw new EndOfStreamException("While reading delimited list.");
                // The terminator is consumed here. A dotted tail must be a list and is spliced in
                // after the last element, e.g. "(a b . (c d))" gives (a b c d), while "(a . b)" is
                // rejected.
                if (charCode == terminatingCharCode)
                {
                    textReader.Read();
                    if (dot == null) return values.ReverseDestructively();
                    SingleList dotResult = dot as SingleList;
                    if (dotResult == null) throw new ReaderErrorException("Expected a list after a dot within a list.");
                    SingleList reversed = values.ReverseDestructively();
                    reversed.Last(1).Rest = dotResult;
                    return reversed;
                }
                if (_whitespaceCharacterSet.Contains(charCode))
                {
                    textReader.Read();
                    continue;
                }

                // After the dot, exactly one element may follow before the terminator.
                if (dot != null) throw new ReaderErrorException(Translate.DeveloperInfo("Expected end of list after dot-and-argument."));

                if (charCode == '.' /* full-stop */)
                {
                    // A leading dot, as in "( . a)", has no element to attach the tail to.
                    if (values.IsEmpty())
                        throw new ReaderErrorException(
                            "A dot must be preceded by at least one list element.");
                    textReader.Read();
                    dot = Read(textReader);
                    continue;
                }
                // Process single items
                object item;
                // The macro is called here rather than through Read so that a NoObject result,
                // from a comment for instance, is just skipped. Read would instead keep reading
                // past it and could swallow the closing character.
                if (MaybeCallReaderMacro(charCode, textReader, out item))
                {
                    if (item == NoObject) continue;
                }
                else item = Read(textReader);
                SingleList.Push(item, ref values);
            }
        }

        /// <summary>
        /// A potential number uses only digits, signs, '/', '.', '^' and the markers E, e, D and d,
        /// with no two markers in a row. It must hold a digit, start with a digit or a sign, and
        /// not end with a sign. "1e5" and "-3" qualify. "e5", "1ee5" and "1e+" do not.
        /// </summary>
        private static bool IsPotentialNumber(string token)
        {
            bool afterExponentChar = false;
            foreach (var c in token)
            {
                if (_numberMarkers.Contains(c))
                {
                    if (afterExponentChar) return false;
                    afterExponentChar = true;
                    continue;
                }
                afterExponentChar = false;
                if (char.IsDigit(c) || 
                    c == '-' || c == '+' || 
                    c == '/' || c == '.' || c == '^' ||
                    _numberMarkers.Contains(c)) continue;
                return false;
            }

            if (!token.Any(char.IsDigit)) return false; // Something won't parse without any digits.
            char first = token[0];
            if (!char.IsDigit(first) && first != '+' && first != '-') return false; // char after exponent char, etc.
            char last = token.Last();
            if (last == '+' || last == '-') return false; // Exponent char last character
            return true;
        }

        protected virtual object ParseNumericToken(string s)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            const NumberStyles NS = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                                    NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
                                    NumberStyles.AllowDecimalPoint |
                                    NumberStyles.AllowThousands | NumberStyles.AllowExponent;

            // Must attempt to parse most appropriate parse ordering, e.g. floating point must come after integral types, as integral types will accept strings that contain a decimal point.
            if (!s.Contains('.'))
            {
                sbyte sb;
                if (sbyte.TryParse(s, NS, c, out sb)) return sb;
                short sh;
                if (short.TryParse(s, NS, c, out sh)) return sh;
                int i;
                if (int.TryParse(s, NS, c, out i)) return i;
                long l;
                if (long.TryParse(s, NS, c, out l)) return l;
                ulong ul;
                if (ulong.TryParse(s, NS, c, out ul)) return ul;
            }

            decimal d;
            if (decimal.TryParse(s, NS, c, out d)) return d;
            double db;
            if (double.TryParse(s, NS, c, out db)) return db;
            return null;
        }

        private object ConvertToken(StringBuilder tokenBuffer, bool treatAsSymbol, bool intern)
        {
            string str = tokenBuffer.ToString();

            // Any escape in the token forces a symbol, so "\1" reads as the symbol named "1"
            // rather than a number. A token that is empty and unescaped is an error, while "||"
            // gives a symbol with an empty name.
            if (!treatAsSymbol)
            {
                if (str.Length == 0) throw new ReaderErrorException("Expected a token.");
                if (IsPotentialNumber(str))
                {
                    object number = ParseNumericToken(str);
                    // A token that looks numeric but parses as no type is an error rather than
                    // falling back to a symbol.
                    if (number == null) throw new ReaderErrorException("Invalid potential numeric token encountered: " + str);
                    return number;
                }
            }

            return (intern ? Symbol.Intern(str) : Symbol.CreateUninterned(str));
        }

        /// <summary>
        /// Reads a token from textReader.
        /// Characters that are not constituents must be surrounded by vertical bars '|' or preceded by a backslash '\'.
        /// </summary>
        /// <param name="textReader">Text stream from which to read.</param>
        /// <param name="intern">True to intern the Symbol that was read, false to create an uninterned one.</param>
        /// <returns>A number when the unescaped token is a potential number, otherwise a <c>Symbol</c> instance.</returns>
        [PublicAPI]
        private object ReadToken(TextReader textReader, bool intern = true)
        {
            StringBuilder tokenBuffer = new StringBuilder();
            bool treatAsSymbol = false;
            for (;;)
            {
                // Peek allows this routine to return if there is no more input
                int charCode = textReader.Peek();
                if (charCode == -1) return ConvertToken(tokenBuffer, treatAsSymbol, intern);
                if (_constituentCharacterSet.Contains(charCode))
                {
                    textReader.Read();
                    tokenBuffer.Append(Convert.ToChar(charCode));
                    continue;
                }
                // The escape character itself is dropped and the next character is taken
                // literally, whatever its syntax class.
                if (_singleEscapeCharacterSet.Contains(charCode))
                {
                    textReader.Read();
                    int c = textReader.Read();
                    if (c == -1) throw new EndOfStreamException("After a single-escape character within a token.");
                    treatAsSymbol = true;
                    tokenBuffer.Append(Convert.ToChar(c));
                    continue;
                }
                if (_multipleEscapeCharacterSet.Contains(charCode))
                {
                    textReader.Read();
                    treatAsSymbol = true;
                    AccumulateEscapedChars(textReader, tokenBuffer);
                    continue;
                }

                // Whitespace
                if (_whitespaceCharacterSet.Contains(charCode))
                {
                    // Consume the whitespace
                    if (!_preservingWhitespace.Value) textReader.Read();
                    return ConvertToken(tokenBuffer, treatAsSymbol, intern);
                }
                ReaderMacro macro;
                // Non-terminating macro characters, '#' by default, are taken into the token, so
                // "a#b" is one symbol. Terminating ones end the token without being consumed, so
                // "a(" leaves the '(' for the next read.
                if (!_readerMacros.TryGetValue(charCode, out macro)) break;
                if (macro.IsTerminating) return ConvertToken(tokenBuffer, treatAsSymbol, intern);
                textReader.Read();
                tokenBuffer.Append(Convert.ToChar(charCode));
            }

            // The offending character is consumed before throwing. Otherwise it would stay at the
            // front of the stream and every later Read would fail on it again.
            textReader.Read(); // I skip peeked invalid characters to avoid infinite loops from top-level hitting it.
            // Because, if we don't, the invalid character will be at the top-of-stream for the next read call.
            throw new ReaderErrorException("Invalid character while reading token.");
        }

        private void AccumulateEscapedChars(TextReader textReader, StringBuilder sb)
        {
            // Peek allows this routine to return if there is no more input
            int charCode;
            for (;;)
            {
                charCode = textReader.Peek();
                if (charCode == -1) throw new EndOfStreamException("In an escaped sequence.");
                // Between multiple-escape characters, whitespace and macro characters are taken
                // literally, e.g. "|a b(|" is one symbol.
                if (_constituentCharacterSet.Contains(charCode) ||
                    _whitespaceCharacterSet.Contains(charCode) ||
                    _readerMacros.ContainsKey(charCode))
                {
                    textReader.Read();
                    sb.Append(Convert.ToChar(charCode));
                    continue;
                }
                if (_singleEscapeCharacterSet.Contains(charCode))
                {
                    textReader.Read();
                    int c = textReader.Read();
                    if (c == -1) throw new EndOfStreamException("After a single-escape character in an escaped sequence while reading a token.");
                    sb.Append(Convert.ToChar(c));
                    continue;
                }
                break;
            }

            // We know the only thing that terminates us now is a multiple escape character.
            if (_multipleEscapeCharacterSet.Contains(charCode))
            {
                textReader.Read();
                return;
            }

            // The character is consumed before throwing for the same reason as in ReadToken.
            textReader.Read(); // I skip peeked invalid characters to avoid infinite loops from top-level hitting it.
            // Because, if we don't, the invalid character will be at the top-of-stream for the next read call.
            throw new ReaderErrorException("Invalid character in an escaped sequence while reading token.");
        }

        [PublicAPI]
        public class ReaderErrorException : Exception
        {
            public ReaderErrorException(string message)
                : base(message)
            {
            }
        }
        #endregion
        #region Reader Macros

        private static object ReadInvalidCharacter(SingleListReader reader, TextReader textReader, char macroChar)
        {
            // This one doesn't mind if we peeked first, since it always throws anyway.
            // Would really only be in there to read right-parens mistakenly placed, but other invalid forms fall to ReadToken anyway.
            throw new ReaderErrorException(
                string.Format(CultureInfo.InvariantCulture,
                "This character is not valid where it was found: '{0}' (decimal {1}).", macroChar, (int) macroChar));
        }

        private static object ReadStandardList(SingleListReader reader, TextReader textReader, char c)
        {
            // The list ends at the right parenthesis. The opening '(' was already consumed by
            // MaybeCallReaderMacro.
            return reader.ReadDelimitedList(textReader, 41 /* right parenthesis */);
        }

        /// <summary>
        /// The macro character is both the opener and the terminator, so '"' strings end at the
        /// next unescaped '"'. An escape keeps only the character after it.
        /// </summary>
        private static string ReadQuotedString(SingleListReader reader, TextReader textReader, char terminatingChar)
        {
            StringBuilder sb = new StringBuilder();
            for (;;)
            {
                int charCode = textReader.Read();
                if (charCode == -1) throw new EndOfStreamException("While reading quoted string.");
                if (charCode == terminatingChar) break;
                if (reader.IsSingleEscape(charCode))
                {
                    charCode = textReader.Read();
                    if (charCode == -1) throw new EndOfStreamException("While reading escaped character in quoted string.");
                }
                sb.Append(Convert.ToChar(charCode));
            }
            // Equal string contents read from any input come back as the same string instance.
            return string.Intern(sb.ToString());
        }

        private static object ReadComment(SingleListReader reader, TextReader textReader, char macroChar)
        {
            // ReadLine consumes the rest of the line including its line break. At end of stream it
            // just returns, so a trailing comment without a newline is fine.
            textReader.ReadLine();
            return NoObject;
        }

        private static Symbol ReadUninternedSymbol(SingleListReader slr, TextReader tr, char c, int? i)
        {
            if(i != null)
                throw new ReaderErrorException("No number allowed between '#' and ':'.");
            // With intern false, ReadToken gives an uninterned symbol. An escaped or non-numeric
            // token is always a Symbol, so a null here means the token parsed as a number.
            Symbol sym = slr.ReadToken(tr, false) as Symbol;
            if(sym == null) throw new ReaderErrorException("Expected a symbol token after \"#:\".");
            return sym;
        }

        private static object ReadTrue(SingleListReader slr, TextReader tr, char c, int? i)
        {
            if (i != null)
                throw new ReaderErrorException("No number allowed between '#' and 't'.");
            return true;
        }
        private static object ReadFalse(SingleListReader slr, TextReader tr, char c, int? i)
        {
            if (i != null)
                throw new ReaderErrorException("No number allowed between '#' and 'f'.");
            return false;
        }

        /// <summary>
        /// The tag is registered as incomplete with a null value before the body is read. That lets
        /// a ## inside the body find it. A repeated or nested use of the same number makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private object ReadAndRemember(SingleListReader slr, TextReader tr, char c, int? i)
        {
            if (i == null) throw new ReaderErrorException("Integer parameter is required in \"#=\" syntax.");
            _rememberedObjects.Value.IncompleteTagMap.Add(i.Value, null);
            object obj = slr.Read(tr);
            // The value is non-null only if ## referred to this tag while the body was being read.
            // In that case every occurrence of the placeholder is swapped for the finished object.
            // For example "#1=(a . #1#)" becomes a list whose tail is itself.
            object placeholder = _rememberedObjects.Value.IncompleteTagMap[i.Value];
            if (placeholder != null)
            {
                // "#1=#1#" would yield the placeholder itself, which has nothing to be replaced
                // by.
                if (obj == placeholder) throw new ReaderErrorException(
                    "Cannot use a tag that is defined only in terms of itself.");
                obj = ReplacePlaceholder(obj, placeholder, obj, new HashSet<object>());
            }
            // The entry moves from incomplete to complete. Later ## uses then return the object
            // directly, and TagMap.Add throws if the number was already completed earlier in the
            // same read.
            _rememberedObjects.Value.IncompleteTagMap.Remove(i.Value);
            slr._rememberedObjects.Value.TagMap.Add(i.Value, obj);
            return obj;
        }
        private static object ReadRemembered(SingleListReader slr, TextReader tr, char c, int? i)
        {
            if (i == null) throw new ReaderErrorException("Integer parameter is required in \"##\" syntax.");
            object obj;
            if (slr._rememberedObjects.Value.TagMap.TryGetValue(i.Value, out obj)) return obj;
            if (slr._rememberedObjects.Value.IncompleteTagMap.TryGetValue(i.Value, out obj))
            {
                // The first forward reference creates a one-cell list as the placeholder. Later
                // forward references to the same tag reuse it, so all of them get replaced
                // together.
                if (obj == null)
                {
                    // The placeholder is a SingleList so it can stand as a Rest as well as a
                    // First, which is how dotted circular tails are patched.
                    obj = SingleList.Make(new object());
                    slr._rememberedObjects.Value.IncompleteTagMap[i.Value] = obj;
                }
                return obj;
            }
            throw new ReaderErrorException(string.Format(CultureInfo.InvariantCulture,
                "No remembered object found for number #{0}#.", i.Value));
        }
        /// <summary>
        /// This walks list cells, replacing placeholder occurrences in First and in a Rest.
        /// objectsSeen stops the walk on a cell already visited, so cyclic structure does not loop
        /// forever.
        /// </summary>
        private static object ReplacePlaceholder(object obj, object placeholder, object replacement, HashSet<object> objectsSeen)
        {
            if (obj == placeholder) return replacement;
            SingleList sl = obj as SingleList;
            if (sl != null)
            {
                for (; !sl.IsEmpty(); sl = sl.Rest)
                {
                    if (!objectsSeen.Add(sl)) break;
                    sl.First = ReplacePlaceholder(sl.First, placeholder, replacement, objectsSeen);
                    // A Rest equal to the placeholder is the end of the real cells. The
                    // replacement is cast because the placeholder is only ever put where a list is
                    // allowed.
                    if (sl.Rest == placeholder)
                    {
                        sl.Rest = (SingleList)replacement;
                        break;
                    }
                }
            }
            return obj;
        }
        private static object ReadAndEvaluate(SingleListReader slr, TextReader tr, char c, int? i)
        {
            if (i != null) throw new ReaderErrorException("Integer parameter not allowed in \"#.\" syntax.");
            object obj = slr.Read(tr);
            Symbol s = obj as Symbol;
            if (s != null)
            {
                // Reference comparison is enough because the reader interns symbols by default and
                // these markers come from the same intern table. An uninterned "#:null" therefore
                // does not match.
                if (ReferenceEquals(s, _nullMarker)) return null;
                if (ReferenceEquals(s, _trueMarker)) return true;
                if (ReferenceEquals(s, _falseMarker)) return false;
            }
            throw new ReaderErrorException(
                "This syntax is not supported after \"#.\": " + obj);
        }
        #region Recursive Reading Error Stubs
        /// <summary>
        /// Printed forms of the "#&lt;...&gt;" kind stand for objects that cannot be rebuilt from
        /// text, so reading one is always an error.
        /// </summary>
        private static object FailOnUnreadableRepresentation(SingleListReader arg1, TextReader arg2, char arg3, int? arg4)
        {
            throw new ReaderErrorException("Objects printed as #<...> cannot be read.");
        }
        #endregion
        #endregion

        /// <summary>
        /// The context is bound only during a top-level Read, so its presence marks a call made
        /// from inside another read.
        /// </summary>
        private bool IsRecursing { get { return _rememberedObjects.Value != null; } }

        private struct ReaderMacro
        {
            public readonly Func<SingleListReader, TextReader, char, object> Function;
            public readonly bool IsTerminating;
            public readonly IDictionary<char, Func<SingleListReader, TextReader, char, int?, object>> DispatchTable;
            public ReaderMacro(Func<SingleListReader, TextReader, char, object> function, bool isTerminating = true,
                IDictionary<char, Func<SingleListReader, TextReader, char, int?, object>> dispatchTable = null)
            {
                Function = function;
                IsTerminating = isTerminating;
                DispatchTable = dispatchTable;
            }
        }

        private class RememberedObjectsContext
        {
            public readonly IDictionary<int, object> TagMap = new Dictionary<int, object>();
            public readonly IDictionary<int, object> IncompleteTagMap = new Dictionary<int, object>();
        }

        public bool IsMacroCharacter(int charCode) { return _readerMacros.ContainsKey(charCode); }
        public bool IsConstituent(int charCode) { return _constituentCharacterSet.Contains(charCode); }
        public bool IsWhitespace(int charCode) { return _whitespaceCharacterSet.Contains(charCode); }
        public bool IsSingleEscape(int charCode) { return _singleEscapeCharacterSet.Contains(charCode); }
        public bool IsMultipleEscape(char charCode) { return _multipleEscapeCharacterSet.Contains(charCode); }

        /// <summary>
        /// This tells a printer whether a name must be written between multiple-escape characters
        /// to read back as the same symbol. That is needed when any character has another role, or
        /// when the whole name would read as a number.
        /// </summary>
        public bool SymbolNameRequiresMultipleEscape(string name)
        {
            // Whitespace? // Macro Characters? // Multiple Escape Characters? // Numeric String? // Not Constituent?
            return name.Any(c => IsMacroCharacter(c) || IsMultipleEscape(c) || IsWhitespace(c) || !IsConstituent(c)) || IsPotentialNumber(name);
        }
    }
}
