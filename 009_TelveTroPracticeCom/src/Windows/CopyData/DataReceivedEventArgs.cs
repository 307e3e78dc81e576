// Missing from the tree: written from this program's calls (025 MainApp.EmailIndexingAndLoginEvents.cs).
using System;

namespace TelveTro.Common.Windows.CopyData
{
    /// <summary>An object that arrived on one of the channels of a <see cref="CopyDataObject"/>.</summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(string channelName, object data)
        {
            ChannelName = channelName;
            Data = data;
        }

        public string ChannelName { get; private set; }

        public object Data { get; private set; }
    }
}
