// Stand-in for the spell-check engine's .NET declarations (missing from the tree): written from the calls
// of SSCESpellCheck. Each SSCEVB_ function is the engine DLL's export of that name; char* buffers the
// engine writes into are passed as "ref string" the Visual Basic way (the caller sizes the string).
// The engine DLL is not installed on these machines, so a call fails there with DllNotFoundException.
using System;
using System.Runtime.InteropServices;

namespace TelveTro.Common.SentrySpellCheckEngine
{
    /// <summary>
    /// Each extern binds by name to its export in EngineDll at its first call. Shorts and ints
    /// cross as 16- and 32-bit values. With CharSet.Ansi, every string is converted to the current
    /// ANSI code page, so characters outside it do not reach the engine as they were.
    /// </summary>
    public static class sscevbnet
    {
        /// <summary>The engine's DLL; its file name is not recorded in this tree.</summary>
        const string EngineDll = "ssce.dll";

        /// <summary>
        /// Plain string parameters such as word and otherWord here go in only; the engine gets a
        /// temporary ANSI copy, and nothing it does to that copy reaches the caller's strings.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_AddToLex(short sid, short lexId, string word, short action, string otherWord);

        /// <summary>
        /// A VBByRefStr string is handed over by reference, and what the engine writes is copied
        /// back into the caller's variable. Here that holds for errWord and otherWord but not for
        /// blockId.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CheckBlock(short sid, short blockId, [MarshalAs(UnmanagedType.VBByRefStr)] ref string errWord, [MarshalAs(UnmanagedType.VBByRefStr)] ref string otherWord);

        /// <summary>
        /// Only block comes back changed; blockLen and blockSize go in by value, and the call never
        /// updates the caller's variables.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_CheckBlockDlg(IntPtr hWndParent, [MarshalAs(UnmanagedType.VBByRefStr)] ref string block, int blockLen, int blockSize, short showContext);

        /// <summary>
        /// The control is named only by its window handle; options and markColor are passed through
        /// as raw ints, with no meaning checked on this side.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CheckCtrlBackground(IntPtr ctrlWin, int options, int markColor);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CheckCtrlDlg(IntPtr hWndParent, IntPtr ctrlWin, short selectedTextOnly);

        /// <summary>
        /// cursor is a ref int, so the engine's new position lands in the caller's variable,
        /// alongside text, errWord and otherWord.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CheckString(short sid, [MarshalAs(UnmanagedType.VBByRefStr)] ref string text, ref int cursor, [MarshalAs(UnmanagedType.VBByRefStr)] ref string errWord, [MarshalAs(UnmanagedType.VBByRefStr)] ref string otherWord);

        /// <summary>
        /// word is input only; otherWord is the one string copied back to the caller.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CheckWord(short sid, string word, [MarshalAs(UnmanagedType.VBByRefStr)] ref string otherWord);

        /// <summary>
        /// ClearLex, CloseBlock, CloseLex and CloseSession take only numeric ids and return a
        /// short; no string crosses these calls.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_ClearLex(short sid, short lexId);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CloseBlock(short sid, short blockId);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CloseLex(short sid, short lexId);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CloseSession(short sid);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_CompressLexAbort(short sid);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CompressLexEnd(short sid);

        /// <summary>
        /// errLine goes in by value, not by ref, so this call cannot change the caller's variable;
        /// the same holds for SSCEVB_CompressLexInit.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_CompressLexFile(short sid, string fileName, int errLine);

        /// <summary>
        /// lexFileName and sfxFileName are input only; langId is a short, while most other calls
        /// take language values the same way.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CompressLexInit(short sid, string lexFileName, string sfxFileName, short langId, int errLine);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_CountStringWords(short sid, string text);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_CreateLex(short sid, string fileName, short lang);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_DelBlockText(short sid, short blockId, int numChars);

        /// <summary>
        /// delText is copied back after the call, while numChars in SSCEVB_DelBlockText above is a
        /// plain int in.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_DelBlockWord(short sid, short blockId, [MarshalAs(UnmanagedType.VBByRefStr)] ref string delText);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_DelFromLex(short sid, short lexId, string word);

        /// <summary>
        /// cursor goes in by value here, unlike in SSCEVB_CheckString, so the caller's position
        /// variable stays as it was.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_DelStringText(short sid, [MarshalAs(UnmanagedType.VBByRefStr)] ref string text, int cursor, int numChars);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_DelStringWord(short sid, [MarshalAs(UnmanagedType.VBByRefStr)] ref string text, int cursor, [MarshalAs(UnmanagedType.VBByRefStr)] ref string delText);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_EditLexDlg(IntPtr hWndParent);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_GetAutoCorrect();

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_GetBlock(short sid, short blockId, [MarshalAs(UnmanagedType.VBByRefStr)] ref string block);

        /// <summary>
        /// All four ints are written back through their refs; the short return value is separate
        /// from them.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_GetBlockInfo(short sid, short blockId, ref int blockLen, ref int blockSize, ref int curPos, ref int wordCount);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_GetBlockWord(short sid, short blockId, [MarshalAs(UnmanagedType.VBByRefStr)] ref string word);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_GetCharSet();

        /// <summary>
        /// The void getters return text only through their ref string, so the string the caller
        /// passes in, and its length, is the only place the result can arrive.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetHelpFile([MarshalAs(UnmanagedType.VBByRefStr)] ref string fileName);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetIniFile([MarshalAs(UnmanagedType.VBByRefStr)] ref string fileName);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_GetLex(short sid, short lexId, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lexBuffer);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_GetLexId(string lexFileName);

        /// <summary>
        /// lexSize comes back as an int, while lexFormat and lang come back as shorts, all written
        /// into the caller's variables.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_GetLexInfo(short sid, short lexId, ref int lexSize, ref short lexFormat, ref short lang);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetMainLexFiles([MarshalAs(UnmanagedType.VBByRefStr)] ref string fileList);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetMainLexPath([MarshalAs(UnmanagedType.VBByRefStr)] ref string path);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_GetMinSuggestDepth();

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_GetOption(short sid, int opt);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetRegTreeName([MarshalAs(UnmanagedType.VBByRefStr)] ref string regTreeName);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetSelUserLexFile([MarshalAs(UnmanagedType.VBByRefStr)] ref string fileName);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_GetSid();

        /// <summary>
        /// The three counts come back through refs. No sid is passed, unlike most calls here.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetStatistics(ref int wordsChecked, ref int wordsChanged, ref int errorsDetected);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetStringTableName([MarshalAs(UnmanagedType.VBByRefStr)] ref string tableName);

        /// <summary>
        /// text is input only here, while word is copied back; cursor is a plain int in.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_GetStringWord(short sid, string text, int cursor, [MarshalAs(UnmanagedType.VBByRefStr)] ref string word);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetUserLexFiles([MarshalAs(UnmanagedType.VBByRefStr)] ref string files);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_GetUserLexPath([MarshalAs(UnmanagedType.VBByRefStr)] ref string path);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_InsertBlockText(short sid, short blockId, string text);

        /// <summary>
        /// text is passed by reference and copied back, and insertText is input only.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_InsertStringText(short sid, [MarshalAs(UnmanagedType.VBByRefStr)] ref string text, int cursor, string insertText);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_NextBlockWord(short sid, short blockId);

        /// <summary>
        /// block reaches the engine as an ANSI copy that the marshaler frees when the call returns;
        /// the caller's managed string is never touched.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_OpenBlock(short sid, string block, int blockLen, int blockSize, short copyBlock);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_OpenLex(short sid, string fileName, int memoryBudget);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_OpenSession();

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_OptionsDlg(int hWndParent);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_ReplaceBlockWord(short sid, short blockId, string word);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_ReplaceStringWord(short sid, [MarshalAs(UnmanagedType.VBByRefStr)] ref string text, int cursor, string word);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_ResetLex();

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetAutoCorrect(short autoCorrect);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetBlockCursor(short sid, short blockId, int cursor);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_SetCharSet(int characterSet);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_SetDebugFile(string debugFile);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_SetDialogOrigin(short x, short y);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetHelpFile(string helpFile);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetIniFile(string iniFile);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetKey(int key);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetMainLexFiles(string fileList);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetMainLexPath(string path);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetMinSuggestDepth(short depth);

        /// <summary>
        /// SSCEVB_SetOption pairs with SSCEVB_GetOption above: opt selects the option and optVal is
        /// the raw int value, both passed through unchecked.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_SetOption(short sid, int opt, int optVal);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetRegTreeName(string regTreeName);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetSelUserLexFile(string fileName);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetStringTableName(string tableName);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetUserLexFiles(string fileList);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern short SSCEVB_SetUserLexPath(string path);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern int SSCEVB_SyncLex(short sid, short lexId);

        [DllImport(EngineDll, CharSet = CharSet.Ansi)]
        public static extern void SSCEVB_Version([MarshalAs(UnmanagedType.VBByRefStr)] ref string engineVersion);

        /// <summary>
        /// The raw export is kept private under another name through EntryPoint, which leaves the
        /// public name SSCEVB_Suggest free for the wrapper below. scores is marshaled [In, Out], so
        /// values the engine writes into the array are copied back into the same managed array.
        /// </summary>
        [DllImport(EngineDll, CharSet = CharSet.Ansi, EntryPoint = "SSCEVB_Suggest")]
        static extern short Suggest(short sid, string word, short depth, [MarshalAs(UnmanagedType.VBByRefStr)] ref string suggestions, [In, Out] short[] scores, short maxSuggestions);

        /// <summary>
        /// Fills suggestions and scores with up to <paramref name="maxSuggestions"/> entries; the engine writes
        /// the words into one buffer, one after another, each ended by a null character.
        /// </summary>
        public static short SSCEVB_Suggest(short sid, string word, short depth, ref string[] suggestions, ref short[] scores, short maxSuggestions)
        {
            // The buffer holds maxSuggestions slots of SSCESpellCheck.MaxWordSize characters, all
            // '\0', and the multiplication is done in int. A product of 0 gives an empty buffer,
            // and a negative product makes this constructor throw ArgumentOutOfRangeException.
            string buffer = new string('\0', maxSuggestions * TelveTro.Common.SpellChecker.SSCESpellCheck.MaxWordSize);
            // There is one score slot per possible suggestion; the caller's own scores array is
            // never passed to the engine.
            var engineScores = new short[maxSuggestions];
            short result = Suggest(sid, word, depth, ref buffer, engineScores, maxSuggestions);
            // Splitting on '\0' turns the returned text into words, and the unused space gives
            // empty entries. For example, "cat\0cot\0\0\0" splits into "cat", "cot", "", "".
            string[] words = buffer.Split('\0');
            suggestions = new string[maxSuggestions];
            // suggestions always has exactly maxSuggestions entries, and any slot the split does
            // not reach becomes string.Empty. With maxSuggestions 3 and the words "cat" and "cot",
            // the result is "cat", "cot", "".
            for (int i = 0; i < maxSuggestions; i++)
            {
                suggestions[i] = i < words.Length ? words[i] : string.Empty;
            }
            // scores is replaced by the new array rather than filled in, so a reference the caller
            // still holds to its earlier array does not see these scores.
            scores = engineScores;
            // The engine's short result is returned unchanged; the buffer is parsed above whatever
            // its value is.
            return result;
        }
    }
}
