/*
 * Captures an exception as a plain error record holding its message, type name, optional SQL error
 * number and reference text.
 */
namespace TelveTro.Common
{
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;

    public class ExtendedRowError
    {
        [DefaultValue(@"")]
        public string Message { get; set; }

        [DefaultValue(@"")]
        public string ExceptionName { get; set; }

        [DefaultValue(null)]
        public int? Number { get; set; }

        [DefaultValue(null)]
        public string Reference { get; set; }

        public static ExtendedRowError FromException(Exception exception)
        {
            var extendedRowError = new ExtendedRowError
            {
                Message = exception.Message,
                ExceptionName = exception.GetType().Name,
            };

            if (exception is SqlException sqlException)
            {
                // Number is filled only for SqlException; any other exception leaves it null.
                extendedRowError.Number = sqlException.Number;
            }

            // Taken from the exception's Data entry under "Reference"; a missing or non-string
            // entry gives null.
            extendedRowError.Reference = exception.Data["Reference"] as string;

            return extendedRowError;
        }
    }
}
