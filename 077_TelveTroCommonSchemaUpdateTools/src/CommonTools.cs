/*
 * Shared schema-update types: cancellation kinds, a per-step DbCommand callback, and white-space
 * flags.
 */
using System;
using JetBrains.Annotations;
using System.Data.SqlClient;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;

namespace TelveTro.Common.SchemaUpdateTools {
    public enum DatabaseUpdateCanceledExceptionKind {
        Custom
        ,UpdateCanceled
        ,WhiteSpaceError
        ,PlanNotFound
    }

    public delegate void SchemaUpdateStepAction(DbCommand command);

    /// <summary>
    /// WhiteSpaceExclusion rejects Allow combined with Warn or with AllowOnAllIfExistsOnAny.
    /// </summary>
    [Flags]
    public enum WhiteSpaceOptions {
        None = 0
        ,Warn = 1
        ,AllowOnAllIfExistsOnAny = 1 << 1
        ,Allow = 1 << 3
    }

}
