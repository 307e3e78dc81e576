// Missing from the tree: written from this program's calls. The channels of a CopyDataObject by name.
using System;
using System.Collections.Generic;

namespace TelveTro.Common.Windows.CopyData
{
    public class CopyDataChannels
    {
        readonly CopyDataObject _owner;
        readonly Dictionary<string, CopyDataChannel> _channels = new Dictionary<string, CopyDataChannel>(StringComparer.OrdinalIgnoreCase);

        internal CopyDataChannels(CopyDataObject owner)
        {
            _owner = owner;
        }

        /// <summary>The channel of that name, or null when it was not added.</summary>
        public CopyDataChannel this[string channelName]
        {
            get
            {
                CopyDataChannel channel;
                return _channels.TryGetValue(channelName, out channel) ? channel : null;
            }
        }

        public int Count => _channels.Count;

        public bool Contains(string channelName) => _channels.ContainsKey(channelName);

        /// <summary>Listens on the channel; the window announces it once it has a handle.</summary>
        public void Add(string channelName)
        {
            var channel = new CopyDataChannel(_owner, channelName);
            _channels.Add(channelName, channel);
            if (_owner.Handle != IntPtr.Zero) channel.Announce();
        }

        public void Remove(string channelName)
        {
            CopyDataChannel channel = this[channelName];
            if (channel == null) return;
            if (_owner.Handle != IntPtr.Zero) channel.Withdraw();
            _channels.Remove(channelName);
        }

        internal void AnnounceAll()
        {
            if (_owner.Handle == IntPtr.Zero) return;
            foreach (var channel in _channels.Values) channel.Announce();
        }

        internal void WithdrawAll()
        {
            foreach (var channel in _channels.Values) channel.Withdraw();
        }
    }
}
