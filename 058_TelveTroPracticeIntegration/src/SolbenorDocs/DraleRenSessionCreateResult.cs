/*
 * Reports whether creating a session succeeded, was rejected or failed, together with the session
 * passed in; both values are fixed at construction because the setters are private.
 */
namespace TelveTro.Practice.Integration.SolbenorDocs
{
    public class DraleRenSessionCreateResult
    {
        public enum ResultType
        {
            Success,
            Rejected,
            Error
        }

        public DraleRenSessionCreateResult.ResultType Result { get; private set; }

        public DraleRenSession Session { get; private set; }

        /// <summary>
        /// Internal, so only code in this assembly can create results; both values are stored as
        /// given, with no check that Session matches Result.
        /// </summary>
        internal DraleRenSessionCreateResult(DraleRenSessionCreateResult.ResultType result, DraleRenSession session)
        {
            Result = result;
            Session = session;
        }
    }
}
