using TelveTro.Common.ProgressDialog;
using System.ComponentModel;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// AsyncOperation that adds a "Input" property of type InputDataType and an "Output" property of type OutputDataType.
    /// The design assumption is that normal use of an AsyncOperation involves construction of an AsyncOperation,
    /// initializing the Input property, calling Start() to kick off the operation, and checking the Output property when 
    /// the Completed event is fired.
    /// </summary>
    internal abstract class AsyncOperationEx<TInputDataType, TOutputDataType> : AsyncOperation
    {
        public AsyncOperationEx(ISynchronizeInvoke target) : base(target)
        {
        }

        /// <summary>
        /// Set from outside before Start; only the derived operation can read it.
        /// </summary>
        public TInputDataType Input
        {
            protected get;
            set;
        }

        /// <summary>
        /// Only derived classes set Output. Callers read it after Completed has fired.
        /// </summary>
        public TOutputDataType Output
        {
            get;
            protected set;
        }
    }
}
