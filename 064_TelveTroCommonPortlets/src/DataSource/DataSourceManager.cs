/*
 * Forwards portlet and feed-channel storage calls to one replaceable IDataSourceProvider held by a
 * single shared instance. While no provider is set, it answers with empty collections, null or
 * false. Callers assign Provider and then go through Instance for every call. Custom portlets are
 * built by a caller-supplied factory delegate before they reach the provider. Feed-channel items
 * carry added, updated, deleted and read flags, which Update(FeedChannelModel) splits into
 * separate provider calls and which LoadByKey and Reload merge or compare with what the provider
 * has stored.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Templates;

namespace TelveTro.Common.Portlets.DataSource {
    [System.CLSCompliant(false)]
    public class DataSourceManager {
        /// <summary>
        /// Lets the caller decide which CustomPortletModel subtype Add and Update build from a
        /// description and public flag; it is invoked only while a provider is set.
        /// </summary>
        public delegate CustomPortletModel CreateCustomPorltet(string description, bool isPublic);

        /// <summary>
        /// Null until a caller assigns Provider; every method below checks it and falls back to
        /// doing nothing or to an empty, null or false result.
        /// </summary>
        private IDataSourceProvider _provider = null;

        /// <summary>
        /// Created by the static initializer and reachable only through Instance, since the
        /// constructor is private.
        /// </summary>
        private static DataSourceManager _instance = new DataSourceManager();

        private DataSourceManager() {
        }

        public static DataSourceManager Instance {
            get { return _instance; }
        }

        public IDataSourceProvider Provider {
            get { return _provider; }
            // Only stores the new value; switching providers does not copy or clear anything the
            // old one held.
            set {
                if (_provider != value) {
                    _provider = value;
                }
            }
        }

        public IDictionary<int, ICustomPortletTemplate> CustomPortletTemplates {
            get {
                // Without a provider a new empty dictionary is returned on each read, so anything
                // added to it is not kept.
                if (_provider == null) {
                    IDictionary<int, ICustomPortletTemplate> templates = new Dictionary<int, ICustomPortletTemplate>();

                    return templates;
                }
                return _provider.CustomPortletTemplates;
            }
        }

        public IEnumerable<CustomPortletModel> CustomPortlets {
            get {
                if (_provider != null) {
                    return _provider.CustomPortlets;
                }
                return new List<CustomPortletModel>();
            }
        }

        /// <summary>
        /// Short-circuits to false when no provider is set, so the provider is never dereferenced
        /// while null.
        /// </summary>
        public bool IsCustomPortletInternalDisplayName(string displayName) {
            return _provider != null && _provider.IsCustomPortletInternalDisplayName(displayName);
        }

        public void Add(CreateCustomPorltet createCustomPortlet, string description, bool isPublic) {
            // The factory runs only inside this check, so with no provider no model is built at
            // all.
            if (_provider != null) {
                _provider.Add(createCustomPortlet(description, isPublic));
            }
        }

        public void AddByUrl(FeedChannelModel feedChannel) {
            // A null channel is silently dropped rather than passed on.
            if (feedChannel != null && _provider != null) {
                _provider.AddByUrl(feedChannel);
            }
        }

        public void Update(string oldDescription, CreateCustomPorltet createCustomPortlet, string newDescription, 
            bool isPublic) {
            if (_provider != null) {
                CustomPortletModel customPortlet;
                customPortlet = createCustomPortlet(newDescription, isPublic);

                // The portlet record is first replaced under its old description; only then, for
                // an internal news feed whose model is a FeedPortletModel, are the channel's
                // pending item changes written through the overload below.
                _provider.Update(oldDescription, customPortlet);
                if (customPortlet.Template is InternalNewsFeedTemplate) {
                    FeedPortletModel feedPortlet = customPortlet as FeedPortletModel;
                    if (feedPortlet != null) {
                        Update(feedPortlet.FeedChannel);
                    }
                }
            }
        }

        public void Update(FeedChannelModel feedChannel) {
            if (_provider != null) {
                // The else-if chain puts each item in at most one list: an item flagged both added
                // and deleted goes only to addedItems, and an item with no flag set is not sent at
                // all.
                Collection<FeedChannelItemModel> addedItems = new Collection<FeedChannelItemModel>();
                Collection<FeedChannelItemModel> updatedItems = new Collection<FeedChannelItemModel>();
                Collection<FeedChannelItemModel> deletedItems = new Collection<FeedChannelItemModel>();

                foreach (FeedChannelItemModel feedChannelItem in feedChannel.FeedChannelItems) {
                    if (feedChannelItem.IsAdded) {
                        addedItems.Add(feedChannelItem);
                    }
                    else if (feedChannelItem.IsUpdated) {
                        updatedItems.Add(feedChannelItem);
                    }
                    else if (feedChannelItem.IsDeleted) {
                        deletedItems.Add(feedChannelItem);
                    }
                }

                // A channel without a URL writes its record and all three kinds of item change. A
                // channel with a URL writes its record, and only its added items, only when added
                // items exist; updated and deleted items are not sent in that case.
                if (string.IsNullOrEmpty(feedChannel.Url)) {
                    _provider.Update(feedChannel);

                    if (addedItems.Count > 0) {
                        _provider.Add(feedChannel.FeedChannelKey, addedItems);
                    }

                    if (updatedItems.Count > 0) {
                        _provider.Update(feedChannel.FeedChannelKey, updatedItems);
                    }

                    if (deletedItems.Count > 0) {
                        _provider.Remove(feedChannel.FeedChannelKey, deletedItems);
                    }
                }
                else if (addedItems.Count > 0) {
                    _provider.Update(feedChannel);

                    _provider.Add(feedChannel.FeedChannelKey, addedItems);
                }
            }
        }

       public void Remove(int feedChannelKey, Collection<FeedChannelItemModel> feedChannelItems) {
            if (_provider != null) {
                _provider.Remove(feedChannelKey, feedChannelItems);
            }
        }

        public void Remove(string description) {
            if (_provider != null) {
                _provider.Remove(description);
            }
        }

        public void RemoveOlderFeedChannelItems() {
            if (_provider != null) {
                _provider.RemoveOlderFeedChannelItems();
            }
        }

        public CustomPortletModel Load(string description) {
            if (_provider != null) {
                return _provider.Load(description);
            }

            return null;
        }

        public CustomPortletModel Load(int customPortletKey) {
            if (_provider != null) {
                return _provider.Load(customPortletKey);
            }

            return null;
        }

        public bool Find(string description) {
            if (_provider != null) {
                // The provider's Find returns a nullable value, and only whether it holds a value
                // decides the result.
                return _provider.Find(description).HasValue;
            }

            return false;
        }

        public void LoadByUrl(FeedChannelModel feedChannel) {
            // Items are cleared even when no provider is set, so the caller then ends up with an
            // empty list.
            feedChannel.FeedChannelItems.Clear();

            if (_provider != null) {
                _provider.LoadByUrl(feedChannel);
            }
        }

        public FeedChannelModel LoadByKey(FeedChannelModel feedChannel) {
            if (_provider != null) {
                // Rebuilds the channel from storage by key and overlays the caller's unsaved work.
                // A stored item whose key matches an old item flagged IsUpdated is replaced by
                // that old item, and old items flagged IsAdded or IsDeleted are appended after the
                // stored ones. Example: stored keys 1 and 2, with old key 2 updated plus one added
                // item, gives [1, old 2, added item]. An updated old item whose key is no longer
                // stored is dropped.
                List<FeedChannelItemModel> newFeedChannelItems = new List<FeedChannelItemModel>();
                FeedChannelModel newFeedChannel = new FeedChannelModel();
                newFeedChannel.FeedChannelKey = feedChannel.FeedChannelKey;
                _provider.LoadByKey(newFeedChannel);

                foreach (FeedChannelItemModel newFeedChannelItem in newFeedChannel.FeedChannelItems) {
                    bool hasUpdated = false;
                    foreach (FeedChannelItemModel oldFeedChannelItem in feedChannel.FeedChannelItems) {
                        if (oldFeedChannelItem.IsUpdated &&
                            newFeedChannelItem.FeedChannelItemKey == oldFeedChannelItem.FeedChannelItemKey) {
                            newFeedChannelItems.Add(oldFeedChannelItem);
                            hasUpdated = true;
                        }
                    }

                    if (!hasUpdated) {
                        newFeedChannelItems.Add(newFeedChannelItem);
                    }
                }

                foreach (FeedChannelItemModel oldFeedChannelItem in feedChannel.FeedChannelItems) {
                    if (oldFeedChannelItem.IsAdded || oldFeedChannelItem.IsDeleted) {
                        newFeedChannelItems.Add(oldFeedChannelItem);
                    }
                }

                newFeedChannel.FeedChannelItems.Clear();
                newFeedChannel.FeedChannelItems.AddRange(newFeedChannelItems);

                return newFeedChannel;
            }

            // Without a provider the caller's own channel object is returned unchanged.
            return feedChannel;
        }

        public int Reload(FeedChannelModel feedChannel) {
            // Counts stored items whose key is absent from the given channel, using a probe loaded
            // through LoadByKey that carries only the key. Example: stored keys 1, 2 and 3, with
            // the given channel holding 1 and 2, returns 1.
            FeedChannelModel currentFeedChannel = new FeedChannelModel();
            currentFeedChannel.FeedChannelKey = feedChannel.FeedChannelKey;
            currentFeedChannel = LoadByKey(currentFeedChannel);

            int result = 0;

            foreach (FeedChannelItemModel currentFeedChannelItem in currentFeedChannel.FeedChannelItems) {
                bool found = false;
                foreach (FeedChannelItemModel feedChannelItem in feedChannel.FeedChannelItems) {
                    if (feedChannelItem.FeedChannelItemKey == currentFeedChannelItem.FeedChannelItemKey) {
                        found = true;
                        break;
                    }
                }

                if (!found) {
                    result++;
                }
            }

            return result;
        }

        public void Read(FeedChannelItemModel feedChannelItem) {
            // Items with key 0 are not passed to the provider.
            if (_provider != null && feedChannelItem.FeedChannelItemKey != 0) {
                _provider.Read(feedChannelItem);
            }
        }

        public void ReadAll(FeedChannelModel feedChannel) {
            if (_provider != null) {
                // The provider is called only when at least one item is unread, so an empty or
                // fully read channel causes no call.
                bool update = false;
                foreach (FeedChannelItemModel feedChannelItem in feedChannel.FeedChannelItems) {
                    if (!feedChannelItem.IsRead) {
                        update = true;
                        break;
                    }
                }

                if (update) {
                    _provider.ReadAll(feedChannel);
                }
            }
        }
    }
}
