/*
 * Bundles every printing option into one snapshot. The parameterless constructor gives the
 * defaults, and the other constructor copies a prior snapshot, replacing only the values supplied.
 * LogicalBlock and WriteObject bind a new snapshot to _options, so their overrides last only until
 * that binding is disposed.
 */
using JetBrains.Annotations;
using TelveTro.Common.Collections;

namespace TelveTro.Common.PrettyPrinting
{
    public partial class PrettyTextWriter
    {
        #region BindableOptions Class

        private class BindableOptions
        {
            public readonly bool Escape;
            public readonly bool GeneratedSymbols;
            public readonly int MaxLength;
            public readonly int MaxLevel;
            public readonly bool Circle;
            public readonly bool Readable;
            public readonly bool Pretty;
            /// <summary>
            /// Not readonly, unlike the others: the writer's constructor sets it to the console
            /// window width when the target is an unredirected console.
            /// </summary>
            public int RightMargin;
            public readonly int MiserWidth;
            public readonly int MaxLines;
            public readonly PrintDispatchTable DispatchTable;
            public readonly SingleListReader SyntaxReader;

            public BindableOptions()
            {
                // A value of -1 disables MaxLength, MaxLevel and MaxLines, and also miser style
                // for MiserWidth. Each default snapshot creates its own dispatch table and syntax
                // reader.
                Escape = true;
                GeneratedSymbols = true;
                MaxLength = -1;
                MaxLevel = -1;
                Circle = false;
                Readable = false;
                Pretty = true;
                RightMargin = 132;
                MiserWidth = -1;
                MaxLines = -1;
                DispatchTable = new PrintDispatchTable();
                SyntaxReader = new SingleListReader();
            }

            /// <summary>
            /// A null argument inherits the prior value: with prior MaxLevel 3, null keeps 3 while
            /// 0 gives 0. The prior snapshot is dereferenced for every field, so it must not be
            /// null, and reference-typed options are shared with it.
            /// </summary>
            public BindableOptions(
                BindableOptions prior,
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
                Escape = escape ?? prior.Escape;
                GeneratedSymbols = generatedSymbols ?? prior.GeneratedSymbols;
                MaxLength = maxLength ?? prior.MaxLength;
                MaxLevel = maxLevel ?? prior.MaxLevel;
                Circle = circle ?? prior.Circle;
                Readable = readable ?? prior.Readable;
                Pretty = pretty?? prior.Pretty;
                RightMargin = rightMargin ?? prior.RightMargin;
                MiserWidth = miserWidth ?? prior.MiserWidth;
                MaxLines = maxLines ?? prior.MaxLines;
                DispatchTable = dispatchTable ?? prior.DispatchTable;
                SyntaxReader = syntaxReader ?? prior.SyntaxReader;
            }
        }
        #endregion
    }
}
