/*
 * Exercises static wrappers around the native spell-check engine: each call is expected to throw
 * DllNotFoundException from its engine call, and Suggest must leave the ref arrays it was handed
 * unchanged when that happens.
 */
using System;
using TelveTro.Common.SpellChecker;
using Xunit;

namespace Program.Tests.P035
{
    public class SSCESpellCheckTests
    {
        // The spell-check engine's DLL is not installed on these machines: each call reaches the engine and fails.
        [Fact]
        public void CheckingAWordWithoutTheEngineFailsAtTheEngineCall()
        {
            // The output buffer is pre-sized to the engine's maximum word size before it is passed
            // by ref.
            string otherWord = new string(' ', SSCESpellCheck.MaxWordSize);
            Assert.Throws<DllNotFoundException>(() => SSCESpellCheck.CheckWord(1, "recieve", ref otherWord));
            Assert.Throws<DllNotFoundException>(() => SSCESpellCheck.OpenSession());
        }

        [Fact]
        public void SuggestionsAreLeftUnchangedWhenTheEngineIsMissing()
        {
            var suggestions = new[] { "kept" };
            var scores = new short[] { 7 };
            Assert.Throws<DllNotFoundException>(() => SSCESpellCheck.Suggest(1, "recieve", 10, ref suggestions, ref scores, 5));
            Assert.Equal(new[] { "kept" }, suggestions);
            Assert.Equal(new short[] { 7 }, scores);
        }
    }
}
