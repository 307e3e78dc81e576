/*
 * Declares the storage used for custom portlets and feed channels: templates keyed by integer
 * type, portlets addressed by description or key, and feed channels loaded or matched by URL or
 * key. Channel items are added, updated, removed or marked read per channel key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using JetBrains.Annotations;

using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Templates;

namespace TelveTro.Common.Portlets.DataSource
{
    [CLSCompliant(false)]
    public interface IDataSourceProvider
    {
        IDictionary<int, ICustomPortletTemplate> CustomPortletTemplates { get; }

        IEnumerable<CustomPortletModel> CustomPortlets { get; }

        bool IsCustomPortletInternalDisplayName(string displayName);

        void Add(CustomPortletModel customPortlet);

        void AddByUrl(FeedChannelModel feedChannel);

        void Add(Int32 feedChannelKey, Collection<FeedChannelItemModel> feedChannelItems);

        void Update(String oldDescription, CustomPortletModel customPortlet);

        void Update(FeedChannelModel feedChannel);

        void Update(Int32 feedChannelKey, Collection<FeedChannelItemModel> feedChannelItems);

        void Remove(String description);

        void RemoveOlderFeedChannelItems();

        void Remove(Int32 feedChannelKey, Collection<FeedChannelItemModel> feedChannelItems);

        CustomPortletModel Load(String description);

        CustomPortletModel Load(Int32 customPortletKey);

        /// <summary>
        /// A nullable result lets a missing description be told apart from any key value.
        /// </summary>
        Nullable<int> Find(string description);

        void LoadByUrl(FeedChannelModel feedChannel);

        void LoadByKey(FeedChannelModel feedChannel);

        bool FindByUrl(FeedChannelModel feedChannel);

        void Read(FeedChannelItemModel feedChannelItem);

        void ReadAll(FeedChannelModel feedChannel);
    }
}
