/*
 * Converts between binary data and base64 text in two ways: copy methods that drain a whole reader
 * or stream, and wrapper streams that decode as they are read or encode as they are written. Both
 * directions pass fixed-size blocks through the framework's FromBase64Transform or
 * ToBase64Transform. Each full block goes to TransformBlock, and the last, short piece goes to
 * TransformFinalBlock. Encoded output is packed into lines of at most maxCharsPerLine characters
 * by the shared ConvertAndOutputFullLines, which keeps a partly filled line in a caller-owned char
 * buffer between calls. Characters and bytes are converted one to one, so every text character
 * must fit in a byte.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    public static class Base64Tools
    {
        /// <summary>
        /// Decodes all base64 text from inputReader and writes the bytes to outputStream. Neither
        /// the reader nor the stream is flushed or closed here.
        /// </summary>
        public static void CopyFromBase64
            (
            [NotNull] TextReader inputReader,
            [NotNull] Stream outputStream
            )
        {
            if (inputReader == null)
            {
                throw new ArgumentNullException("inputReader");
            }
            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            // The decoder keeps an incomplete group of characters between TransformBlock calls.
            // One instance must therefore see the whole text in order and be finished with
            // TransformFinalBlock.
            using (var base64Decoder = new FromBase64Transform())
            {
                var inputTextBuffer = new char[base64Decoder.InputBlockSize];
                var inputBinaryBuffer = new byte[base64Decoder.InputBlockSize];
                var outputBinaryBuffer = new byte[base64Decoder.OutputBlockSize];

                int charsRead = inputReader.Read(inputTextBuffer, 0, inputTextBuffer.Length);
                // Only a read that fills the whole buffer counts as a full block. The first
                // shorter read, including the zero returned at the end of the reader, ends the
                // loop and is handled as the final block.
                while (charsRead == inputBinaryBuffer.Length)
                {
                    // Each character becomes one byte. A character above 255 makes Convert.ToByte
                    // throw OverflowException.
                    for (int index = 0;
                            index < charsRead;
                            ++index)
                        inputBinaryBuffer[index] =
                            Convert.ToByte(inputTextBuffer[index]);

                    // bytesDecoded can be zero when the characters only begin a group or are
                    // whitespace, which this transform skips by default.
                    int bytesDecoded = base64Decoder.TransformBlock
                        (inputBinaryBuffer, 0, charsRead, outputBinaryBuffer, 0);
                    outputStream.Write(outputBinaryBuffer, 0, bytesDecoded);

                    charsRead = inputReader.Read(inputTextBuffer, 0, inputTextBuffer.Length);
                }

                for (int index = 0;
                        index < charsRead;
                        ++index)
                    inputBinaryBuffer[index] =
                        Convert.ToByte(inputTextBuffer[index]);

                // TransformFinalBlock returns a new array sized to the remaining decoded bytes, so
                // the write uses that array's length rather than OutputBlockSize.
                outputBinaryBuffer =
                    base64Decoder.TransformFinalBlock(inputBinaryBuffer, 0, charsRead);
                outputStream.Write(outputBinaryBuffer, 0, outputBinaryBuffer.Length);
            }
        }

        /// <summary>
        /// Encodes all of inputStream as base64 and writes it as lines of at most maxCharsPerLine
        /// characters, each ended with WriteLine. With the default of 76, a full line holds 19
        /// four-character groups, which is 57 input bytes.
        /// </summary>
        public static void CopyToBase64
            (
            [NotNull] Stream inputStream,
            [NotNull] TextWriter outputWriter,
            int maxCharsPerLine = 76
            )
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException("inputStream");
            }
            if (outputWriter == null)
            {
                throw new ArgumentNullException("outputWriter");
            }
            // A zero line length would leave ConvertAndOutputFullLines with no room to place any
            // character.
            if (maxCharsPerLine <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCharsPerLine", "Must be greater than zero.");
            }

            using (var base64Encoder = new ToBase64Transform())
            {
                // charBuffer holds the current unfinished line and charBufferNext its length. Both
                // carry over from one encoded block to the next.
                var charBuffer = new char[maxCharsPerLine];
                int charBufferNext = 0;

                var transformOutputBuffer = new byte[base64Encoder.OutputBlockSize];
                var inputBuffer = new byte[base64Encoder.InputBlockSize];

                int bytesRead = inputStream.Read(inputBuffer, 0, inputBuffer.Length);
                // Each full three-byte read goes through TransformBlock and yields four
                // characters. A shorter read is taken as the end of input.
                while (bytesRead == inputBuffer.Length)
                {
                    int transformedBytes = base64Encoder.TransformBlock(inputBuffer, 0, bytesRead,
                            transformOutputBuffer, 0);
                    charBufferNext = ConvertAndOutputFullLines(transformOutputBuffer, transformedBytes,
                            charBuffer, charBufferNext, outputWriter);

                    bytesRead = inputStream.Read(inputBuffer, 0, inputBuffer.Length);
                }
                // The last zero to two bytes are encoded with '=' padding as needed. For example,
                // a single remaining byte becomes two characters plus "==".
                transformOutputBuffer =
                    base64Encoder.TransformFinalBlock(inputBuffer, 0, bytesRead);
                charBufferNext = ConvertAndOutputFullLines(transformOutputBuffer, transformOutputBuffer.Length,
                        charBuffer, charBufferNext, outputWriter);

                // Whatever remains after the last full line is written as a shorter final line.
                if (charBufferNext > 0)
                {
                    outputWriter.WriteLine(charBuffer, 0, charBufferNext);
                }
            }
        }

        ///<returns>The number of unprocessed characters remaining in charBuffer.</returns>
        private static int ConvertAndOutputFullLines(
                byte[] outputBytes,
                int outputBytesEnd,
                char[] charBuffer,
                int charBufferNext,
                TextWriter writer
                )
        {
            // Copies the first outputBytesEnd bytes into charBuffer as characters, starting at
            // charBufferNext, and writes a line each time the buffer fills. Example with a
            // 76-character buffer already holding 74 characters and 4 new bytes: the first pass
            // copies 2 and writes the line, the second pass copies 2, and 2 is returned.
            int bytesProcessed = 0;
            while (bytesProcessed < outputBytesEnd)
            {
                // Each pass copies no more than the room left on the line. This needs charBuffer
                // to have at least one slot, which the maxCharsPerLine checks ensure; otherwise no
                // pass would make progress.
                int bytesToCopyThisIteration = Math.Min
                        (charBuffer.Length - charBufferNext,
                        outputBytesEnd - bytesProcessed);
                for (int count = 0;
                        count < bytesToCopyThisIteration;
                        count++)
                    charBuffer[charBufferNext++] = Convert.ToChar
                            (outputBytes[bytesProcessed++]);

                // A full line is written at once, so a completed line never waits in the buffer. A
                // partial line is left for the caller to continue or finish.
                if (charBufferNext == charBuffer.Length)
                {
                    writer.WriteLine(charBuffer, 0, charBufferNext);
                    charBufferNext = 0;
                }
            }

            return charBufferNext;
        }


        /// <summary>
        /// Returns a read-only stream that yields the decoded bytes of baseReader's base64 text as
        /// it is read.
        /// </summary>
        public static Stream CreateBase64InputStream
            (
            [NotNull] TextReader baseReader
            )
        {
            if (baseReader == null)
            {
                throw new ArgumentNullException("baseReader");
            }
            return new Base64InputStream(baseReader);
        }

        /// <summary>
        /// Returns a write-only stream that encodes written bytes into lines on baseWriter. It must
        /// be flushed or disposed before the last bytes and the last partial line appear.
        /// </summary>
        public static Stream CreateBase64OutputStream
            (
            [NotNull] TextWriter baseWriter,
            int maxCharsPerLine = 76
            )
        {
            if (baseWriter == null)
            {
                throw new ArgumentNullException("baseWriter");
            }
            if (maxCharsPerLine <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCharsPerLine", "Must be greater than zero.");
            }
            return new Base64OutputStream(baseWriter, maxCharsPerLine);
        }

        /// <summary>
        /// Decodes lazily. Each refill reads one block of characters from BaseReader, and Read
        /// hands out the decoded bytes lying between _outputBegin and _outputEnd.
        /// </summary>
        private class Base64InputStream : Stream
        {
            private FromBase64Transform _transform;
            /// <summary>
            /// _outputBuffer holds the latest decoded block. Bytes before _outputBegin have already
            /// been returned, and _outputEnd marks where valid data stops.
            /// </summary>
            private byte[] _outputBuffer;
            private int _outputBegin;
            private int _outputEnd;

            public TextReader BaseReader { get; set; }

            #region Constructors

            public Base64InputStream(TextReader baseReader)
            {
                BaseReader = baseReader;
                _transform = new FromBase64Transform();
                _outputBuffer = new byte[_transform.OutputBlockSize];
                _outputBegin = _outputEnd = 0;
            }

            #endregion Constructors

            #region Stream Implementation

            public override void Flush()
            {
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Copies what is pending, then refills until count bytes are gathered or GetMoreData
            /// reports that the reader is empty. It returns fewer than count only at the end of the
            /// text, and 0 once everything is consumed.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                int runningTotal = 0;
                do
                {
                    // On the first pass the window may be empty, so copyAmount is zero before any
                    // refill.
                    int copyAmount = Math.Min(count - runningTotal, _outputEnd - _outputBegin);
                    Array.Copy(_outputBuffer, _outputBegin, buffer, offset + runningTotal, copyAmount);
                    runningTotal += copyAmount;
                    _outputBegin += copyAmount;
                } while (runningTotal < count && GetMoreData());

                return runningTotal;
            }

            /// <summary>
            /// Returns false only when the reader yields no characters. Otherwise it resets the
            /// window to the new block and returns true, even if the block decoded to zero bytes;
            /// in that case Read simply asks again.
            /// </summary>
            private bool GetMoreData()
            {
                var inputBuffer = new char[_transform.InputBlockSize];
                var codedBuffer = new byte[_transform.InputBlockSize];
                int charsRead = BaseReader.Read(inputBuffer, 0, inputBuffer.Length);

                if (charsRead == 0)
                {
                    return false;
                }

                // A full read goes through TransformBlock. Any shorter read is treated as the last
                // piece and finished with TransformFinalBlock, whose returned array replaces
                // _outputBuffer.
                if (charsRead == codedBuffer.Length)
                {
                    for (int index = 0;
                            index < charsRead;
                            ++index)
                        codedBuffer[index] =
                            Convert.ToByte(inputBuffer[index]);

                    _outputEnd = _transform.TransformBlock
                            (codedBuffer, 0, charsRead, _outputBuffer, 0);
                }
                else
                {
                    for (int index = 0;
                            index < charsRead;
                            ++index)
                        codedBuffer[index] =
                            Convert.ToByte(inputBuffer[index]);

                    _outputBuffer = _transform.TransformFinalBlock(codedBuffer, 0, charsRead);
                    _outputEnd = _outputBuffer.Length;
                }
                _outputBegin = 0;
                return true;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            public override bool CanRead
            {
                get
                {
                    return true;
                }
            }

            public override bool CanSeek
            {
                get
                {
                    return false;
                }
            }

            public override bool CanWrite
            {
                get
                {
                    return false;
                }
            }

            public override long Length
            {
                get
                {
                    throw new NotSupportedException();
                }
            }

            public override long Position
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Disposes the transform once; after that, the null check leaves further Dispose calls
            /// to the base class only. BaseReader is left open.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && _transform != null)
                {
                    _transform.Dispose();
                    _transform = null;
                }
                base.Dispose(disposing);
            }

            #endregion Stream Implementation
        }

        /// <summary>
        /// Encodes as bytes arrive. Written bytes collect in the three-byte _inputBuffer, each full
        /// group is encoded and packed into _charBuffer lines, and Flush finishes whatever is left.
        /// </summary>
        private class Base64OutputStream : Stream
        {
            private ToBase64Transform _transform;
            private readonly byte[] _inputBuffer;
            /// <summary>
            /// _inputBufferEnd counts the pending input bytes, which is 0 to 2 between calls.
            /// </summary>
            private int _inputBufferEnd;
            private readonly char[] _charBuffer;
            /// <summary>
            /// _charBufferEnd counts the characters of the unfinished output line.
            /// </summary>
            private int _charBufferEnd;

            public TextWriter BaseWriter { get; set; }

            #region Constructors

            public Base64OutputStream(TextWriter baseWriter, int maxCharsPerLine)
            {
                BaseWriter = baseWriter;
                _transform = new ToBase64Transform();
                _inputBuffer = new byte[_transform.InputBlockSize];
                _inputBufferEnd = 0;
                _charBuffer = new char[maxCharsPerLine];
                _charBufferEnd = 0;
            }

            #endregion Constructors

            #region Stream Implementation

            /// <summary>
            /// Ends the encoding of everything written so far: pending bytes are padded by
            /// TransformFinalBlock and the partial line is written. Bytes written after a Flush
            /// therefore start a new line and a new padded group. BaseWriter itself is not flushed.
            /// </summary>
            public override void Flush()
            {
                if (_inputBufferEnd != 0)
                {
                    byte[] outputBytes =
                        _transform.TransformFinalBlock(_inputBuffer, 0, _inputBufferEnd);
                    _inputBufferEnd = 0;
                    _charBufferEnd =
                        ConvertAndOutputFullLines(outputBytes, outputBytes.Length,
                                _charBuffer, _charBufferEnd, BaseWriter);
                }
                if (_charBufferEnd > 0)
                {
                    BaseWriter.WriteLine(_charBuffer, 0, _charBufferEnd);
                    _charBufferEnd = 0;
                }
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Example with an empty buffer and count 7: two groups of three bytes are encoded into
            /// eight characters, and one byte stays pending for the next Write or Flush.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                int bytesWritten = 0;
                // The do-while runs once even when count is 0. copyAmount is then 0 and nothing is
                // encoded.
                do
                {
                    int copyAmount = Math.Min(count - bytesWritten, _inputBuffer.Length - _inputBufferEnd);
                    Array.Copy(buffer, offset + bytesWritten, _inputBuffer, _inputBufferEnd, copyAmount);
                    _inputBufferEnd += copyAmount;
                    if (_inputBufferEnd == _inputBuffer.Length)
                    {
                        var outputBuffer = new byte[_transform.OutputBlockSize];
                        int encodedByteCount =
                            _transform.TransformBlock(_inputBuffer, 0, _inputBuffer.Length,
                                     outputBuffer, 0);
                        // The buffer is emptied before more input is copied in, so each group is
                        // encoded exactly once.
                        _inputBufferEnd = 0;
                        _charBufferEnd =
                            ConvertAndOutputFullLines(outputBuffer, encodedByteCount,
                                     _charBuffer, _charBufferEnd, BaseWriter);
                    }
                    bytesWritten += copyAmount;
                } while (bytesWritten < count);
            }

            public override bool CanRead
            {
                get
                {
                    return false;
                }
            }

            public override bool CanSeek
            {
                get
                {
                    return false;
                }
            }

            public override bool CanWrite
            {
                get
                {
                    return true;
                }
            }

            public override long Length
            {
                get
                {
                    throw new NotSupportedException();
                }
            }

            public override long Position
            {
                get
                {
                    throw new NotSupportedException();
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Flush runs before the transform is disposed because it still needs the transform for
            /// the final padded group. BaseWriter is left open.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && _transform != null)
                {
                    Flush();
                    _transform.Dispose();
                    _transform = null;
                }
                base.Dispose(disposing);
            }

            #endregion Stream Implementation
        }
    }
}
