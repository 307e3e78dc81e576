/*
 * Exception raised for a failing subexpression, carrying both the subexpression and the original
 * error. AsArgException turns it into an ArgumentException whose message pretty-prints the
 * enclosing expression, with the faulty part marked in place.
 */
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    using TelveTro.Common.Collections;
    using TelveTro.Common.DataService;
    using TelveTro.Common.PrettyPrinting;
    using System;
    using System.Text;

    public class SubFormException : Exception
    {
        private readonly object _exprComponent;

        public SubFormException(object expr, Exception inner)
            : base("Expression error", inner)
        {
            this._exprComponent = expr;
        }

        /// <summary>
        /// Requires a non-null InnerException and an expr whose Data is a SingleList; otherwise the
        /// message lookup or the cast throws.
        /// </summary>
        public ArgumentException AsArgException(Expression expr)
        {
            StringBuilder errorMessage = new StringBuilder();
            errorMessage.AppendLine(this.InnerException.Message);
            errorMessage.AppendLine("... while compiling this expression:");
            errorMessage.AppendLine("This subexpression appeared in this expression being compiled:");
            SingleList errorInducingParentList
                = ((SingleList)expr.Data).Substitute(
                this._exprComponent,
                SingleList.Make(Symbol.Intern("**** ERROR HERE ****"), this._exprComponent));
            errorMessage.AppendLine(PrettyPrinter.ToPrettyString(errorInducingParentList, null, null));

            return new ArgumentException(errorMessage.ToString());
        }
    }
}
