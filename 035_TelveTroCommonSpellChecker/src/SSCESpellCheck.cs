using System;
using TelveTro.Common.SentrySpellCheckEngine;
using static TelveTro.Common.SentrySpellCheckEngine.sscevbnet;

namespace TelveTro.Common.SpellChecker
{
    /// <summary>
    /// Static pass-through to the engine's SSCEVB_ entry points. No state is kept here. Each method
    /// returns the engine's own result, and callers compare it against the error constants below or
    /// the SSCESpellCheckResults flags. The session id from OpenSession is passed to most calls.
    /// </summary>
    public class SSCESpellCheck
    {
        /// <summary>
        /// Longest word, in characters, that the checking and suggestion calls here are sized for.
        /// </summary>
        public static readonly int MaxWordLen = 80;

        /// <summary>
        /// One more than MaxWordLen, leaving room for the terminating null the engine's char
        /// buffers need. For example, 80 characters need a buffer of 81.
        /// </summary>
        public static readonly int MaxWordSize = MaxWordLen + 1;

        // in: short sid, char *newWord, short lexId, short action, char *otherWord
        public static short AddToLexicon(short sid, short lexiconId, string word, short action, string otherWord)
        {
            // The action is passed as a short, so a SSCESpellCheckActionCode member must be cast
            // down. Its values are single character codes, which fit in a short.
            return SSCEVB_AddToLex(sid, lexiconId, word, action, otherWord);
        }

        // in: short sid, short blockId, char *errWord, char *otherWord
        public static short CheckBlock(short sid, short blockId, ref string errWord, ref string otherWord)
        {
            // On return, errWord holds the word the engine stopped on. otherWord may hold a
            // replacement, depending on the result flags.
            return SSCEVB_CheckBlock(sid, blockId, ref errWord, ref otherWord);
        }

        // in: hWnd hWndParent, char *block, short blockLen, short blockSize, short showContext
        public static int CheckBlockDialog(nint parent, ref string block, int blockLen, int blockSize, short showContext)
        {
            // blockLen is the length of the text, and blockSize is the capacity the engine may
            // grow it to when it applies corrections.
            return SSCEVB_CheckBlockDlg(parent, ref block, blockLen, blockSize, showContext);
        }

        // in: int ctrlWin, SSCE_S_CHECK_CTRL_OPTIONS options, int markColor
        public static short CheckCtrlBackground(nint ctrlWin, SSCESpellCheckBackgroundOptions options, int markColor)
        {
            // The flags enum is passed as a plain int, so any combination of
            // SSCESpellCheckBackgroundOptions members reaches the engine unchanged.
            return SSCEVB_CheckCtrlBackground(ctrlWin, (int)options, markColor);
        }

        // in: hWnd hWndParent, int ctrlWin, short selectedTextOnly
        public static short CheckCtrlDialog(nint parent, nint ctrlWin, short selectedTextOnly)
        {
            return SSCEVB_CheckCtrlDlg(parent, ctrlWin, selectedTextOnly);
        }

        // in, out: short sid, char *string, short *cursor, char *errWord, char *otherWord
        public static short CheckString(short sid, ref string text, ref int cursor, ref string errWord, ref string otherWord)
        {
            // cursor is read and then advanced by the engine, so repeated calls walk through the
            // string one reported word at a time.
            return SSCEVB_CheckString(sid, ref text, ref cursor, ref errWord, ref otherWord);
        }

        // in: short sid, char *word, char *otherWord
        public static short CheckWord(short sid, string word, ref string otherWord)
        {
            // The returned value is a set of SSCESpellCheckResults flags, or a negative error
            // constant.
            return SSCEVB_CheckWord(sid, word, ref otherWord);
        }

        // in: short sid, short lexId
        public static short ClearLexicon(short sid, short lexiconId)
        {
            return SSCEVB_ClearLex(sid, lexiconId);
        }

        // in: short sid, short blockId
        public static short CloseBlock(short sid, short blockId)
        {
            return SSCEVB_CloseBlock(sid, blockId);
        }

        // in: short sid, short lexId
        public static short CloseLexicon(short sid, short lexiconId)
        {
            return SSCEVB_CloseLex(sid, lexiconId);
        }

        // in: short sid
        public static short CloseSession(short sid)
        {
            return SSCEVB_CloseSession(sid);
        }

        // in: short sid
        public static void CompressLexiconAbort(short sid)
        {
            // Aborts a compression started with CompressLexiconInit. It returns nothing, so a
            // failure cannot be seen here.
            SSCEVB_CompressLexAbort(sid);
        }

        // in: short sid
        public static short CompressLexiconEnd(short sid)
        {
            return SSCEVB_CompressLexEnd(sid);
        }

        // in: short sid, char *fileName, int *errLine
        public static int CompressLexiconFile(short sid, string fileName, int errLine)
        {
            return SSCEVB_CompressLexFile(sid, fileName, errLine);
        }

        // in: short sid, char *lexFileName, char *sfxFileName, SSCE_LANGUAGE *langId, int *errLine
        public static short CompressLexiconInit(short sid, string lexiconFileName, string suffixFileName, SSCESpellCheckLanguage langId, int errLine)
        {
            // The language is narrowed to short for the engine. This is lossless, since the enum's
            // underlying type is short.
            return SSCEVB_CompressLexInit(sid, lexiconFileName, suffixFileName, (short)langId, errLine);
        }

        // in: short sid, char *text
        public static int CountStringWords(short sid, string text)
        {
            return SSCEVB_CountStringWords(sid, text);
        }

        // in: short sid, char *fileName, SSCE_LANGUAGE lang
        public static short CreateLexicon(short sid, string fileName, SSCESpellCheckLanguage lang)
        {
            // The engine reports LexiconExistsErr when the file is already present.
            return SSCEVB_CreateLex(sid, fileName, (short)lang);
        }

        // in: short sid, short blockId, int numChars
        public static int DelBlockText(short sid, short blockId, int numChars)
        {
            return SSCEVB_DelBlockText(sid, blockId, numChars);
        }

        // in, out: short sid, short blockId, char *delText
        public static int DelBlockWord(short sid, short blockId, ref string delText)
        {
            return SSCEVB_DelBlockWord(sid, blockId, ref delText);
        }

        // in: short sid, short lexId, char *word
        public static short DelFromLexicon(short sid, short lexiconId, string word)
        {
            return SSCEVB_DelFromLex(sid, lexiconId, word);
        }

        // in, out: short sid, char *string, short cursor, short numChars
        public static int DelStringText(short sid, ref string text, int cursor, int numChars)
        {
            // The string is passed by ref because the engine rewrites it. After the call the
            // caller's variable holds the shortened text.
            return SSCEVB_DelStringText(sid, ref text, cursor, numChars);
        }

        // in, out: short sid, char *string, short cursor, char *delText
        public static int DelStringWord(short sid, ref string text, int cursor, ref string delText)
        {
            return SSCEVB_DelStringWord(sid, ref text, cursor, ref delText);
        }

        // in: hWnd hwndparent
        public static short EditLexiconDialog(nint parent)
        {
            return SSCEVB_EditLexDlg(parent);
        }

        // in: void
        public static short GetAutoCorrect()
        {
            return SSCEVB_GetAutoCorrect();
        }

        // in, out: short sid, short blockId, char *block
        public static int GetBlock(short sid, short blockId, ref string block)
        {
            // The block is copied out into the ref string. BufferTooSmallErr applies when the
            // target is too small.
            return SSCEVB_GetBlock(sid, blockId, ref block);
        }

        // in, out: short sid, short blockId, short *blockLen, short *blockSize, short *curPos, short *wordCount
        public static short GetBlockInfo(short sid, short blockId, ref int blockLen, ref int blockSize, ref int curPos, ref int wordCount)
        {
            // All four outputs are written by the engine. Their incoming values only matter as the
            // ref slots.
            return SSCEVB_GetBlockInfo(sid, blockId, ref blockLen, ref blockSize, ref curPos, ref wordCount);
        }

        // in, out: short sid, short blockId, char *word
        public static int GetBlockWord(short sid, short blockId, ref string word)
        {
            return SSCEVB_GetBlockWord(sid, blockId, ref word);
        }

        // in: void
        public static int GetCharSet()
        {
            return SSCEVB_GetCharSet();
        }

        // out: char *fileName
        public static void GetHelpFile(ref string fileName)
        {
            SSCEVB_GetHelpFile(ref fileName);
        }

        // out: char *fileName
        public static void GetIniFile(ref string fileName)
        {
            SSCEVB_GetIniFile(ref fileName);
        }

        // in, out: short sid, short lexId, char *lexBuffer
        public static int GetLexicon(short sid, short lexiconId, ref string lexiconBuffer)
        {
            return SSCEVB_GetLex(sid, lexiconId, ref lexiconBuffer);
        }

        // in: char *lexFileName
        public static short GetLexiconId(string lexiconFileName)
        {
            // The lexicon is looked up by file name, not by session.
            return SSCEVB_GetLexId(lexiconFileName);
        }

        // in, out: short sid, short lexId, long *lexSize, short *lexFormat, SSCE_LANGUAGE *lang
        public static short GetLexiconInfo(short sid, short lexiconId, ref int lexiconSize, ref short lexiconFormat, ref SSCESpellCheckLanguage lang)
        {
            // The engine exchanges the language as a short, so the enum is copied into a local,
            // passed by ref, and cast back after the call. Whatever value the engine writes
            // replaces the caller's language, even when it matches no named member.
            short s = (short)lang;
            short r = SSCEVB_GetLexInfo(sid, lexiconId, ref lexiconSize, ref lexiconFormat, ref s);
            lang = (SSCESpellCheckLanguage)s;
            return r;
        }

        // out: char *fileList
        public static void GetMainLexiconFiles(ref string fileList)
        {
            SSCEVB_GetMainLexFiles(ref fileList);
        }

        // out: char *path
        public static void GetMainLexiconPath(ref string path)
        {
            SSCEVB_GetMainLexPath(ref path);
        }

        // in: void
        public static short GetMinSuggestDepth()
        {
            return SSCEVB_GetMinSuggestDepth();
        }

        // in: short sid, SSCE_S_OPTIONS opt
        public static int GetOption(short sid, SSCESpellCheckOptions opt)
        {
            // The options enum is widened to int for the engine call. Only one option should be
            // asked for per call.
            return SSCEVB_GetOption(sid, (int)opt);
        }

        // out: LPCTSTR regTreeName
        public static void GetRegTreeName(ref string regTreeName)
        {
            SSCEVB_GetRegTreeName(ref regTreeName);
        }

        // out: char *fileName
        public static void GetSelectedUserLexiconFile(ref string fileName)
        {
            SSCEVB_GetSelUserLexFile(ref fileName);
        }

        // in: void
        public static short GetSid()
        {
            return SSCEVB_GetSid();
        }

        // out long *wordsChecked, long *wordsChanged, long *errorsDetected
        public static void GetStatistics(ref int wordsChecked, ref int wordsChanged, ref int errorsDetected)
        {
            SSCEVB_GetStatistics(ref wordsChecked, ref wordsChanged, ref errorsDetected);
        }

        // out: LPCTSTR tableName
        public static void GetStringTableName(ref string tableName)
        {
            SSCEVB_GetStringTableName(ref tableName);
        }

        // in, out: short sid, char *string, short cursor, char *word
        public static int GetStringWord(short sid, string text, int cursor, ref string word)
        {
            return SSCEVB_GetStringWord(sid, text, cursor, ref word);
        }

        // in, out: char *files
        public static void GetUserLexiconFiles(ref string files)
        {
            SSCEVB_GetUserLexFiles(ref files);
        }

        // out: char *path
        public static void GetUserLexiconPath(ref string path)
        {
            SSCEVB_GetUserLexPath(ref path);
        }

        // in: short sid, short blockId, char *text
        public static short InsertBlockText(short sid, short blockId, string text)
        {
            return SSCEVB_InsertBlockText(sid, blockId, text);
        }

        // in, out short sid, char *string, short cursor, char *insertText
        public static int InsertStringText(short sid, ref string text, int cursor, string insertText)
        {
            // The text grows by the inserted string, so the caller's buffer is replaced through
            // the ref.
            return SSCEVB_InsertStringText(sid, ref text, cursor, insertText);
        }

        // in: short sid, short blockId
        public static short NextBlockWord(short sid, short blockId)
        {
            return SSCEVB_NextBlockWord(sid, blockId);
        }

        // in: short sid, char *block, short blockLen, short blockSize, short copyBlock
        public static short OpenBlock(short sid, string block, int blockLen, int blockSize, short copyBlock)
        {
            // copyBlock chooses whether the engine keeps its own copy of the text or works on the
            // passed buffer.
            return SSCEVB_OpenBlock(sid, block, blockLen, blockSize, copyBlock);
        }

        // in: short sid, char *fileName, short memoryBudget
        public static short OpenLexicon(short sid, string fileName, int memoryBudget)
        {
            // memoryBudget is an int here and is passed to the engine as is.
            return SSCEVB_OpenLex(sid, fileName, memoryBudget);
        }

        // in: void
        public static short OpenSession()
        {
            return SSCEVB_OpenSession();
        }

        // in: HWND parent
        public static short OptionsDialog(int parent)
        {
            // The parent handle is an int here, unlike the nint used by the other dialog wrappers.
            return SSCEVB_OptionsDlg(parent);
        }

        // in: short sid, short blockId, char *word
        public static short ReplaceBlockWord(short sid, short blockId, string word)
        {
            return SSCEVB_ReplaceBlockWord(sid, blockId, word);
        }

        // in: short sid, char *string, short cursor, char *word
        public static int ReplaceStringWord(short sid, ref string text, int cursor, string word)
        {
            return SSCEVB_ReplaceStringWord(sid, ref text, cursor, word);
        }

        // in: void
        public static short ResetLexicon()
        {
            return SSCEVB_ResetLex();
        }

        // in: short autoCorrect
        public static short SetAutoCorrect(short autoCorrect)
        {
            return SSCEVB_SetAutoCorrect(autoCorrect);
        }

        // in: short sid, short blockId, short cursor
        public static short SetBlockCursor(short sid, short blockId, int cursor)
        {
            return SSCEVB_SetBlockCursor(sid, blockId, cursor);
        }

        // in: int characterSet
        public static int SetCharSet(int characterSet)
        {
            return SSCEVB_SetCharSet(characterSet);
        }

        // in: LPCTSTR debugFile
        public static void SetDebugFile(string debugFile)
        {
            SSCEVB_SetDebugFile(debugFile);
        }

        // in: int x, int y
        public static void SetDialogOrigin(short x, short y)
        {
            // Coordinates are shorts, so values beyond the short range cannot be passed.
            SSCEVB_SetDialogOrigin(x, y);
        }

        // in: char *helpFile
        public static short SetHelpFile(string helpFile)
        {
            return SSCEVB_SetHelpFile(helpFile);
        }

        // in: char *iniFile
        public static short SetIniFile(string iniFile)
        {
            return SSCEVB_SetIniFile(iniFile);
        }

        // in: void
        public static short SetKey()
        {
            // The key value is passed to the engine as it stands, and the engine's result is
            // returned unchanged.
            short k = SSCEVB_SetKey(314164830);
            return k;
        }

        // in: char *fileList
        public static short SetMainLexiconFiles(string fileList)
        {
            return SSCEVB_SetMainLexFiles(fileList);
        }

        // in: char *path
        public static short SetMainLexiconPath(string path)
        {
            return SSCEVB_SetMainLexPath(path);
        }

        // in: short depth
        public static short SetMinSuggestDepth(short depth)
        {
            return SSCEVB_SetMinSuggestDepth(depth);
        }

        // in: short sid, SSCE_OPTIONS opt, int optVal
        public static int SetOption(short sid, SSCESpellCheckOptions opt, int optVal)
        {
            // The return value is the engine's result for the option that was set.
            return SSCEVB_SetOption(sid, (int)opt, optVal);
        }

        // in: LPCTSTR regTreeName
        public static short SetRegTreeName(string regTreeName)
        {
            return SSCEVB_SetRegTreeName(regTreeName);
        }

        // in: char *file
        public static short SetSelectedUserLexiconFile(string fileName)
        {
            return SSCEVB_SetSelUserLexFile(fileName);
        }

        // in: LPCTSTR tableName
        public static short SetStringTableName(string tableName)
        {
            return SSCEVB_SetStringTableName(tableName);
        }

        // in: char *fileList
        public static short SetUserLexiconFiles(string fileList)
        {
            return SSCEVB_SetUserLexFiles(fileList);
        }

        // in: char *path
        public static short SetUserLexiconPath(string path)
        {
            return SSCEVB_SetUserLexPath(path);
        }

        // in, out: short sid, char *word, short depth, char *suggestions, short *scores, short maxSuggestions
        public static short Suggest(short sid, string word, short depth, ref string[] suggestions, ref short[] scores, short suggestionCount)
        {
            // suggestions and scores are filled in pairs, at most suggestionCount entries each.
            // depth should not exceed MaxSuggestDepth.
            return SSCEVB_Suggest(sid, word, depth, ref suggestions, ref scores, suggestionCount);
        }

        // in: short sid, short lexId
        public static int SyncLexicon(short sid, short lexiconId)
        {
            // Writes the in-memory changes of an open lexicon back to its file. The result is the
            // engine's int status.
            return SSCEVB_SyncLex(sid, lexiconId);
        }

        // out: char *engineVersion
        public static void Version(ref string engineVersion)
        {
            SSCEVB_Version(ref engineVersion);
        }

        /// <summary>
        /// Upper bound for the depth argument of Suggest and SetMinSuggestDepth.
        /// </summary>
        public static readonly int MaxSuggestDepth = 100;
        
        
        // definitions: public definitions that are not part of an enum
        public static readonly short BadSessionIdErr = -2; // invalid session id
        /// <summary>
        /// Error codes are negative, so a caller can tell them apart from the non-negative result
        /// flags and ids.
        /// </summary>
        public static readonly short WordNotFoundErr = -3; // word not found in lexicon
        public static readonly short FileNotFoundErr = -4; // lexicon file, backup file or block file was not found
        public static readonly short UnknownActionErr = -6; // unrecognized lexicon action
        public static readonly short BadLexiconIdErr = -7; // invalid lexicon id
        /// <summary>
        /// Returned when an output string or array given to the engine is smaller than the data it
        /// must hold.
        /// </summary>
        public static readonly short BufferTooSmallErr = -8; // passed buffer too small
        public static readonly short ReadOnlyLexiconErr = -9; // you cannot update a read-only lexicon
        public static readonly short OutOfMemoryErr = -12; // insufficient memory for requested operation
        public static readonly short UnsupportedActionErr = -13; // unsupported lexicon action
        public static readonly short LexiconExistsErr = -14; // lexicon already exists (create error)
        public static readonly short BadBlockIdErr = -16; // bad block id
        /// <summary>
        /// Returned when the user closes one of the engine's dialogs by cancelling, not because an
        /// operation failed.
        /// </summary>
        public static readonly short CancelErr = -17; // cancel operation (user feedback)
        public static readonly short InvalidWordErr = -19; // word storage error -- invalid word
        public static readonly short WordOutOfSequenceErr = -20; // word in block out of sequence
        public static readonly short FileReadErr = -22; // file read error
        public static readonly short FileWriteErr = -23; // file write error
        public static readonly short FileOpenErr = -24; // file open error
        /// <summary>
        /// Returned when a call starts while another long task, such as a lexicon compression, is
        /// still running.
        /// </summary>
        public static readonly short BusyErr = -25; // task already in progress
        public static readonly short UnknownLexiconFormatErr = -26; // Unknown lexicon format
    }

    // definitions: public defintions by category
    public enum SSCESpellCheckLanguage : short
    {
        /// <summary>
        /// Each value packs the two characters shown beside it into a short, with the first
        /// character in the high byte.
        /// </summary>
        Afrikaans = 0x6166, // "af" // afrikaans language
        AmericanEnglish = 0x616D, // "am" // english language
        Arabic = 0x6172, // "ar" // arabic language
        Byelorussian = 0x6265, // "be" // byelorussian language
        Bulgarian = 0x6267, // "bg" // bulgarian language
        BritishEnglish = 0x6272, // "br" // british english language
        CanadianEnglish = 0x6361, // "ca" // canadian english language
        Czech = 0x6373, // "cs" // czech language
        Danish = 0x6461, // "da" // danish language
        Dutch = 0x6475, // "du" // dutch language
        Greek = 0x656C, // "el" // greek language
        Esperanto = 0x656F, // "eo" // esperanto language
        Estonian = 0x6574, // "et" // estonian language
        Basque = 0x6575, // "eu" // basque language
        Finnish = 0x6669, // "fi" // finnish language
        Faroese = 0x666F, // "fo" // faroese language
        French = 0x6672, // "fr" // french language
        German = 0x6765, // "ge" // german language
        Croatian = 0x6872, // "hr" // croatian language
        Hungarian = 0x6875, // "hu" // hungarian language
        Icelandic = 0x6973, // "is" // icelandic language
        Italian = 0x6974, // "it" // italian language
        Hebrew = 0x6977, // "iw" // hebrew language
        Yiddish = 0x6A69, // "ji" // yiddish language
        Greenlandic = 0x6B6C, // "kl" // greenlandic language
        Lithuanian = 0x6C74, // "lt" // lithuanian language
        Latvian = 0x6C76, // "lv" // latvian language
        Macedonian = 0x6D6B, // "mk" // macedonian language
        Maltese = 0x6D74, // "mt" // maltese language
        NorwegianBokmal = 0x6E62, // "nb" // norwegian bokmÅl language
        NorwegianNynorsk = 0x6E6E, // "nn" // norwegian nynorsk language
        PortugueseBrazil = 0x7062, // "pb" // portuguese brasilian language
        Polish = 0x706C, // "pl" // polish language
        PortugueseIberian = 0x706F, // "po" // portuguese iberian language
        Romanic = 0x726D, // "rm" // romanic language
        Romanian = 0x726F, // "ro" // romanian language
        Russian = 0x7275, // "ru" // russian language
        Catalan = 0x7363, // "sc" // catalan language
        Swahili = 0x7369, // "si" // swahili language
        Slovak = 0x736B, // "sk" // slovak language
        Slovenian = 0x736C, // "sl" // slovenian language
        Spanish = 0x7370, // "sp" // spanish language
        Albanian = 0x7371, // "sq" // albanian language
        Serbian = 0x7372, // "sr" // serbian language
        Swedish = 0x7377, // "sw" // swedish language
        Turkish = 0x7475, // "tu" // turkish language
        Ukrainian = 0x756B, // "uk" // ukrainian language
        /// <summary>
        /// Any acts as a wildcard rather than a specific language.
        /// </summary>
        Any = 0x7878 // "xx" // any language (used by Get/SetMainLexId() only)
    }

    /// <summary>
    /// Matches the lexiconFormat value returned by GetLexiconInfo, which comes back as a short.
    /// </summary>
    public enum SSCESpellCheckLexiconFormat : int
    {
        Compressed = 0, // lexicon format type: compressed (binary) format
        Text = 1 // lexicon format type: text format
    }

    /// <summary>
    /// Flags combine with bitwise OR. The values are given to GetOption and SetOption one at a
    /// time.
    /// </summary>
    [Flags]
    public enum SSCESpellCheckOptions : int
    {
        IgnoreCappedWord = 0x00000001, //don't report any miscapitalization of a word
        IgnoreMixedCase = 0x00000002, //            mixed upper/lower case words
        IgnoreMixedDigits = 0x00000004, //            mixed alpha-numeric words
        IgnoreAllCapsWord = 0x00000008, //don't report words which are in all capital letters
        ReportUncapped = 0x00000010, //report words which should be capitalized
        ReportMixedCase = 0x00000020, //        mixed upper/lower case words
        ReportMixedDigits = 0x00000040, //        mixed alphade-numeric words
        ReportSpelling = 0x00000080, //       misspelled words
        ReportDoubledWord = 0x00000100, //        repetition of words
        CaseSensitive = 0x00000200, //follow case sensitive rules
        SplitHyphenatedWords = 0x00000400, //look for parts of hyphenated words
        SplitContractedWords = 0x00000800, //  "    "                  contracted "  "
        /// <summary>
        /// Bit 0x00100000 is not used between AllowAccentedCaps and IgnoreHtmlMarkups.
        /// </summary>
        SplitWords = 0x00001000, 
        SuggestSplitWords = 0x00002000, //allow word splitting following SuggestWord()
        SuggestPhonetic = 0x00004000, //allow phonetic search following SuggestWord()
        SuggestTypographical = 0x00008000, //allow typographical search following SuggestWord()
        StripPossessives = 0x00010000, //for any word with appended possessive 's look up word without them
        IgnoreNonAlphaWord = 0x00020000, //don't report several configurations of words
        IgnoreDomainName = 0x00040000, //treat network domain names as a single word
        AllowAccentedCaps = 0x00080000, //allow accented characters in all-caps words
        IgnoreHtmlMarkups = 0x00200000, //ignore HTML markup tags
        BackupLexicon = 0x00400000 //backup user updateable lexicon (.UD2) files on open
    }

    /// <summary>
    /// These bits are combined into the options argument of CheckCtrlBackground. The colour itself
    /// goes in the separate markColor argument.
    /// </summary>
    [Flags]
    public enum SSCESpellCheckBackgroundOptions : int
    {
        MarkColor = 0x0001,
        MarkBold = 0x0002,
        MarkItalics = 0x0004,
        MarkUnderline = 0x0008,
        ContextMenu = 0x0010,
        CheckAll = 0x0020
    }

    // Action codes for lexicon add/delete (private user lexicon only).
    public enum SSCESpellCheckActionCode : int
    {
        /// <summary>
        /// Values are character codes, so a member cast to short gives the action argument for
        /// AddToLexicon.
        /// </summary>
        AutoChange = 'a', // Automatically change an error (may only be used when adding to the system lexicon).
        AutoChangePreserveCase = 'A', // AUTO_PRESERVE_CHANGE
        ConditionalChange = 'c', // Conditionally change an error.
        ConditionalChangePreserveCase= 'C', // COND_PRESERVE_CHANGE
        Exclude = 'e', // Exclude (ie., misspell) a word.
        Ignore = 'i' // Ignore a word.
    }

    /// <summary>
    /// Several flags can be set together for one word. OK is zero, so it matches only when no flag
    /// is set.
    /// </summary>
    [Flags]
    public enum SSCESpellCheckResults : int
    {
        OK = 0, // word is fine
        MisspelledWord = 0x0001, // misspelled word
        AutoChangeWord = 0x0002, // word to be automatically replaced
        ConditionallyChangeWord = 0x0004, // word to be conditionally replaced
        UncappedWord = 0x0008, // uncapitalized word
        MixedCaseWord = 0x0010, // miscapitalized word
        MixedDigitsWord = 0x0020, // word contains alpha/numeric chars, i.e. 2ndly
        /// <summary>
        /// EndOfBlock and EndOfText share the same bit, so testing for one also matches the other.
        /// </summary>
        EndOfBlock = 0x0040, // end of block reached
        EndOfText = 0x0040, // reached end of control's text buffer
        DoubledWord = 0x0080 // repetition of words
    }
}
