using System;
using System.Globalization;
using System.Linq.Expressions;

namespace TelveTro.Common.Reflection
{
    /// <summary>
    /// Expression-based name lookup, so renaming a member updates the name at compile time instead
    /// of leaving a stale string.
    /// </summary>
    public static class MemberName
    {
        /// <summary>
        /// Gets the name of the member that the given expression references.
        /// </summary>
        /// <typeparam name="T">
        /// The type which has the member that the given expression references.
        /// </typeparam>
        /// <param name="expression">
        /// An expression which must only reference a method/property/field of T.
        /// </param>
        /// <returns>
        /// The name of the member that the given expression references.
        /// </returns>
        public static string Of<T>(Expression<Func<T, object>> expression) {
            if (expression == null) {
                throw new ArgumentNullException("expression");
            }
            // The unary case comes first because a value-type member boxed to object arrives
            // wrapped in a Convert node, e.g. x => x.Count is Convert(x.Count).
            return
                MemberNameFromUnaryExpression(expression.Body as UnaryExpression) ??
                MemberNameFromMemberExpression(expression.Body as MemberExpression) ??
                MemberNameFromMethodCallExpression(expression.Body as MethodCallExpression) ??
                BadExpression(expression);
        }
        /// <summary>
        /// Gets the name of the member that the given expression references.
        /// </summary>
        /// <typeparam name="T">
        /// The type which has the member that the given expression references.
        /// </typeparam>
        /// <param name="expression">
        /// An expression which must only reference a method of T.
        /// </param>
        /// <returns>
        /// The name of the member that the given expression references.
        /// </returns>
        public static string Of<T>(Expression<Action<T>> expression) {
            if (expression == null) {
                throw new ArgumentNullException("expression");
            }
            // Only method calls are accepted here, since an Action body cannot be a bare property
            // or field access.
            return MemberNameFromMethodCallExpression(expression.Body as MethodCallExpression) ?? BadExpression(expression);
        }
        private static string MemberNameFromUnaryExpression(UnaryExpression unary) {
            if (unary != null) {
                // A unary node around anything but a member access or method call, such as a
                // negation of a call, yields null so the next check is tried.
                MemberExpression member = unary.Operand as MemberExpression;
                if (member != null) {
                    return member.Member.Name;
                }
                MethodCallExpression call = unary.Operand as MethodCallExpression;
                if (call != null) {
                    return call.Method.Name;
                }
            }
            return null;
        }
        private static string MemberNameFromMemberExpression(MemberExpression member) {
            if (member == null) { return null; }
            return member.Member.Name;
        }
        private static string MemberNameFromMethodCallExpression(MethodCallExpression method) {
            if (method == null) { return null; }
            // Only the outermost call is named, so x => x.A.B() gives "B".
            return method.Method.Name;
        }
        /// <summary>
        /// Declared as returning string so it can end the ?? chain; it always throws and never
        /// returns.
        /// </summary>
        private static string BadExpression(object expression) {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                "Expression '{0}' is not a member expression.",
                expression ?? "<null expression>"));
        }
    }
}
