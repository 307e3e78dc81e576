/*
 * Carries the address and feed channel model for a feed-channel event, both fixed at construction
 * and exposed read-only.
 */
using System;
using TelveTro.Common.Portlets.Models;

namespace TelveTro.Common.Portlets.DataSource {
    [System.CLSCompliant(false)]
    public class FeedChannelEventArgs : EventArgs {
        private string _address;
        private FeedChannelModel _feedChannel;

        public FeedChannelEventArgs(string address, FeedChannelModel feedChannel) {
            _address = address;
            _feedChannel = feedChannel;
        }

        public string Address {
            get { return _address; }
        }
        
        public FeedChannelModel FeedChannel {
            get { return _feedChannel; }
        }
    }
}
