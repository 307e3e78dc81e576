using System.ServiceModel;

namespace CyvaVio.MobileCs.Common
{
    using System;

    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// This client base explicitly disposes of WCF client proxies, closing
    /// them when open and aborting them when faulted.
    /// </summary>
    /// <typeparam name="TChannel"></typeparam>
    public class SafeClientBase<TChannel> : ClientBase<TChannel>, IDisposable
        where TChannel : class
    {
        public SafeClientBase(System.ServiceModel.InstanceContext callbackInstance) : base(callbackInstance) { }
        public SafeClientBase(string endpointConfigurationName) : base(endpointConfigurationName) { }

        ~SafeClientBase() { Dispose(false); }

        void IDisposable.Dispose()
        {
            this.Dispose(true);
            //if Dispose() is properly called there is no need to finalize
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
                return;

            if (disposing)
            {
                try
                {
                    //proper dispose
                    if (this.State == CommunicationState.Opened)
                    {
                        this.Close();
                    }
                }
                finally
                {
                    if (this.State == CommunicationState.Faulted)
                    {
                        this.Abort();
                    }
                }
            }

            // The finalizer path skips Close and Abort, because the channel may already have been
            // finalized, and only marks the instance as disposed.
            this.disposed = true;
        }

        bool disposed;
    }

}
