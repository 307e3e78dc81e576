/*
 * Reads and writes dashboard custom portlets of four kinds, keyed 1 web page, 2 external feed, 3
 * internal feed and 100 report-based, together with feed channels, their items, enclosures and
 * per-staff read marks. Every public operation clones the shared data service and builds a fresh
 * typed DataSet whose schema and relations come from one of three Create…DataSet helpers. It then
 * fills that DataSet through an adapter, edits or deletes rows in memory, and commits everything
 * with a single Update call at the end. Rows marked private are visible only to the staff member
 * in PrivateStaffKey, and each read, update and remove path checks that. DataService must be
 * assigned on the single ProviderInstance before any call, because every member clones it.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Templates;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace TelveTro.Practice.Infolets.ReportBased
{
  /// <summary>
  /// An implementation of IDataSourceProvider that queries a database
  /// through a common data service to load and save portlet configuration settings.
  /// </summary>
  public sealed class PortletDataSourceProvider : IDataSourceProvider
  {
    /// <summary>
    /// The constructor is private, so the static _instance field holds the only instance and all
    /// callers share its DataService and template dictionary.
    /// </summary>
    private PortletDataSourceProvider() { }

    /// <summary>
    /// Gets the provider instance.
    /// </summary>
    /// <value>The provider instance.</value>
    public static PortletDataSourceProvider ProviderInstance
    {
      // Returns the instance that the static initializer of _instance builds, so it is ready
      // before any member of the class runs.
      get { return _instance; }
    }

    /// <summary>
    /// Gets or sets the data service.
    /// </summary>
    /// <value>The data service.</value>
    public ICommonDataService DataService
    {
      // Setting this must happen before any other member is used, since each of them calls
      // _dataService.Clone() and a null value would throw NullReferenceException there.
      get { return _dataService; }
      // Replacing the service affects only calls made afterwards; calls already running keep
      // working on the clone they took.
      set { _dataService = value; }
    }

    /// <summary>
    /// An iterator: nothing is queried until enumeration starts, and each enumeration runs the
    /// query again, so the results reflect the database at that moment.
    /// </summary>
    IEnumerable<CustomPortletModel> IDataSourceProvider.CustomPortlets
    {
      get
      {
        // A fresh clone per enumeration keeps this query's state apart from other calls that share
        // _dataService.
        ICommonDataService dataService = _dataService.Clone();

        // A portlet row passes if any one of four conditions holds: its type is not 100, security
        // is off, the current staff member is in the AllReportWriters group, or its key belongs to
        // a report-based portlet whose report definition is linked to a security group that
        // includes the current staff member. For example, with security on, a type 100 portlet
        // whose report is tied to a group the caller belongs to passes through the last condition
        // even if the caller is not a report writer.
        Expression expression = Entities.CustomPortlet.Restrict(Fields.CustomPortletTypeKey != 100 | !dataService.Authorization.SecurityEnabled | Expression.Exists(
          Entities.StaffSecurityGroup.Restrict(
          Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey &
          Fields.SecurityGroupKey == SecurityGroup.AllReportWriters)) |
          Fields.CustomPortletKey.In(
              Entities.ReportBasedPortlet.Join(
                  Entities.ReportDefinition.DropAllBut(
                  Fields.ReportDefinitionKey,
				          Fields.ReportDefinitionGuid),
                  Fields.ReportDefinitionKey).Join(
                  Entities.ReportDefinitionSecurityGroup.DropAllBut(
                  Fields.ReportDefinitionGuid,
                  Fields.SecurityGroupKey),
                  Fields.ReportDefinitionGuid).Join(
                  Entities.StaffSecurityGroup.DropAllBut(Fields.SecurityGroupKey, Fields.StaffKey).Restrict(
                  Fields.StaffKey ==
                  ServiceManager.CurrentAuthorization.StaffKey),
                  Fields.SecurityGroupKey).DropAllBut(Fields.CustomPortletKey)));

        // Only the Custom_Portlet rows come back here; the full model of each one is built by a
        // separate LoadBase query in the loop.
        DataTable dataTable = dataService.QueryTable("Custom_Portlet", expression);

        // Each row costs one more database round trip, so the cost grows with the number of
        // visible portlets.
        foreach (DataRow dataRow in dataTable.Rows)
        {
          // if it's a private portlet, but not ours, don't add it
          if (dataRow[CustomPortletEntity.PrivateStaffKey] != DBNull.Value
            && (int)dataRow[CustomPortletEntity.PrivateStaffKey] != ServiceManager.CurrentAuthorization.StaffKey)
            continue;

          // LoadBase applies the privacy check again and also returns null when the subtype row is
          // missing or the fill raises SqlException, so those portlets are skipped rather than
          // ending the enumeration.
          CustomPortletModel customPortlet = ProviderInstance.LoadBase(Fields.CustomPortletKey == (int)dataRow[CustomPortletEntity.CustomPortletKey]);
          if (customPortlet == null)
            continue;

          yield return customPortlet;
        }
      }
    }

    /// <summary>
    /// Gets the custom portlet templates.
    /// Keys are custom portlet type keys known to the application, as contrasted with, e.g.
    /// the external news feed type which is defined to be just an RSS feed you can point at that
    /// has a template.
    /// </summary>
    /// <value>The custom portlet templates.</value>
    public IDictionary<int, ICustomPortletTemplate> CustomPortletTemplates
    {
      // Hands out the same dictionary object the loaders use, so any change a caller makes to it
      // changes which template LoadBase attaches, and a lookup for a key that is not present
      // throws KeyNotFoundException.
      get { return _customPortletTemplatesByTypeKey; }
    }

    /// <summary>
    /// Inserts the shared Custom_Portlet row plus the subtype rows for the model's type, all in one
    /// Update. The method writes the new key back into the caller's model, and it does the same for
    /// any feed channel, item and enclosure keys it allocates.
    /// </summary>
    void IDataSourceProvider.Add(CustomPortletModel customPortlet)
    {
      DataSet dataSet = CreateCustomPortletDataSet();

      ICommonDataService commonDataService = _dataService.Clone();

      ICommonDataAdapter commonDataAdapter = commonDataService.CreateDataAdapter(dataSet, "Custom_Portlet");
      // Fills by description first so an existing portlet with the same name can be detected
      // before anything is written. Descriptions act as unique names here because Update, Remove,
      // Find and Load(string) all look portlets up by them.
      commonDataAdapter.Fill(dataSet, new FieldReference(CustomPortletEntity.Description) == customPortlet.Description);

      // The check covers every portlet with that description, private ones of other staff
      // included, so two users cannot both own a portlet with the same name.
      if (dataSet.Tables["Custom_Portlet"].Rows.Count > 0)
        throw new InvalidOperationException("A portlet by this name already exists.");

      DataRow customPortletRow = dataSet.Tables["Custom_Portlet"].NewRow();
      // The key is allocated before the row is added so the subtype helpers can copy it into their
      // own rows from customPortlet.CustomPortletKey.
      customPortlet.CustomPortletKey = commonDataService.AllocateUniqueIdentifier(CustomPortletEntity.Instance);
      customPortletRow[CustomPortletEntity.CustomPortletKey] = customPortlet.CustomPortletKey;
      customPortletRow[CustomPortletEntity.CustomPortletTypeKey] = customPortlet.CustomPortletType;
      customPortletRow[CustomPortletEntity.Description] = customPortlet.Description;
      // A private portlet is owned by the caller; for a public one the column is not set on the
      // new row.
      if (customPortlet.IsPublic == false)
        customPortletRow[CustomPortletEntity.PrivateStaffKey] = ServiceManager.CurrentAuthorization.StaffKey;

      dataSet.Tables["Custom_Portlet"].Rows.Add(customPortletRow);

      // The stored type comes from the model, and the model is cast to the matching subclass. A
      // model whose runtime type differs from its CustomPortletType fails the casts for 1, 2 and 3
      // with InvalidCastException, while for 100 the `as` cast yields null.
      switch (customPortlet.CustomPortletType)
      {
        case 1:
          AddWebPagePortlet((WebPagePortletModel)customPortlet, dataSet);
          break;
        case 2:
          AddExternalFeedPortlet(commonDataService, (FeedPortletModel)customPortlet, dataSet);
          break;
        case 3:
          AddInternalFeedPortlet(commonDataService, (FeedPortletModel)customPortlet, dataSet);
          break;
        case 100:
          AddReportBasedPortlet(customPortlet as ReportBasedPortletModel, dataSet);
          break;
        default:
          // An unknown type throws before Update runs, so the Custom_Portlet row added above is
          // never saved.
          throw new NotImplementedException();
      }

      // One Update commits the portlet row, its subtype row and any new feed channel, items and
      // enclosures together.
      dataSet = commonDataService.Update(dataSet);
    }

    /// <summary>
    /// The report-based subtype row reuses the portlet's key as its own key and keeps a foreign key
    /// to the portlet. The model's CustomPortletKey must already be assigned, as Add does before
    /// calling this.
    /// </summary>
    private static void AddReportBasedPortlet(ReportBasedPortletModel model, DataSet dataSet)
    {
      var reportBasedPortletTable = dataSet.Tables["Report_Based_Portlet"];
      var reportBasedPortletRow = reportBasedPortletTable.NewRow();
      reportBasedPortletRow[ReportBasedPortletEntity.CustomPortletKey] = model.CustomPortletKey;
      // Using the same key for both columns keeps a one-to-one link, which lets Load find the
      // subtype row through the Custom_Portlet to Report_Based_Portlet relation.
      reportBasedPortletRow[ReportBasedPortletEntity.ReportBasedPortletKey] = model.CustomPortletKey;
      reportBasedPortletRow[ReportBasedPortletEntity.ReportDefinitionKey] = model.ReportDefinitionKey;
      reportBasedPortletRow[ReportBasedPortletEntity.FilterByDashboardContext] = model.FilterByDashboardContext;
      reportBasedPortletTable.Rows.Add(reportBasedPortletRow);
    }

    /// <summary>
    /// Creates a standalone feed channel, with all of its items and enclosures, for a URL that is
    /// not yet stored.
    /// </summary>
    void IDataSourceProvider.AddByUrl(FeedChannelModel feedChannel)
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      // The URL acts as the unique identity of a channel; AddExternalFeedPortlet and
      // UpdateExternalFeedPortlet rely on this when they look up an existing channel by URL.
      feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.Url) == feedChannel.Url);

      if (dataSet.Tables["Feed_Channel"].Rows.Count > 0)
        throw new InvalidOperationException("We've already added a feed channel with this url.");

      // The key has to be on the model before AddFeedChannelContainingKey, which copies
      // feedChannel.FeedChannelKey into the channel row and into every item.
      feedChannel.FeedChannelKey = dataService.AllocateUniqueIdentifier(FeedChannelEntity.Instance);

      AddFeedChannelContainingKey(dataService, feedChannel, dataSet);

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Appends new items to an existing channel. Each item is stamped with feedChannelKey and
    /// receives a freshly allocated item key, so passing in items that already exist creates
    /// duplicates with new keys.
    /// </summary>
    void IDataSourceProvider.Add(int feedChannelKey, Collection<FeedChannelItemModel> feedChannelItems)
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      // The fill loads the channel and whatever related rows the adapter brings in; no check
      // follows, so an unknown key still adds the items.
      feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.FeedChannelKey) == feedChannelKey);

      foreach (FeedChannelItemModel feedChannelItem in feedChannelItems)
      {
        // Overwrites the caller's item with the target channel's key before the row is built from
        // it.
        feedChannelItem.FeedChannelKey = feedChannelKey;
        AddFeedChannelItem(dataService, feedChannelItem, dataSet);
      }

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Finds the portlet by its old description, applies the new name, visibility and subtype
    /// fields, and saves. The subtype handler is chosen from the model's type, not from the type
    /// stored in the row.
    /// </summary>
    void IDataSourceProvider.Update(string oldDescription, CustomPortletModel customPortlet)
    {
      DataSet dataSet = CreateCustomPortletDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter commonDataAdapter = dataService.CreateDataAdapter(dataSet, "Custom_Portlet");
      // Lookup is by the old name because the model may already carry the new one.
      commonDataAdapter.Fill(dataSet, new FieldReference(CustomPortletEntity.Description) == oldDescription);

      if (dataSet.Tables["Custom_Portlet"].Rows.Count == 0)
        throw new InvalidOperationException("Custom portlet can not be found to update.");

      DataRow customPortletRow = dataSet.Tables["Custom_Portlet"].Rows[0];

      // A private portlet of another staff member produces the same message as a missing one, so
      // callers cannot tell the two cases apart.
      if (customPortletRow[CustomPortletEntity.PrivateStaffKey] != DBNull.Value && (int)customPortletRow[CustomPortletEntity.PrivateStaffKey] != ServiceManager.CurrentAuthorization.StaffKey)
        throw new InvalidOperationException("Custom portlet can not be found to update.");

      if (customPortletRow != null)
      {
        // A new description that another portlet already uses is refused, as in Add.
        if (customPortlet.Description != oldDescription && dataService.QueryTable("Custom_Portlet", Entities.CustomPortlet.Restrict(Fields.Description == customPortlet.Description & Fields.CustomPortletKey != (int)customPortletRow[CustomPortletEntity.CustomPortletKey])).Rows.Count > 0)
          throw new InvalidOperationException("A portlet by this name already exists.");

        // The rename is applied only after the uniqueness check above has passed.
        customPortletRow[CustomPortletEntity.Description] = customPortlet.Description;
        // Making a portlet private assigns it to the current caller; making it public clears the
        // owner, so any staff member can see it again.
        if (customPortlet.IsPublic)
          customPortletRow[CustomPortletEntity.PrivateStaffKey] = DBNull.Value;
        else
          customPortletRow[CustomPortletEntity.PrivateStaffKey] = ServiceManager.CurrentAuthorization.StaffKey;

        // Each case edits rows that the fill already loaded for this portlet; nothing here changes
        // the type key of the stored row.
        switch (customPortlet.CustomPortletType)
        {
          // An internal feed has no editable subtype fields here, so only the base row changes.
          case 3:  // CustomPortletType.InternalNewsFeed
            break;
          case 1:  // CustomPortletType.WebPage
            UpdateWebPagePortlet(customPortlet as WebPagePortletModel, dataSet);
            break;
          case 2:  // CustomPortletType.ExternalNewsFeed
            UpdateExternalFeedPortlet(dataService, (FeedPortletModel)customPortlet, dataSet);
            break;
          case 100:
            UpdateReportBasedPortlet(customPortlet as ReportBasedPortletModel, dataSet);
            break;
          default:
            throw new NotImplementedException();
        }
      }

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Takes the first Report_Based_Portlet row in the data set, which is the one linked to the
    /// filled portlet, and requires that the fill loaded one; otherwise Rows[0] throws
    /// IndexOutOfRangeException. It also requires a non-null model, since its properties are read
    /// directly.
    /// </summary>
    private static void UpdateReportBasedPortlet(ReportBasedPortletModel model, DataSet dataSet)
    {
      var dr = dataSet.Tables["Report_Based_Portlet"].Rows[0];
      dr[ReportBasedPortletEntity.ReportDefinitionKey] = model.ReportDefinitionKey;
      dr[ReportBasedPortletEntity.FilterByDashboardContext] = model.FilterByDashboardContext;
    }

    /// <summary>
    /// Rewrites the channel's title, publication date, time to live and item count. URL, link and
    /// items stay as stored.
    /// </summary>
    void IDataSourceProvider.Update(FeedChannelModel feedChannel)
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.FeedChannelKey) == feedChannel.FeedChannelKey);

      if (dataSet.Tables["Feed_Channel"].Rows.Count == 0)
        throw new InvalidOperationException("Feed channel can not be found to update.");

      DataRow feedChannelRow = dataSet.Tables["Feed_Channel"].Rows[0];
      // The title is cut to the column's Precision. For example, with a Precision of 50, a
      // 60-character title keeps its first 50 characters, and a 40-character title is stored
      // unchanged. A null title throws NullReferenceException at .Length.
      feedChannelRow[FeedChannelEntity.Title] = (feedChannel.Title.Length > FeedChannelEntity.Title.Precision) ? feedChannel.Title.Substring(0, FeedChannelEntity.Title.Precision) : feedChannel.Title;
      feedChannelRow[FeedChannelEntity.PublicationDate] = feedChannel.PublicationDate;
      feedChannelRow[FeedChannelEntity.MinutesToLive] = feedChannel.MinutesToLive;
      feedChannelRow[FeedChannelEntity.ItemsToKeep] = feedChannel.ItemsToKeep;

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Updates existing items of a channel in place; items whose keys are not in the loaded data
    /// set are skipped, and no new items are added.
    /// </summary>
    void IDataSourceProvider.Update(int feedChannelKey, Collection<FeedChannelItemModel> feedChannelItems)
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.FeedChannelKey) == feedChannelKey);

      if (dataSet.Tables["Feed_Channel"].Rows.Count == 0)
      {
        // if we can't find it in the database, just ignore it
        return;
      }

      // Each item is looked up by its primary key in the filled Feed_Channel_Item table, so only
      // rows the fill brought in can change.
      foreach (FeedChannelItemModel feedChannelItem in feedChannelItems)
      {
        UpdateFeedChannelItem(feedChannelItem, dataSet);
      }

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Deletes a portlet by description together with the subtype rows that belong to it; a missing
    /// portlet, or a private portlet of someone else, returns without an error.
    /// </summary>
    void IDataSourceProvider.Remove(string description)
    {
      DataSet dataSet = CreateCustomPortletDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter commonDataAdapter = dataService.CreateDataAdapter(dataSet, "Custom_Portlet");
      commonDataAdapter.Fill(dataSet, new FieldReference(CustomPortletEntity.Description) == description);

      if (dataSet.Tables["Custom_Portlet"].Rows.Count == 0)
        return;

      // Same ownership rule as Load and Update: only the owner may remove a private portlet.
      if (dataSet.Tables["Custom_Portlet"].Rows[0][CustomPortletEntity.PrivateStaffKey] != DBNull.Value
        && (int)dataSet.Tables["Custom_Portlet"].Rows[0][CustomPortletEntity.PrivateStaffKey] != ServiceManager.CurrentAuthorization.StaffKey)
        return;

      // The branch follows the type stored in the database, since the caller supplies only a name.
      int portletType = (int)dataSet.Tables["Custom_Portlet"].Rows[0][CustomPortletEntity.CustomPortletTypeKey];

      // The subtype rows are deleted before the Custom_Portlet row, and all of the deletes go to
      // the database in the same Update.
      switch (portletType)
      {
        case 1: // CustomPortletType.WebPage:
          if (dataSet.Tables["Web_Page_Portlet"].Rows.Count > 0)
            dataSet.Tables["Web_Page_Portlet"].Rows[0].Delete();
          break;
        // Only the Feed_Portlet link is deleted for an external feed; the channel stays, because
        // AddExternalFeedPortlet and UpdateExternalFeedPortlet reuse one channel for every portlet
        // pointing at the same URL.
        case 2: // CustomPortletType.ExternalNewsFeed:
          if (dataSet.Tables["Feed_Portlet"].Rows.Count > 0)
            dataSet.Tables["Feed_Portlet"].Rows[0].Delete();
          break;
        // An internal feed owns its channel, since AddInternalFeedPortlet always creates a new
        // one, so the channel, its items and their child rows are deleted along with the portlet.
        case 3: // CustomPortletType.InternalNewsFeed:
          if (dataSet.Tables["Feed_Channel"].Rows.Count > 0)
            dataSet.Tables["Feed_Channel"].Rows[0].Delete();
          foreach (DataRow feedItem in dataSet.Tables["Feed_Channel_Item"].Rows)
          {
            RemoveInternalFeedChannelItem(feedItem, dataSet);
          }
          if (dataSet.Tables["Feed_Portlet"].Rows.Count > 0)
            dataSet.Tables["Feed_Portlet"].Rows[0].Delete();
          break;
        case 100:
          if (dataSet.Tables["Report_Based_Portlet"].Rows.Count > 0)
            dataSet.Tables["Report_Based_Portlet"].Rows[0].Delete();
          break;
        default:
          throw new NotImplementedException();
      }

      // Deleting the parent last leaves the data set without a subtype row that still points at a
      // deleted portlet.
      dataSet.Tables["Custom_Portlet"].Rows[0].Delete();

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Deletes feed items whose original publication date is more than DaysUntilOld days in the
    /// past, together with their enclosure and staff-read rows, across the channels selected by a
    /// filter on Url.
    /// </summary>
    void IDataSourceProvider.RemoveOlderFeedChannelItems()
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.Url) != string.Empty);

      // Taking the time once makes every item be measured against the same moment.
      DateTime now = DateTime.Now;
      foreach (DataRow feedChannelItemRow in dataSet.Tables["Feed_Channel_Item"].Rows)
      {
        object originalPublicationDate = feedChannelItemRow[FeedChannelItemEntity.OriginalPublicationDate];
        if (originalPublicationDate == DBNull.Value)
          continue;

        // TimeSpan.Days counts whole days only. An item published 30 days and 23 hours ago gives
        // 30, which is not greater than 30, so it is kept; at 31 days it gives 31 and is removed.
        // Items with no date were skipped above and are never removed by age.
        if ((now - (DateTime)originalPublicationDate).Days > DaysUntilOld)
          RemoveFeedChannelItem(feedChannelItemRow, dataSet);
      }

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Deletes the rows of the given items from one channel; items whose keys are not in that
    /// channel are ignored, and a missing channel returns without saving.
    /// </summary>
    void IDataSourceProvider.Remove(int feedChannelKey, Collection<FeedChannelItemModel> feedChannelItems)
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.FeedChannelKey) == feedChannelKey);

      if (dataSet.Tables["Feed_Channel"].Rows.Count == 0)
      {
        return;
      }

      // The loop runs over rows as they were filled. Delete on a row loaded from the database only
      // marks it Deleted without taking it out of the collection, so this enumeration can
      // continue.
      foreach (DataRow feedChannelItemRow in dataSet.Tables["Feed_Channel_Item"].Rows)
      {
        foreach (FeedChannelItemModel feedChannelItem in feedChannelItems)
        {
          if ((int)feedChannelItemRow[FeedChannelItemEntity.FeedChannelItemKey] != feedChannelItem.FeedChannelItemKey)
            continue;

          // RemoveFeedChannelItem also deletes the item's enclosures and read marks, so the whole
          // item goes in the single Update below.
          RemoveFeedChannelItem(feedChannelItemRow, dataSet);
          // An item key appears once in the table, so the inner search stops at the first match.
          break;
        }
      }

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Lookup by name; LoadBase applies the same privacy and type rules as the key lookup.
    /// </summary>
    CustomPortletModel IDataSourceProvider.Load(string description)
    {
      return LoadBase(Fields.Description == description);
    }

    /// <summary>
    /// Lookup by key; the result is null when the portlet is missing, private to someone else or
    /// lacks its subtype rows.
    /// </summary>
    CustomPortletModel IDataSourceProvider.Load(int customPortletKey)
    {
      return LoadBase(Fields.CustomPortletKey == customPortletKey);
    }

    /// <summary>
    /// Fills the full custom-portlet data set for the expression and builds a model from the first
    /// matching row. It returns null for a SQL error, no match or a private portlet of another
    /// staff member, and the matching loader may also return null when the subtype rows are absent.
    /// </summary>
    private CustomPortletModel LoadBase(Expression expression)
    {
      DataSet dataSet = CreateCustomPortletDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter commonDataAdapter = dataService.CreateDataAdapter(dataSet, "Custom_Portlet");
      // A SqlException during the fill is swallowed and reported as null, so callers treat a
      // failed query the same as a missing portlet.
      try
      {
        commonDataAdapter.Fill(dataSet, expression);
      }
      catch (SqlException)
      {
        return null;
      }

      if (dataSet.Tables["Custom_Portlet"].Rows.Count == 0)
        return null;

      DataRow customPortletRow = dataSet.Tables["Custom_Portlet"].Rows[0];

      // A non-null owner that differs from the current staff member hides the portlet completely.
      if (customPortletRow[CustomPortletEntity.PrivateStaffKey] != DBNull.Value && (int)customPortletRow[CustomPortletEntity.PrivateStaffKey] != ServiceManager.CurrentAuthorization.StaffKey)
        return null;

      int customPortletType = (int)customPortletRow[CustomPortletEntity.CustomPortletTypeKey];
      // Public means having no owner; this mirrors how Add and Update set PrivateStaffKey.
      bool isPublic = customPortletRow[CustomPortletEntity.PrivateStaffKey] == DBNull.Value;
      int customPortletKey = (int)customPortletRow[CustomPortletEntity.CustomPortletKey];
      string description = customPortletRow.Field<string>(CustomPortletEntity.Description);

      // Types 2 and 3 share one loader, which is told the actual type so the right template key is
      // used.
      switch (customPortletType)
      {
        case 1: // CustomPortletType.WebPage:
          return LoadWebPagePortlet(dataSet, customPortletKey, description, isPublic);
        case 2: // CustomPortletType.ExternalNewsFeed:
        case 3: // CustomPortletType.InternalNewsFeed:
          return LoadFeedPortlet(dataSet, customPortletKey, description, customPortletType, isPublic);
        case 100: // portlet that runs a report
          return LoadReportBasedPortlet(dataSet, customPortletKey, description, isPublic);
      }

      // A stored type key with no loader throws rather than returning an incomplete model.
      throw new NotImplementedException();
    }

    /// <summary>
    /// Builds a report-based model from the first Report_Based_Portlet row. It requires that row to
    /// exist and its FilterByDashboardContext value to be non-null, since Rows[0] and the bool cast
    /// throw otherwise. Unlike the web page and feed loaders it has no null return path.
    /// </summary>
    private static CustomPortletModel LoadReportBasedPortlet(DataSet dataSet, int customPortletKey, string description, bool isPublic)
    {
      // Template 100 comes from the provider's dictionary, so it is the same template object
      // shared by every report-based model.
      var portlet = new ReportBasedPortletModel
      {
        CustomPortletKey = customPortletKey,
        Description = description,
        CustomPortletType = 100,
        IsPublic = isPublic,
        Template = ProviderInstance.CustomPortletTemplates[100],

        ReportDefinitionKey = (int)dataSet.Tables["Report_Based_Portlet"].Rows[0][ReportBasedPortletEntity.ReportDefinitionKey],
        FilterByDashboardContext = (bool)dataSet.Tables["Report_Based_Portlet"].Rows[0][ReportBasedPortletEntity.FilterByDashboardContext]
      };

      return portlet;
    }

    /// <summary>
    /// Determine if the custom portlet type is an internal one. Pointed at one of the provider's
    /// ICustomPortletTemplate's PortletInternalDisplayName
    /// </summary>
    bool IDataSourceProvider.IsCustomPortletInternalDisplayName(string displayName)
    {
      // Compares against each of the four registered templates with an ordinal, case-insensitive
      // test, so a display name that differs only in letter case still counts as internal.
      foreach (var t in ProviderInstance.CustomPortletTemplates.Values)
      {
        if (string.Equals(displayName, t.PortletInternalDisplayName,
                          StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the key of the portlet with this description if the caller may see it, and null when
    /// it is not found, private to someone else or the fill raises SqlException.
    /// </summary>
    int? IDataSourceProvider.Find(string description)
    {
      DataSet dataSet = CreateCustomPortletDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter commonDataAdapter = dataService.CreateDataAdapter(dataSet, "Custom_Portlet");
      try
      {
        commonDataAdapter.Fill(dataSet, new FieldReference(CustomPortletEntity.Description) == description);
      }
      catch (SqlException)
      {
        return null;
      }
      // Only the first filled row is examined, which relies on descriptions being unique as Add
      // and Update enforce.
      if (dataSet.Tables["Custom_Portlet"].Rows.Count > 0)
      {
        DataRow customPortletRow = dataSet.Tables["Custom_Portlet"].Rows[0];
        // Visible means public (no owner) or owned by the current staff member.
        if (customPortletRow[CustomPortletEntity.PrivateStaffKey] == DBNull.Value ||
            (int) customPortletRow[CustomPortletEntity.PrivateStaffKey] == ServiceManager.CurrentAuthorization.StaffKey)
        {
          return (int) customPortletRow[CustomPortletEntity.CustomPortletKey];
        }
      }
      return null;
    }

    /// <summary>
    /// Fills the caller's model in place from the channel with the same URL; if the fill fails or
    /// no channel matches, the model is left unchanged and the caller gets no signal.
    /// </summary>
    void IDataSourceProvider.LoadByUrl(FeedChannelModel feedChannel)
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      try
      {
        // SqlException is swallowed here as in LoadBase.
        feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.Url) == feedChannel.Url);
      }
      catch (SqlException)
      {
        return;
      }

      if (dataSet.Tables["Feed_Channel"].Rows.Count == 0)
        return;

      // LoadFeedChannel appends items to the model's FeedChannelItems, so items already on the
      // model stay and new ones are added after them.
      LoadFeedChannel(feedChannel, dataSet.Tables["Feed_Channel"].Rows[0], dataSet);
    }

    /// <summary>
    /// Same as LoadByUrl, but it looks the channel up by the key already on the model.
    /// </summary>
    void IDataSourceProvider.LoadByKey(FeedChannelModel feedChannel)
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      try
      {
        feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.FeedChannelKey) == feedChannel.FeedChannelKey);
      }
      catch (SqlException)
      {
        return;
      }

      if (dataSet.Tables["Feed_Channel"].Rows.Count == 0)
        return;

      LoadFeedChannel(feedChannel, dataSet.Tables["Feed_Channel"].Rows[0], dataSet);
    }

    /// <summary>
    /// Tests whether a channel with this URL exists. It uses a plain table query with no DataSet
    /// and no privacy check, because channels have no owner.
    /// </summary>
    bool IDataSourceProvider.FindByUrl(FeedChannelModel feedChannel)
    {
      ICommonDataService dataService = _dataService.Clone();

      // No SqlException handling here, so database errors reach the caller, unlike LoadByUrl.
      DataTable dataTable = dataService.QueryTable(new TableReference("Feed_Channel").Restrict(new FieldReference(FeedChannelEntity.Url) == feedChannel.Url));

      return dataTable.Rows.Count > 0;
    }

    /// <summary>
    /// Marks one item as read for the current staff member, adding a staff-read row only when none
    /// exists yet.
    /// </summary>
    void IDataSourceProvider.Read(FeedChannelItemModel feedChannelItem)
    {
      // Only the two tables this operation touches are needed, so no relations are defined on this
      // data set.
      DataSet dataSet = CreateStaffReadDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter dataAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel_Item");
      dataAdapter.Fill(dataSet, new FieldReference(FeedChannelItemEntity.FeedChannelItemKey) == feedChannelItem.FeedChannelItemKey);
      // Existing read marks are filled so ReadFeedChannelItem can see whether the caller already
      // has one and avoid adding a second.
      dataAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel_Item_Staff_Read");
      dataAdapter.Fill(dataSet, new FieldReference(FeedChannelItemStaffReadEntity.FeedChannelItemKey) == feedChannelItem.FeedChannelItemKey);

      // An item key with no row returns before ReadFeedChannelItem, so the model's IsRead is not
      // set in that case.
      if (dataSet.Tables["Feed_Channel_Item"].Rows.Count == 0)
        return;

      ReadFeedChannelItem(dataService, feedChannelItem, dataSet);

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Marks every item on the model as read for the current staff member within the one channel,
    /// adding rows only where none exist.
    /// </summary>
    void IDataSourceProvider.ReadAll(FeedChannelModel feedChannel)
    {
      DataSet dataSet = CreateFeedChannelDataSet();

      ICommonDataService dataService = _dataService.Clone();

      ICommonDataAdapter feedChannelAdapter = dataService.CreateDataAdapter(dataSet, "Feed_Channel");
      feedChannelAdapter.Fill(dataSet, new FieldReference(FeedChannelEntity.FeedChannelKey) == feedChannel.FeedChannelKey);

      if (dataSet.Tables["Feed_Channel"].Rows.Count == 0)
        return;

      // The loop follows the model's item list, not the filled rows, so the model's item keys must
      // match items stored in the database.
      foreach (FeedChannelItemModel feedChannelItem in feedChannel.FeedChannelItems)
      {
        ReadFeedChannelItem(dataService, feedChannelItem, dataSet);
      }

      dataSet = dataService.Update(dataSet);
    }

    /// <summary>
    /// Builds the data set used by every portlet operation: the schemas for the portlet, subtype,
    /// channel, item, enclosure and read tables, plus relations from Custom_Portlet down to its
    /// children, so a single fill can carry a portlet and all its dependent rows.
    /// </summary>
    private static DataSet CreateCustomPortletDataSet()
    {
      // InvariantCulture makes the data set's culture-dependent comparisons and sorting the same
      // whatever the current thread's culture.
      DataSet dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

      CustomPortletEntity.Instance.FillSchema(dataSet);
      CustomPortletTypeEntity.Instance.FillSchema(dataSet);
      WebPagePortletEntity.Instance.FillSchema(dataSet);
      ReportBasedPortletEntity.Instance.FillSchema(dataSet);
      FeedPortletEntity.Instance.FillSchema(dataSet);
      FeedChannelEntity.Instance.FillSchema(dataSet);
      FeedChannelItemEntity.Instance.FillSchema(dataSet);
      FeedChannelItemEnclosureEntity.Instance.FillSchema(dataSet);
      FeedChannelItemStaffReadEntity.Instance.FillSchema(dataSet);
      ReportBasedPortletEntity.Instance.FillSchema(dataSet);

      // Each AddRelation links a parent table's key column to the child's foreign key, from
      // portlet type down through portlets, subtypes, channels and items to enclosures and read
      // marks.
      DataSetTools.AddRelation(
        dataSet,
        "Custom_Portlet",
        CustomPortletEntity.CustomPortletTypeKey,
        "Custom_Portlet_Type",
        CustomPortletTypeEntity.CustomPortletTypeKey);

      DataSetTools.AddRelation(
        dataSet,
        "Custom_Portlet",
        CustomPortletEntity.CustomPortletKey,
        "Web_Page_Portlet",
        WebPagePortletEntity.CustomPortletKey);

      DataSetTools.AddRelation(
        dataSet,
        "Custom_Portlet",
        CustomPortletEntity.CustomPortletKey,
        "Feed_Portlet",
        FeedPortletEntity.CustomPortletKey);

      DataSetTools.AddRelation(
        dataSet,
        "Feed_Portlet",
        FeedPortletEntity.FeedChannelKey,
        "Feed_Channel",
        FeedChannelEntity.FeedChannelKey);

      DataSetTools.AddRelation(
        dataSet,
        "Feed_Channel",
        FeedChannelEntity.FeedChannelKey,
        "Feed_Channel_Item",
        FeedChannelItemEntity.FeedChannelKey);

      DataSetTools.AddRelation(
        dataSet,
        "Feed_Channel_Item",
        FeedChannelItemEntity.FeedChannelItemKey,
        "Feed_Channel_Item_Enclosure",
        FeedChannelItemEnclosureEntity.FeedChannelItemKey);

      DataSetTools.AddRelation(
        dataSet,
        "Feed_Channel_Item",
        FeedChannelItemEntity.FeedChannelItemKey,
        "Feed_Channel_Item_Staff_Read",
        FeedChannelItemStaffReadEntity.FeedChannelItemKey);
      DataSetTools.AddRelation(
        dataSet,
        "Custom_Portlet",
        CustomPortletEntity.CustomPortletKey,
        "Report_Based_Portlet",
        ReportBasedPortletEntity.CustomPortletKey);
      return dataSet;
    }

    /// <summary>
    /// Instance method because the relation helper needs a clone of the data service, unlike the
    /// two static builders.
    /// </summary>
    private DataSet CreateFeedChannelDataSet()
    {
      DataSet dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

      FeedChannelEntity.Instance.FillSchema(dataSet);
      FeedChannelItemEntity.Instance.FillSchema(dataSet);
      FeedChannelItemEnclosureEntity.Instance.FillSchema(dataSet);
      FeedChannelItemStaffReadEntity.Instance.FillSchema(dataSet);

      // EntityTools gets its own clone, separate from the one the caller uses for filling and
      // updating.
      EntityTools.AddRelations(_dataService.Clone(), dataSet);

      return dataSet;
    }

    /// <summary>
    /// Holds only items and read marks, which is all that Read needs.
    /// </summary>
    private static DataSet CreateStaffReadDataSet()
    {
      DataSet dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

      FeedChannelItemEntity.Instance.FillSchema(dataSet);
      FeedChannelItemStaffReadEntity.Instance.FillSchema(dataSet);

      return dataSet;
    }

    /// <summary>
    /// Adds the web page subtype row, reusing the portlet key for its own key as the report-based
    /// row does. A null model throws ArgumentNullException before any row is created.
    /// </summary>
    private static void AddWebPagePortlet([NotNull] WebPagePortletModel webPagePortlet, DataSet dataSet)
    {
      if (webPagePortlet == null)
        throw new ArgumentNullException("webPagePortlet");

      DataRow webPagePortletRow = dataSet.Tables["Web_Page_Portlet"].NewRow();
      webPagePortletRow[WebPagePortletEntity.WebPagePortletKey] = webPagePortlet.CustomPortletKey;
      webPagePortletRow[WebPagePortletEntity.CustomPortletKey] = webPagePortlet.CustomPortletKey;
      webPagePortletRow[WebPagePortletEntity.Url] = webPagePortlet.Url;

      dataSet.Tables["Web_Page_Portlet"].Rows.Add(webPagePortletRow);
    }

    /// <summary>
    /// Links a new external-feed portlet to a channel with the model's URL. The existing channel is
    /// reused if one is stored, otherwise a new channel with all its items is created in the same
    /// data set.
    /// </summary>
    private static void AddExternalFeedPortlet(ICommonDataService dataService, [NotNull] FeedPortletModel feedPortlet, DataSet dataSet)
    {
      if (feedPortlet == null)
        throw new ArgumentNullException("feedPortlet");

      DataRow feedPortletRow = dataSet.Tables["Feed_Portlet"].NewRow();
      feedPortletRow[FeedPortletEntity.FeedPortletKey] = feedPortlet.CustomPortletKey;
      feedPortletRow[FeedPortletEntity.CustomPortletKey] = feedPortlet.CustomPortletKey;

      // The lookup runs against the database, not the data set, so it finds only channels that are
      // already committed.
      DataRow feedChannelRow = dataService.QueryRow(new TableReference("Feed_Channel").Restrict(new FieldReference(FeedChannelEntity.Url) == feedPortlet.FeedChannel.Url));
      // When reusing, the model's FeedChannel keeps whatever key it had; only the portlet row
      // receives the stored channel key.
      if (feedChannelRow != null)
      {
        feedPortletRow[FeedPortletEntity.FeedChannelKey] = feedChannelRow[FeedChannelEntity.FeedChannelKey];

        dataSet.Tables["Feed_Portlet"].Rows.Add(feedPortletRow);
      }
      else
      {
        // A new channel key is written back to the model so AddFeedChannelContainingKey and the
        // portlet row below both use it.
        feedPortlet.FeedChannel.FeedChannelKey = dataService.AllocateUniqueIdentifier(FeedChannelEntity.Instance);

        AddFeedChannelContainingKey(dataService, feedPortlet.FeedChannel, dataSet);

        feedPortletRow[FeedPortletEntity.FeedChannelKey] = feedPortlet.FeedChannel.FeedChannelKey;

        dataSet.Tables["Feed_Portlet"].Rows.Add(feedPortletRow);
      }
    }

    /// <summary>
    /// An internal feed always gets a new channel of its own, even if another channel has the same
    /// URL. Remove relies on this when it deletes the channel together with the portlet.
    /// </summary>
    private static void AddInternalFeedPortlet(ICommonDataService dataService, [NotNull] FeedPortletModel feedPortlet, DataSet dataSet)
    {
      if (feedPortlet == null)
        throw new ArgumentNullException("feedPortlet");

      DataRow feedPortletRow = dataSet.Tables["Feed_Portlet"].NewRow();
      feedPortletRow[FeedPortletEntity.FeedPortletKey] = feedPortlet.CustomPortletKey;
      feedPortletRow[FeedPortletEntity.CustomPortletKey] = feedPortlet.CustomPortletKey;

      // The key goes to the model first because AddFeedChannelContainingKey reads it from
      // feedPortlet.FeedChannel.
      feedPortlet.FeedChannel.FeedChannelKey = dataService.AllocateUniqueIdentifier(FeedChannelEntity.Instance);
      feedPortletRow[FeedPortletEntity.FeedChannelKey] = feedPortlet.FeedChannel.FeedChannelKey;

      AddFeedChannelContainingKey(dataService, feedPortlet.FeedChannel, dataSet);

      dataSet.Tables["Feed_Portlet"].Rows.Add(feedPortletRow);
    }

    /// <summary>
    /// Adds a channel row that uses the key already set on the model, then adds every item on the
    /// model under that key. The channel's Title must not be null, since its Length is read.
    /// </summary>
    private static void AddFeedChannelContainingKey(ICommonDataService dataService, FeedChannelModel feedChannel, DataSet dataSet)
    {
      DataRow feedChannelRow = dataSet.Tables["Feed_Channel"].NewRow();
      feedChannelRow[FeedChannelEntity.FeedChannelKey] = feedChannel.FeedChannelKey;
      // Title is cut to the column's Precision, the same truncation Update(FeedChannelModel)
      // applies.
      feedChannelRow[FeedChannelEntity.Title] = (feedChannel.Title.Length > FeedChannelEntity.Title.Precision) ? feedChannel.Title.Substring(0, FeedChannelEntity.Title.Precision) : feedChannel.Title;
      feedChannelRow[FeedChannelEntity.Url] = feedChannel.Url;
      // A DataRow will not take a plain null, so a missing link is stored as DBNull.
      feedChannelRow[FeedChannelEntity.Link] = (object)feedChannel.Link ?? DBNull.Value;
      feedChannelRow[FeedChannelEntity.PublicationDate] = feedChannel.PublicationDate;
      feedChannelRow[FeedChannelEntity.MinutesToLive] = feedChannel.MinutesToLive;
      feedChannelRow[FeedChannelEntity.ItemsToKeep] = feedChannel.ItemsToKeep;
      dataSet.Tables["Feed_Channel"].Rows.Add(feedChannelRow);

      // Each item is stamped with the channel key before its row is built, overwriting any key it
      // carried.
      foreach (FeedChannelItemModel feedChannelItem in feedChannel.FeedChannelItems)
      {
        feedChannelItem.FeedChannelKey = feedChannel.FeedChannelKey;
        AddFeedChannelItem(dataService, feedChannelItem, dataSet);
      }
    }

    /// <summary>
    /// Adds one item row with a freshly allocated key and the item's enclosures. Both keys are
    /// written back to the models so callers can refer to what was saved.
    /// </summary>
    private static void AddFeedChannelItem(ICommonDataService dataService, FeedChannelItemModel feedChannelItem, DataSet dataSet)
    {
      DataRow feedChannelItemRow = dataSet.Tables["Feed_Channel_Item"].NewRow();
      // The key is allocated per item, so a channel with n items and e enclosures costs n + e
      // allocations beyond the channel's own.
      feedChannelItem.FeedChannelItemKey = dataService.AllocateUniqueIdentifier(FeedChannelItemEntity.Instance);
      feedChannelItemRow[FeedChannelItemEntity.FeedChannelItemKey] = feedChannelItem.FeedChannelItemKey;
      feedChannelItemRow[FeedChannelItemEntity.FeedChannelKey] = feedChannelItem.FeedChannelKey;
      feedChannelItemRow[FeedChannelItemEntity.FeedChannelItemGuid] = feedChannelItem.Guid;
      feedChannelItemRow[FeedChannelItemEntity.Title] = (feedChannelItem.Title.Length > FeedChannelItemEntity.Title.Precision) ? feedChannelItem.Title.Substring(0, FeedChannelItemEntity.Title.Precision) : feedChannelItem.Title;
      feedChannelItemRow[FeedChannelItemEntity.Url] = feedChannelItem.Url;
      feedChannelItemRow[FeedChannelItemEntity.Content] = feedChannelItem.Content;
      // A null date leaves the column unset on the new row; RemoveOlderFeedChannelItems never
      // removes such items by age.
      if (feedChannelItem.OriginalPublicationDate != null)
        feedChannelItemRow[FeedChannelItemEntity.OriginalPublicationDate] = feedChannelItem.OriginalPublicationDate.Value;
      dataSet.Tables["Feed_Channel_Item"].Rows.Add(feedChannelItemRow);

      // Enclosures are stamped with the new item key before being added, so their foreign key
      // matches the row just inserted.
      foreach (FeedChannelItemEnclosureModel enclosure in feedChannelItem.Enclosures)
      {
        enclosure.FeedChannelItemKey = feedChannelItem.FeedChannelItemKey;
        AddFeedChannelItemEnclosure(dataService, enclosure, dataSet);
      }
    }

    /// <summary>
    /// Adds one enclosure row with its own allocated key. Type is written as given, and
    /// LoadFeedChannelItem later parses the stored value back by name with Enum.Parse.
    /// </summary>
    private static void AddFeedChannelItemEnclosure(ICommonDataService dataService, FeedChannelItemEnclosureModel enclosure, DataSet dataSet)
    {
      DataRow enclosureRow = dataSet.Tables["Feed_Channel_Item_Enclosure"].NewRow();
      // The allocated key is stored on the model too, so a later UpdateFeedChannelItemEnclosure
      // can find the row by it.
      enclosure.FeedChannelItemEnclosureKey = dataService.AllocateUniqueIdentifier(FeedChannelItemEnclosureEntity.Instance);
      enclosureRow[FeedChannelItemEnclosureEntity.FeedChannelItemEnclosureKey] = enclosure.FeedChannelItemEnclosureKey;
      enclosureRow[FeedChannelItemEnclosureEntity.FeedChannelItemKey] = enclosure.FeedChannelItemKey;
      enclosureRow[FeedChannelItemEnclosureEntity.Title] = enclosure.Title;
      enclosureRow[FeedChannelItemEnclosureEntity.Url] = enclosure.Url;
      enclosureRow[FeedChannelItemEnclosureEntity.Type] = enclosure.Type;
      dataSet.Tables["Feed_Channel_Item_Enclosure"].Rows.Add(enclosureRow);
    }

    /// <summary>
    /// Changes only the URL of the filled web page row; a null model or a missing row throws.
    /// </summary>
    private static void UpdateWebPagePortlet(WebPagePortletModel webPagePortlet, DataSet dataSet)
    {
      if (webPagePortlet == null)
        throw new ArgumentNullException("webPagePortlet");

      // An absent subtype row is reported as an error, where LoadWebPagePortlet returns null
      // instead.
      if (dataSet.Tables["Web_Page_Portlet"].Rows.Count == 0)
        throw new InvalidOperationException("Web page portlet does not exist to update.");

      DataRow webPagePortletRow = dataSet.Tables["Web_Page_Portlet"].Rows[0];
      webPagePortletRow[WebPagePortletEntity.Url] = webPagePortlet.Url;
    }

    /// <summary>
    /// Repoints an external-feed portlet at the channel for the model's URL. It reuses a stored
    /// channel or creates a new one with its items, the same way AddExternalFeedPortlet does.
    /// </summary>
    private static void UpdateExternalFeedPortlet(ICommonDataService dataService, [NotNull] FeedPortletModel feedPortlet, DataSet dataSet)
    {
      if (feedPortlet == null)
        throw new ArgumentNullException("feedPortlet");

      if (dataSet.Tables["Feed_Portlet"].Rows.Count == 0)
        throw new InvalidOperationException("Feed portlet does not exist to update.");

      DataRow feedPortletRow = dataSet.Tables["Feed_Portlet"].Rows[0];

      // The previously linked channel is neither changed nor deleted, since other portlets may
      // share it.
      DataRow feedChannelRow = dataService.QueryRow(new TableReference("Feed_Channel").Restrict(new FieldReference(FeedChannelEntity.Url) == feedPortlet.FeedChannel.Url));
      if (feedChannelRow != null)
      {
        feedPortletRow[FeedPortletEntity.FeedChannelKey] = feedChannelRow[FeedChannelEntity.FeedChannelKey];
      }
      else
      {
        // The new key goes to the model before the channel is added, because
        // AddFeedChannelContainingKey reads it from there.
        feedPortlet.FeedChannel.FeedChannelKey = dataService.AllocateUniqueIdentifier(FeedChannelEntity.Instance);

        AddFeedChannelContainingKey(dataService, feedPortlet.FeedChannel, dataSet);

        feedPortletRow[FeedPortletEntity.FeedChannelKey] = feedPortlet.FeedChannel.FeedChannelKey;
      }
    }

    /// <summary>
    /// Updates one item's title, URL, content, date and enclosures. The key, channel and Guid stay
    /// unchanged, and an item not found in the data set is skipped.
    /// </summary>
    private static void UpdateFeedChannelItem(FeedChannelItemModel feedChannelItem, DataSet dataSet)
    {
      // Rows.Find searches the table's primary key and returns null when no row has that key
      // value.
      DataRow feedChannelItemRow = dataSet.Tables["Feed_Channel_Item"].Rows.Find(feedChannelItem.FeedChannelItemKey);
      if (feedChannelItemRow == null)
        return;
      feedChannelItemRow[FeedChannelItemEntity.Title] = (feedChannelItem.Title.Length > FeedChannelItemEntity.Title.Precision) ? feedChannelItem.Title.Substring(0, FeedChannelItemEntity.Title.Precision) : feedChannelItem.Title;
      feedChannelItemRow[FeedChannelItemEntity.Url] = feedChannelItem.Url;
      feedChannelItemRow[FeedChannelItemEntity.Content] = feedChannelItem.Content;
      if (feedChannelItem.OriginalPublicationDate != null)
        feedChannelItemRow[FeedChannelItemEntity.OriginalPublicationDate] = feedChannelItem.OriginalPublicationDate.Value;

      // Only enclosures already loaded are updated; enclosures on the model that were never saved
      // are not added.
      foreach (FeedChannelItemEnclosureModel enclosure in feedChannelItem.Enclosures)
      {
        UpdateFeedChannelItemEnclosure(enclosure, dataSet);
      }
    }

    /// <summary>
    /// Updates an enclosure found by primary key; one that is not in the data set is skipped.
    /// </summary>
    private static void UpdateFeedChannelItemEnclosure(FeedChannelItemEnclosureModel enclosure, DataSet dataSet)
    {
      DataRow enclosureRow = dataSet.Tables["Feed_Channel_Item_Enclosure"].Rows.Find(enclosure.FeedChannelItemEnclosureKey);
      if (enclosureRow == null)
        return;

      enclosureRow[FeedChannelItemEnclosureEntity.Title] = enclosure.Title;
      enclosureRow[FeedChannelItemEnclosureEntity.Url] = enclosure.Url;
      enclosureRow[FeedChannelItemEnclosureEntity.Type] = enclosure.Type;
    }

    /// <summary>
    /// Used for internal feeds, whose whole channel is being removed. It deletes every enclosure
    /// and read-mark row in the data set, then the item row, without matching by item key.
    /// </summary>
    private static void RemoveInternalFeedChannelItem(DataRow feedChannelItemRow, DataSet dataSet)
    {
      foreach (DataRow enclosureRow in dataSet.Tables["Feed_Channel_Item_Enclosure"].Rows)
      {
        enclosureRow.Delete();
      }

      foreach (DataRow staffReadRow in dataSet.Tables["Feed_Channel_Item_Staff_Read"].Rows)
      {
        staffReadRow.Delete();
      }

      feedChannelItemRow.Delete();
    }

    /// <summary>
    /// Deletes one item with the enclosure and read rows whose item key matches it, leaving the
    /// rows of other items in the data set alone.
    /// </summary>
    private static void RemoveFeedChannelItem(DataRow feedChannelItemRow, DataSet dataSet)
    {
      foreach (DataRow enclosureRow in dataSet.Tables["Feed_Channel_Item_Enclosure"].Rows)
      {
        // Rows already deleted for an earlier item are skipped, because reading a field of a
        // Deleted row throws DeletedRowInaccessibleException.
        if (enclosureRow.RowState == DataRowState.Deleted)
          continue;

        if (feedChannelItemRow[FeedChannelItemEntity.FeedChannelItemKey].Equals(enclosureRow[FeedChannelItemEnclosureEntity.FeedChannelItemKey]))
          enclosureRow.Delete();
      }

      foreach (DataRow staffReadRow in dataSet.Tables["Feed_Channel_Item_Staff_Read"].Rows)
      {
        if (staffReadRow.RowState == DataRowState.Deleted)
          continue;

        if (feedChannelItemRow[FeedChannelItemEntity.FeedChannelItemKey].Equals(staffReadRow[FeedChannelItemStaffReadEntity.FeedChannelItemKey]))
          staffReadRow.Delete();
      }

      // The item is deleted after its children, so none of them refers to a deleted parent when
      // they are matched.
      feedChannelItemRow.Delete();
    }

    /// <summary>
    /// Builds a web page model from the first Web_Page_Portlet row, or returns null when the fill
    /// found none.
    /// </summary>
    private static CustomPortletModel LoadWebPagePortlet(DataSet dataSet, int customPortletKey, string description, bool isPublic)
    {
      if (dataSet.Tables["Web_Page_Portlet"].Rows.Count == 0)
        return null;

      // Template 1 is looked up in the shared dictionary; removing that key from it would make
      // this throw KeyNotFoundException.
      var portlet =
        new WebPagePortletModel
        {
          CustomPortletKey = customPortletKey,
          Description = description,
          IsPublic = isPublic,
          CustomPortletType = 1,
          Url = dataSet.Tables["Web_Page_Portlet"].Rows[0].Field<string>(WebPagePortletEntity.Url),
          Template = ProviderInstance.CustomPortletTemplates[1]
        };
      return portlet;
    }

    /// <summary>
    /// Builds a feed model of type 2 or 3, and returns null when either the Feed_Portlet or the
    /// Feed_Channel row is missing.
    /// </summary>
    private static CustomPortletModel LoadFeedPortlet(DataSet dataSet, int customPortletKey, string description, int customPortletType, bool isPublic)
    {
      if (dataSet.Tables["Feed_Portlet"].Rows.Count == 0 || dataSet.Tables["Feed_Channel"].Rows.Count == 0)
        return null;

      // The channel model is filled from the first Feed_Channel row together with every item in
      // the data set, and the template is chosen by the actual type key.
      FeedPortletModel feedPortlet =
        new FeedPortletModel
        {
          CustomPortletKey = customPortletKey,
          Description = description,
          CustomPortletType = customPortletType,
          IsPublic = isPublic,
          FeedChannel = LoadFeedChannel(new FeedChannelModel(), dataSet.Tables["Feed_Channel"].Rows[0], dataSet),
          Template = ProviderInstance.CustomPortletTemplates[customPortletType]
        };
      return feedPortlet;
    }

    /// <summary>
    /// Copies the channel row onto the given model and appends a model for every Feed_Channel_Item
    /// row in the data set. Callers fill for a single channel, so those rows are taken to belong to
    /// it.
    /// </summary>
    private static FeedChannelModel LoadFeedChannel(FeedChannelModel feedChannel, DataRow feedChannelRow, DataSet dataSet)
    {
      feedChannel.FeedChannelKey = (int)feedChannelRow[FeedChannelEntity.FeedChannelKey];
      feedChannel.Url = feedChannelRow.Field<string>(FeedChannelEntity.Url);
      feedChannel.Link = feedChannelRow.Field<string>(FeedChannelEntity.Link);
      feedChannel.Title = feedChannelRow.Field<string>(FeedChannelEntity.Title);
      // Field<DateTime> needs a non-null value, so a stored null publication date throws here.
      feedChannel.PublicationDate = feedChannelRow.Field<DateTime>(FeedChannelEntity.PublicationDate);
      feedChannel.MinutesToLive = (int)feedChannelRow[FeedChannelEntity.MinutesToLive];
      feedChannel.ItemsToKeep = (int) feedChannelRow[FeedChannelEntity.ItemsToKeep];

      // Items are appended, not replaced, so calling this twice on the same model duplicates them.
      foreach (DataRow feedChannelItemRow in dataSet.Tables["Feed_Channel_Item"].Rows)
      {
        feedChannel.FeedChannelItems.Add(LoadFeedChannelItem(feedChannelItemRow, dataSet));
      }
      return feedChannel;
    }

    /// <summary>
    /// Builds an item model and sets IsRead from the current staff member's read row, then attaches
    /// enclosures whose item key matches.
    /// </summary>
    private static FeedChannelItemModel LoadFeedChannelItem(DataRow feedChannelItemRow, DataSet dataSet)
    {
      FeedChannelItemModel feedChannelItem =
        new FeedChannelItemModel
        {
          FeedChannelItemKey = (int)feedChannelItemRow[FeedChannelItemEntity.FeedChannelItemKey],
          FeedChannelKey = (int)feedChannelItemRow[FeedChannelItemEntity.FeedChannelKey],
          Guid = (Guid)feedChannelItemRow[FeedChannelItemEntity.FeedChannelItemGuid],
          Title = feedChannelItemRow.Field<string>(FeedChannelItemEntity.Title),
          Url = feedChannelItemRow.Field<string>(FeedChannelItemEntity.Url),
          Content = feedChannelItemRow.Field<string>(FeedChannelItemEntity.Content),
          OriginalPublicationDate = feedChannelItemRow.Field<DateTime?>(FeedChannelItemEntity.OriginalPublicationDate),
        };

      // The search stops at the first read row for this staff member and item; with none found,
      // IsRead keeps its default.
      foreach (DataRow feedChannelItemStaffReadRow in dataSet.Tables["Feed_Channel_Item_Staff_Read"].Rows)
      {
        if ((int)feedChannelItemStaffReadRow[FeedChannelItemStaffReadEntity.StaffKey] == ServiceManager.CurrentAuthorization.StaffKey && (int)feedChannelItemStaffReadRow[FeedChannelItemStaffReadEntity.FeedChannelItemKey] == feedChannelItem.FeedChannelItemKey)
        {
          feedChannelItem.IsRead = true;
          break;
        }
      }

      // Every enclosure row is scanned for each item, so the cost grows with the item count times
      // the enclosure count.
      foreach (DataRow enclosureRow in dataSet.Tables["Feed_Channel_Item_Enclosure"].Rows)
      {
        if ((int)enclosureRow[FeedChannelItemEnclosureEntity.FeedChannelItemKey] != feedChannelItem.FeedChannelItemKey)
          continue;

        // The stored type is parsed by name; a value that names no FeedEnclosureType member throws
        // ArgumentException.
        FeedChannelItemEnclosureModel feedChannelEnclosure =
          new FeedChannelItemEnclosureModel
          {
            FeedChannelItemKey = (int)enclosureRow[FeedChannelItemEnclosureEntity.FeedChannelItemKey],
            FeedChannelItemEnclosureKey = (int)enclosureRow[FeedChannelItemEnclosureEntity.FeedChannelItemEnclosureKey],
            Title = enclosureRow.Field<string>(FeedChannelItemEnclosureEntity.Title),
            Url = enclosureRow.Field<string>(FeedChannelItemEnclosureEntity.Url),
            Type = (FeedEnclosureType)Enum.Parse(typeof(FeedEnclosureType), enclosureRow.Field<string>(FeedChannelItemEnclosureEntity.Type))
          };
        feedChannelItem.Enclosures.Add(feedChannelEnclosure);
      }
      return feedChannelItem;
    }

    /// <summary>
    /// Ensures a read row exists for the current staff member and item, adding one only when none
    /// is found among the live rows, and marks the model read in both cases.
    /// </summary>
    private static void ReadFeedChannelItem(ICommonDataService dataService, FeedChannelItemModel feedChannelItem, DataSet dataSet)
    {
      bool found = false;
      foreach (DataRow staffReadRow in dataSet.Tables["Feed_Channel_Item_Staff_Read"].Rows)
      {
        // Deleted rows are skipped, since their fields cannot be read.
        if (staffReadRow.RowState == DataRowState.Deleted)
          continue;

        if ((int)staffReadRow[FeedChannelItemStaffReadEntity.StaffKey] != ServiceManager.CurrentAuthorization.StaffKey
          || (int)staffReadRow[FeedChannelItemStaffReadEntity.FeedChannelItemKey] != feedChannelItem.FeedChannelItemKey)
          continue;

        found = true;
        break;
      }

      // Adding only when none was found keeps at most one read row per staff member and item from
      // this path, provided the existing rows were filled into the data set.
      if (found == false)
      {
        DataRow staffReadRow = dataSet.Tables["Feed_Channel_Item_Staff_Read"].NewRow();
        staffReadRow[FeedChannelItemStaffReadEntity.FeedChannelItemStaffReadKey] = dataService.AllocateUniqueIdentifier(FeedChannelItemStaffReadEntity.Instance);
        staffReadRow[FeedChannelItemStaffReadEntity.FeedChannelItemKey] = feedChannelItem.FeedChannelItemKey;
        staffReadRow[FeedChannelItemStaffReadEntity.StaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
        dataSet.Tables["Feed_Channel_Item_Staff_Read"].Rows.Add(staffReadRow);
      }

      // Set even when the row already existed, so the model always ends up marked read.
      feedChannelItem.IsRead = true;
    }

    /// <summary>
    /// Age limit for RemoveOlderFeedChannelItems, compared against whole elapsed days with a strict
    /// greater-than.
    /// </summary>
    private const int DaysUntilOld = 30;

    /// <summary>
    /// Maps each portlet type key handled by Add, Update, Remove and LoadBase to its template. The
    /// loaders read from it by key, so all four keys must stay present.
    /// </summary>
    private readonly IDictionary<int, ICustomPortletTemplate> _customPortletTemplatesByTypeKey =
      new Dictionary<int, ICustomPortletTemplate>
        {
          { 2, new ExternalNewsFeedTemplate() },
          { 3, new InternalNewsFeedTemplate() },
          { 1, new WebPageTemplate() },
          { 100, new ReportBasedPortletTemplate() }
        };

    /// <summary>
    /// Shared by all callers of the singleton and never used directly for queries; each operation
    /// works on a Clone of it.
    /// </summary>
    private ICommonDataService _dataService;
    /// <summary>
    /// Built once by the static initializer and returned by ProviderInstance.
    /// </summary>
    private static readonly PortletDataSourceProvider _instance = new PortletDataSourceProvider();
  }
}
