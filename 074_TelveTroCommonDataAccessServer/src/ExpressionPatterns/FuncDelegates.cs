/*
 * Five- and six-argument Func delegates; inside this namespace they take precedence over System's
 * Func of the same arity.
 */
using System;
using System.Linq.Expressions;

namespace TelveTro.Common.DataAccess.Server.ExpressionPatterns
{
    public delegate TResult Func<in T1, in T2, in T3, in T4, in T5, in T6, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);

    public delegate TResult Func<in T1, in T2, in T3, in T4, in T5, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
}
