using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

#nullable disable

namespace TelveTro.PracticeSchema.TableModules.Models
{

  /// <summary>
  /// A collection of static methods to work with linking tables.
  /// </summary>
  public static class LinksControlData
  {
    /// <summary>
    /// The table information key of the invoice table.
    /// </summary>
    private const int InvoiceTableInformationKey = 157;

    /// <summary>
    /// Entities that need to be joined to display the LinkPanel control.
    /// </summary>
    public static IEnumerable<IEntity> RequiredEntities
    {
      get
      {
        // A new array is returned on each call, so callers may change it freely.
        return new IEntity[] {
          LinkGroupEntity.Instance,
          LinkEntity.Instance,
          InteractionLinkEntity.Instance,
          InteractionEntity.Instance
        };
      }
    }

    /// <summary>
    /// Fill data tables for the link panel options to contain all the necessary source data by
    /// retrieving all [Link_Group] and [Link] records appropriate to the specified parentTableName
    /// and parentRowKey. Also add foreign key data for the related interactions.
    /// </summary>
    /// <param name="dataService">An instance of ICommonDataService.</param>
    /// <param name="dataSet">A DataSet to place the corresponding information to populate the LinkPanel.</param>
    /// <param name="parentTableName">The table for which this link group is descriptive.</param>
    /// <param name="parentRowKey">The primary key of the pertinent record.</param>
    public static void Get(
      [NotNull] ICommonDataService dataService, [NotNull] DataSet dataSet, [NotNull] string parentTableName, int parentRowKey)
    {
      // The tables must exist before FieldReference.FromDataTable reads their columns below.
      // Without this, dataSet.Tables[...] returns null for a fresh DataSet.
      AddInteractionLinkMissingSchema(dataSet);

      // load [Link_Group], [Link]
      Expression linkGroupExpression = Entities.LinkGroup
        .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[PracticeSchemaTables.LinkGroup]))
        .Restrict(
          Fields.RowKey == parentRowKey &
          Fields.TableInformationKey == TableInfo.ForName(parentTableName).TableInformationKey);

      // Each expression narrows by the key of the one before it as a subquery. So one QueryTables
      // call covers group → link → interaction link → interaction → phone/contact without local
      // keys.
      Expression linkExpression = Entities.Link
        .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[PracticeSchemaTables.Link]))
        .Restrict(Fields.LinkGroupKey.In(linkGroupExpression.DropAllBut(Fields.LinkGroupKey)));

      // load [Interaction_Link], [Interaction], [Interaction_Phone_Number], [Interaction_Contact]
      Expression interactionLinkExpression = Entities.InteractionLink
        .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[PracticeSchemaTables.InteractionLink]))
        .Restrict(Fields.LinkKey.In(linkExpression.DropAllBut(Fields.LinkKey)));

      // The first branch brings in the parent record itself when the parent is an interaction,
      // even if it has no links. Otherwise only interactions reached through the loaded
      // interaction links are fetched.
      Expression interactionExpression = Entities.Interaction
        .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[StandardEntities.Interaction.TableName]))
        .Restrict(
          Fields.InteractionKey == parentRowKey & parentTableName == StandardEntities.Interaction.TableName |
          Fields.InteractionKey.In(interactionLinkExpression.DropAllBut(Fields.InteractionKey)));

      Expression phoneExpression = Entities.InteractionPhoneNumber
        .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[PracticeSchemaTables.InteractionPhoneNumber]))
        .Restrict(Fields.InteractionKey.In(interactionExpression.DropAllBut(Fields.InteractionKey)));

      Expression contactExpression = Entities.InteractionContact
        .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[PracticeSchemaTables.InteractionContact]))
        .Restrict(Fields.InteractionKey.In(interactionExpression.DropAllBut(Fields.InteractionKey)));

      DataSet linkData = dataService.QueryTables(new TableQuery[] {
        new TableQuery(PracticeSchemaTables.LinkGroup, linkGroupExpression),
        new TableQuery(PracticeSchemaTables.Link, linkExpression),
        new TableQuery(PracticeSchemaTables.InteractionLink, interactionLinkExpression),
        new TableQuery(StandardEntities.Interaction.TableName, interactionExpression),
        new TableQuery(PracticeSchemaTables.InteractionPhoneNumber, phoneExpression),
        new TableQuery(PracticeSchemaTables.InteractionContact, contactExpression)
      });

      // Contacts load only if the caller's DataSet already holds a Contact table.
      // AddInteractionLinkMissingSchema never creates it, so a plain DataSet gets no contact rows.
      if (dataSet.Tables.Contains(PracticeSchemaTables.Contact))
      {
        DataTable contactTable = dataSet.Tables[PracticeSchemaTables.Contact];
        Expression expression = Entities.Contact
                          .DropAllBut(FieldReference.FromDataTable(contactTable))
                          .Restrict(Fields.ContactKey.In(contactExpression.DropAllBut(Fields.ContactKey)));
        // This query embeds contactExpression as a server-side subquery. It does not depend on
        // linkData having been merged first.
        contactTable.Merge(dataService.QueryTable(expression));
      }

      // The link data is merged into the caller's tables last, over the relations added by
      // AddInteractionLinkMissingSchema.
      dataSet.Merge(linkData);
    }

    /// <summary>
    /// Ensures that the necessary data tables and relationships exist within the DataSet in order to
    /// work with the linking entities.
    /// </summary>
    /// <param name="dataSet">The DataSet to check.</param>
    public static void AddInteractionLinkMissingSchema(DataSet dataSet)
    {
      // Add the missing tables and links.
      EntityBase.BuildSchema(
        dataSet,
        LinkGroupEntity.Instance,
        LinkEntity.Instance,
        InteractionLinkEntity.Instance);

      // Add the interactions if we have not loaded them already.
      if (!dataSet.Tables.Contains(PracticeSchemaTables.InteractionPhoneNumber))
      {
        EntityBase.BuildSchema(dataSet, InteractionPhoneNumberEntity.Instance);
      }

      if (!dataSet.Tables.Contains(PracticeSchemaTables.InteractionContact))
      {
        EntityBase.BuildSchema(dataSet, InteractionContactEntity.Instance);
      }

      if (!dataSet.Tables.Contains(StandardEntities.Interaction.TableName))
      {
        EntityBase.BuildSchema(dataSet, InteractionEntity.Instance);
      }

      // Add the relations if they do not already exist.
      if (!dataSet.Relations.Cast<DataRelation>().Any(r =>
            r.ParentTable.TableName == StandardEntities.Interaction.TableName &&
            r.ChildTable.TableName == PracticeSchemaTables.InteractionLink))
      {
        DataSetTools.AddRelation(
          dataSet,
          StandardEntities.Interaction.TableName,
          (string)InteractionEntity.InteractionKey,
          PracticeSchemaTables.InteractionLink,
          (string)InteractionLinkEntity.InteractionKey);
      }

      if (!dataSet.Relations.Cast<DataRelation>().Any(r =>
            r.ParentTable.TableName == StandardEntities.Interaction.TableName &&
            r.ChildTable.TableName == PracticeSchemaTables.InteractionPhoneNumber))
      {
        DataSetTools.AddRelation(
          dataSet,
          StandardEntities.Interaction.TableName,
          (string)InteractionEntity.InteractionKey,
          PracticeSchemaTables.InteractionPhoneNumber,
          (string)InteractionPhoneNumberEntity.InteractionKey);
      }

      if (!dataSet.Relations.Cast<DataRelation>().Any(r =>
            r.ParentTable.TableName == StandardEntities.Interaction.TableName &&
            r.ChildTable.TableName == PracticeSchemaTables.InteractionContact))
      {
        DataSetTools.AddRelation(
          dataSet,
          StandardEntities.Interaction.TableName,
          (string)InteractionEntity.InteractionKey,
          PracticeSchemaTables.InteractionContact,
          (string)InteractionContactEntity.InteractionKey);
      }
    }

    /// <summary>
    /// Fill an interaction row using the interaction key, using the same banner related fields as in
    /// Get(). Best for instances where which parent table key is unknown.
    /// </summary>
    /// <param name="dataService">An instance of ICommonDataService.</param>
    /// <param name="dataSet">A data set already loaded with a populated Interaction table.</param>
    /// <param name="interactionKey">The key to select the interaction row to use.</param>
    /// <returns>A DataRow containing an interaction row for rendering the title banner when
    /// the dataset is previewed whether through the Links panel or printing to GoFileRoom.</returns>
    [CanBeNull]
    public static DataRow FillInteractionRow(
      [NotNull] ICommonDataService dataService, [NotNull] DataSet dataSet, int interactionKey)
    {
      // Passing the interaction table as parent makes Get load this interaction itself, plus its
      // phones, contacts and any links it owns.
      Get(dataService, dataSet, StandardEntities.Interaction.TableName, interactionKey);

      DataRow[] interactionRows = dataSet.Tables[StandardEntities.Interaction.TableName].Select(
        string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", InteractionEntity.InteractionKey, interactionKey));
      // Zero matches, or more than one, both yield null.
      if (interactionRows.Length == 1)
      {
        return interactionRows[0];
      }

      return null;
    }

    /// <summary>
    /// Confirms that the working tables for manipulating Links already exist in the
    /// specified DataSet.
    /// </summary>
    /// <param name="linkSet">The DataSet containing the links to verify.</param>
    /// <returns>True if tables exist, false otherwise.</returns>
    public static bool VerifyTablesExists([NotNull] DataSet linkSet)
    {
      // Only the table names are checked, not columns or relations.
      foreach (IEntity entity in RequiredEntities)
      {
        if (!linkSet.Tables.Contains(entity.TableName))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Gets the corresponding integer representing a table based upon
    /// the specified table name.
    /// </summary>
    /// <param name="linkedEntityTableName">The table to look up within TableInfo.</param>
    /// <returns>The corresponding value for that entity, or null if no match.</returns>
    public static int? TryGetTableInformationKey([NotNull] string linkedEntityTableName)
    {
      // Unknown names give null here rather than an exception. This is the checked way to look up
      // a key before calling methods that dereference it.
      TableInfo tableInfo = TableInfo.ForName(linkedEntityTableName);
      if (tableInfo == null)
      {
        return null;
      }

      return tableInfo.TableInformationKey;
    }

    /// <summary>
    /// Deletes all records within a DataSet corresponding to links
    /// appropriate to the specified parentTableName and
    /// parentRowKey.
    /// </summary>
    /// <param name="dataSet">The DataSet to alter.</param>
    /// <param name="parentTableName">The table for which this link group is descriptive.</param>
    /// <param name="parentRowKey">The primary key of the pertinent record.</param>
    public static void DeleteLinkData(
      [NotNull] DataSet dataSet, [NotNull] string parentTableName, int parentRowKey)
    {
      // delete [Link_Group], [Link]

      DataRow[] linkGroupRows = dataSet.Tables[PracticeSchemaTables.LinkGroup].Select(
        string.Format(
          new DataSetExpressionFormatter(),
          "{0:@} = {1} AND {2:@} = {3}",
          LinkGroupEntity.TableInformationKey,
          TableInfo.ForName(parentTableName).TableInformationKey,
          LinkGroupEntity.RowKey,
          parentRowKey));

      // Deletion runs bottom-up: interaction links, then links, then the group. If a relation is
      // missing from the DataSet, only the rows above it are deleted.
      foreach (DataRow linkGroupRow in linkGroupRows)
      {
        // handle [Link] deletion
        DataRelation linkRelation = dataSet.Relations["FK_Link__Link_Group"];

        if (linkRelation != null)
        {
          foreach (DataRow linkRow in linkGroupRow.GetChildRows(linkRelation))
          {
            // handle [Interaction_Link] deletion
            DataRelation interactionLinkRelation = dataSet.Relations["FK_Interaction_Link__Link"];

            if (interactionLinkRelation != null)
            {
              foreach (DataRow interactionLinkRow in linkRow.GetChildRows(interactionLinkRelation))
              {
                // Note that linked interactions are NOT deleted.
                interactionLinkRow.Delete();
              }
            }

            linkRow.Delete();
          }
        }

        linkGroupRow.Delete();
      }
    }

    /// <summary>
    /// Merge Links and associated interaction links from the sourceDataSet into the destinationDataSet.
    /// </summary>
    /// <param name="sourceDataSet">The dataset from which to merge.</param>
    /// <param name="destinationDataSet">The dataset to which we are merging.</param>
    /// <param name="tableName">The table of the ControlData to be merged.</param>
    /// <param name="key">The key of the the record on which the ControlData is based on.</param>
    public static void MergeLinks(
      [NotNull] DataSet sourceDataSet, [NotNull] DataSet destinationDataSet, [NotNull] string tableName, int key)
    {
      // The destination must already hold the link tables for the merges below to land in the
      // expected schema.
      VerifyTablesExists(destinationDataSet);

      int tableInformationKey = TableInfo.ForName(tableName).TableInformationKey;

      string linkGroupFilter = string.Format(
        new DataSetExpressionFormatter(),
        "{0:@} = {1} AND {2:@} = {3}",
        LinkGroupEntity.TableInformationKey,
        tableInformationKey,
        LinkGroupEntity.RowKey,
        key);
      DataTable linkGroupTable = sourceDataSet.Tables[PracticeSchemaTables.LinkGroup];

      // Select without a row state skips deleted rows. Deleted rows are taken here separately so
      // the destination also receives the deletions.
      DataRow[] deletedLinks = linkGroupTable.Select(linkGroupFilter, "", DataViewRowState.Deleted);
      destinationDataSet.Merge(deletedLinks);

      DataRow[] linkGroups = linkGroupTable.Select(linkGroupFilter);
      // Only current rows reach the loop below, so links under deleted groups are not walked.
      destinationDataSet.Merge(linkGroups);

      foreach (DataRow linkGroupRow in linkGroups)
      {
        // The relation names used here must exist in the source DataSet, or GetChildRows throws.
        DataRow[] linkRows = linkGroupRow.GetChildRows("FK_Link__Link_Group");

        destinationDataSet.Merge(linkRows);

        foreach (DataRow linkRow in linkRows)
        {
          DataRow[] interactionLinkRows = linkRow.GetChildRows("FK_Interaction_Link__Link");
          foreach (DataRow interactionLinkRow in interactionLinkRows)
          {
            // Merge the parent interaction rows via FK_Interaction_Link__Interaction.
            DataRow[] interactionLinkParentRows =
              new DataRow[] { interactionLinkRow.GetParentRow("FK_Interaction_Link__Interaction") };

            destinationDataSet.Merge(interactionLinkParentRows);
          }

          // Interaction link rows go in after all their parent interactions for this link.
          destinationDataSet.Merge(interactionLinkRows);
        }
      }
    }

    /// <summary>
    /// Create Links (and Interaction_Links as needed) based upon
    /// Links in a source dataset, to be appended to a system table
    /// or Interactions, etc.
    /// </summary>
    /// <param name="dataService">An instance of <see cref="ICommonDataService"/>.</param>
    /// <param name="sourceDataSet">The dataset from where the links currently exist.</param>
    /// <param name="sourceTableName">Table name for where the links come from.</param>
    /// <param name="sourceKey">Primary key for the record from which the links come from.</param>
    /// <param name="destinationDataSet">The dataset from where the links will be created/appended to.</param>
    /// <param name="tableName">Table name for where the links are to be created/appended to.</param>
    /// <param name="key">Primary key for the record to where the links are to be created/appended to.</param>
    public static void GenerateLinks(
      [NotNull] ICommonDataService dataService, [NotNull] DataSet sourceDataSet, [NotNull] string sourceTableName, int sourceKey,
      [NotNull] DataSet destinationDataSet, [NotNull] string tableName, int key)
    {
      int sourceTableInformationKey = TableInfo.ForName(sourceTableName).TableInformationKey;
      int tableInformationKey = TableInfo.ForName(tableName).TableInformationKey;

      string linkGroupFilter =
        string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND ", LinkGroupEntity.TableInformationKey, sourceTableInformationKey) +
        string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", LinkGroupEntity.RowKey, sourceKey);

      // Create Link_Group, Link
      DataRow[] linkGroups = sourceDataSet.Tables["Link_Group"].Select(
        linkGroupFilter,
        "",
        DataViewRowState.CurrentRows);

      foreach (DataRow sourceLinkGroupRow in linkGroups)
      {
        // Each source group becomes a new group row on the destination table and key, keeping the
        // source description.
        LinkGroupModel destinationLinkGroup =
          new LinkGroupModel(
            dataService,
            destinationDataSet.Tables["Link_Group"].NewRow(),
            tableInformationKey,
            key,
            (string)sourceLinkGroupRow[(string)LinkGroupEntity.Description]);

        DataRow[] sourceLinkRows = sourceLinkGroupRow.GetChildRows("FK_Link__Link_Group");

        foreach (DataRow linkRow in sourceLinkRows)
        {
          DataRow interactionLinkRow = null;
          DataRow interactionRow = null;

          DataRow[] sourceChildInteractionLinkRows = linkRow.GetChildRows("FK_Interaction_Link__Link");
          // Only the first interaction link of a source link is carried over. Its interaction row
          // is loaded into the destination through FillInteractionRow.
          if (sourceChildInteractionLinkRows.Length > 0)
          {
            interactionLinkRow = destinationDataSet.Tables["Interaction_Link"].NewRow();

            interactionRow = FillInteractionRow(
              dataService,
              destinationDataSet,
              (int)sourceChildInteractionLinkRows[0][(string)InteractionLinkEntity.InteractionKey]);
          }

          // The link type column holds the integer value of LinkType. Comment uses "as string" so
          // a DBNull comment becomes null instead of throwing.
          LinkModel newLink = new LinkModel(
            dataService,
            destinationLinkGroup,
            (LinkType)(int)linkRow[(string)LinkEntity.LinkTypeKey],
            (string)linkRow[(string)LinkEntity.Target],
            (string)linkRow[(string)LinkEntity.Description],
            destinationDataSet.Tables["Link"].NewRow(),
            interactionLinkRow,
            interactionRow) { Comment = linkRow[(string)LinkEntity.Comment] as string };

          destinationLinkGroup.Links.Add(newLink);
        }
      }
    }

    /// <summary>
    /// Marks the links within a dataset associated with the the specified table corresponding to the
    /// specified key for deletion.
    /// </summary>
    /// <param name="dataService">An instance of <see cref="ICommonDataService"/>.</param>
    /// <param name="dataSet">The DataSet from where the links currently exist.</param>
    /// <param name="tableName">The table to retrieve the corresponding links.</param>
    /// <param name="key">The corresponding key within the table.</param>
    public static void DeleteLinks(
      [NotNull] ICommonDataService dataService, [NotNull] DataSet dataSet, [NotNull] string tableName, int key)
    {
      DataRow[] existingLinkGroupRows = GetExistingLinkGroupRows(dataSet, tableName, key);
      foreach (DataRow linkGroupRow in existingLinkGroupRows)
      {
        // Calling Delete on a row already in the Deleted state throws. GetExistingLinkGroupRows
        // returns deleted rows too, so they are skipped here.
        if (linkGroupRow.RowState != DataRowState.Deleted)
        {
          linkGroupRow.Delete();
        }
      }
    }

    /// <summary>
    /// A peer link by target validation function.
    /// </summary>
    /// <param name="link">The link being validated.</param>
    /// <returns>True if a link already exists by target.</returns>
    public static bool LinkExistsInGroupByTarget(LinkModel link)
    {
      // The match is ordinal and case-insensitive, so targets differing only in letter case count
      // as equal. Any link already in the group's Links collection takes part.
      return link.LinkGroup.Links.Where(peerLink => peerLink.Target.Equals(link.Target, StringComparison.OrdinalIgnoreCase)).Any();
    }

    /// <summary>
    /// A peer link by description validation function.
    /// </summary>
    /// <param name="link">The link being validated.</param>
    /// <returns>True if a link already exists by description.</returns>
    public static bool LinkExistsInGroupByDescription(LinkModel link)
    {
      // The match is ordinal and case-insensitive.
      return link.LinkGroup.Links.Where(peerLink => peerLink.Description.Equals(link.Description, StringComparison.OrdinalIgnoreCase)).Any();
    }

    /// <summary>
    /// Fetch all [Link_Group] rows within a specified dataSet for a specified table/key combination.
    /// </summary>
    /// <param name="dataSet">The data set to edit.</param>
    /// <param name="tableName">The table name to link to.</param>
    /// <param name="key">The key of the record to retrieve the links from.</param>
    /// <returns>All the [Link_Group] rows within a specified dataSet for a specified
    /// table/key combination.</returns>
    [NotNull]
    public static DataRow[] GetExistingLinkGroupRows(
      [NotNull] DataSet dataSet, [NotNull] string tableName, int key)
    {
      DataTable linkGroupDataTable = dataSet.Tables[PracticeSchemaTables.LinkGroup];
      if (linkGroupDataTable != null)
      {
        string linkGroupFilter = string.Format(
          new DataSetExpressionFormatter(),
          "{0:@} = {1} AND {2:@} = {3}",
          LinkGroupEntity.TableInformationKey,
          TableInfo.ForName(tableName).TableInformationKey,
          LinkGroupEntity.RowKey,
          key);
        // Deleted rows are included, so callers see groups already marked for deletion.
        // DeleteLinks relies on this and skips them itself.
        return linkGroupDataTable.Select(
          linkGroupFilter,
          string.Empty,
          DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
      }

      // A DataSet without a link group table gives an empty array, never null.
      return new DataRow[] { };
    }

    /// <summary>
    /// Creates a document link to GoFileRoom.
    /// </summary>
    /// <param name="dataService">An instance of <see cref="ICommonDataService"/>.</param>
    /// <param name="invoiceKey">The key corresponding to the invoice to be linked to, as well has the parent object of the linked file.</param>
    /// <param name="documentDescription">Description of the document to be stored in [Link].[Description].</param>
    /// <param name="drawerId">Target attribute in GoFileRoom corresponding to the drawer.</param>
    /// <param name="documentId">Target attribute in GoFileRoom corresponding to the document.</param>
    /// <returns>True if created, false otherwise.</returns>
    public static Tuple<bool, string> CreateInvoiceLinkToGoFileRoom(
      [NotNull] ICommonDataService dataService, int invoiceKey, [NotNull] string documentDescription, [NotNull] string drawerId, [NotNull] string documentId)
    {
      // The callback returns null to mean the link is valid and should be saved.
      return CreateLink(
        dataService,
        LinkType.GoFileRoomDocument,
        InvoiceTableInformationKey,
        invoiceKey,
        (linkModel) =>
        {
          linkModel.Description = documentDescription;
          linkModel.MakeDescriptionUnique();
          linkModel.Comment = StringFormatter.Format(PracticeSchemaStrings.LinksControlData_CreatedByPrintToGoFileRoom(dataService.LanguageProvider.Language), BrandManager.GetString("GoFileRoom", dataService.LanguageProvider.Language));
          linkModel.SetGoFileRoomTarget(drawerId, documentId);
          return null;
        },
        PracticeSchemaStrings.LinksControlData_LinksToPrintedInvoices(dataService.LanguageProvider.Language));
    }

    /// <summary>
    /// Creates a document link to a local file on disk.
    /// </summary>
    /// <param name="dataService">An instance of <see cref="ICommonDataService"/>.</param>
    /// <param name="invoiceKey">The key corresponding to the invoice to be linked to, as well has the parent object of the linked file.</param>
    /// <param name="fileName">File name of the saved document to be stored in [Link].[Description].</param>
    /// <param name="fullFilePath">Full path of the saved document to be stored as the link target.</param>
    /// <returns>True if created, false otherwise.</returns>
    public static Tuple<bool, string> CreateInvoiceLinkToFile(
      [NotNull] ICommonDataService dataService, int invoiceKey, [NotNull] string fileName, [NotNull] string fullFilePath)
    {
      return CreateLink(
        dataService,
        LinkType.FileSystemFile,
        InvoiceTableInformationKey,
        invoiceKey,
        (linkModel) =>
        {
          linkModel.Description = fileName;
          linkModel.MakeDescriptionUnique();
          linkModel.Comment = PracticeSchemaStrings.LinksControlData_CreatedByPrintToFile(dataService.LanguageProvider.Language);
          linkModel.Target = fullFilePath;
          return null;
        },
        PracticeSchemaStrings.LinksControlData_LinksToPrintedInvoices(dataService.LanguageProvider.Language));
    }

    /// <summary>
    /// Creates a document link to file cabinet control data.
    /// </summary>
    /// <param name="dataService">An instance of <see cref="ICommonDataService"/>.</param>
    /// <param name="invoiceKey">The key corresponding to the invoice to be linked to, as well has the parent object of the linked file.</param>
    /// <param name="dataLocationAlias">File cabinet data location alias where the file is located.</param>
    /// <param name="dataLocationPath">Path to where the file is located within the data location.</param>
    /// <param name="linkName">The new name for the linked file.</param>
    /// <param name="itemId">The [Stream].[Item_Id] of the linked document.</param>
    /// <param name="comment">The comment explaining where the link comes from.</param>
    /// <returns>True if created, false otherwise.</returns>
    public static Tuple<bool, string> CreateInvoiceLinkToFileCabinet(
      [NotNull] ICommonDataService dataService, int invoiceKey,
      [NotNull] string dataLocationAlias, [NotNull] string dataLocationPath, [NotNull] string linkName, [NotNull] string itemId, [CanBeNull] string comment)
    {
      return CreateLink(
        dataService,
        LinkType.FileCabinetDocument,
        InvoiceTableInformationKey,
        invoiceKey,
        (linkModel) =>
        {
          linkModel.Description = linkName;
          // An empty or null comment falls back to the localized default text.
          linkModel.Comment = string.IsNullOrEmpty(comment) ? StringFormatter.Format(
            PracticeSchemaStrings.LinksControlData_CreatedByPrintToFileCabinet(dataService.LanguageProvider.Language),
            BrandManager.GetString("FileCabinet_CS", dataService.LanguageProvider.Language)) : comment;


          linkModel.SetFileCabinetTarget(dataLocationAlias, dataLocationPath, itemId);

          // Same target and same description: the link is rejected with a message. Same target but
          // another description: it is accepted as given, without making the description unique.
          // New target: the description is made unique in the group.
          if (LinkExistsInGroupByTarget(linkModel))
          {
            if (LinkExistsInGroupByDescription(linkModel))
            {
              return PracticeSchemaStrings.LinksControlData_LinkExistsAlready(dataService.LanguageProvider.Language);
            }

            return null;
          }

          linkModel.MakeDescriptionUnique();
          return null;
        },
        PracticeSchemaStrings.LinksControlData_LinksToPrintedInvoices(dataService.LanguageProvider.Language));
    }

    /// <summary>
    /// Creates a link of the specified type within the matching link group, creating the group if needed.
    /// </summary>
    /// <param name="dataService">An instance of <see cref="ICommonDataService"/>.</param>
    /// <param name="linkType">The link type to use.</param>
    /// <param name="tableInformationKey">The table information key to use.</param>
    /// <param name="rowKey">The row key to use.</param>
    /// <param name="setLinkTypeSpecificProperties">The link type dependent properties to appear within a link.</param>
    /// <param name="linkGroupDescription">The link group description to be used to create or attach to.</param>
    /// <returns>The true/false result, and on failure the explanation.</returns>
    public static Tuple<bool, string> CreateLink(
      [NotNull] ICommonDataService dataService, LinkType linkType, int tableInformationKey , int rowKey, [NotNull] Func<LinkModel, string> setLinkTypeSpecificProperties,
      string linkGroupDescription)
    {
      // The invariant locale keeps filter and sort behaviour in this working set independent of
      // the user's culture.
      DataSet fillSet =
        new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
      // Only the link group, link, interaction link and interaction tables are built here. The new
      // rows live in this private set and are written from it.
      EntityBase.BuildSchema(fillSet, RequiredEntities);

      DataTable linkGroupDataTable = fillSet.Tables[PracticeSchemaTables.LinkGroup];
      // The existing group is found by description as well as table and row key. A group on the
      // same record with another description is not reused, and a new group is made instead.
      dataService.CreateDataAdapter(
        fillSet, PracticeSchemaTables.LinkGroup)
        .Fill(
          fillSet,

          // Match by description
          Fields.Description == linkGroupDescription &
          Fields.TableInformationKey == tableInformationKey &
          Fields.RowKey == rowKey);

      LinkGroupModel linkGroupModel;
      // If several groups match, the first filled row is used.
      if (linkGroupDataTable.Rows.Count == 0)
      {
        DataRow linkGroupRow = linkGroupDataTable.NewRow();
        linkGroupModel = new LinkGroupModel(dataService, linkGroupRow, tableInformationKey, rowKey, linkGroupDescription);
      }
      else
      {
        linkGroupModel = new LinkGroupModel(linkGroupDataTable.Rows[0]);
      }

      LinkModel link = new LinkModel(
        dataService,
        linkGroupModel,
        linkType,
        string.Empty,
        string.Empty,
        fillSet.Tables[PracticeSchemaTables.Link].NewRow(),
        null,
        null);
      // A non-empty result aborts before Commit, so nothing is added to the set or written.
      var invalid = setLinkTypeSpecificProperties(link);
      if (!string.IsNullOrEmpty(invalid))
      {
        return Tuple.Create(false, invalid);
      }

      link.Commit();

      // The whole working set, including a newly created group, is sent in one update. Success is
      // judged only by HasErrors on the returned set.
      var returnDataSet = dataService.Update(link.LinkGroup.Row.Table.DataSet);

      if (!returnDataSet.HasErrors)
      {
        return Tuple.Create(true, string.Empty);
      }

      // On failure, the text of the first row error is returned as the explanation.
      return new Tuple<bool, string>(false, DataSetTools.GetFirstError(returnDataSet));
    }

    /// <summary>
    /// Clears the tables within the supplied data set.
    /// </summary>
    /// <param name="dataSet">The data set containing the tables to be cleared.</param>
    public static void ClearData(DataSet dataSet)
    {
      // Child tables are cleared before their parents, so relations between them stay satisfied at
      // each step. Keep this order when adding tables.
      if (dataSet.Tables.Contains(PracticeSchemaTables.InteractionLink))
      {
        dataSet.Tables[PracticeSchemaTables.InteractionLink].Clear();
      }

      if (dataSet.Tables.Contains(PracticeSchemaTables.InteractionPhoneNumber))
      {
        dataSet.Tables[PracticeSchemaTables.InteractionPhoneNumber].Clear();
      }

      if (dataSet.Tables.Contains(PracticeSchemaTables.InteractionContact))
      {
        dataSet.Tables[PracticeSchemaTables.InteractionContact].Clear();
      }

      if (dataSet.Tables.Contains(StandardEntities.Interaction.TableName))
      {
        dataSet.Tables[StandardEntities.Interaction.TableName].Clear();
      }

      if (dataSet.Tables.Contains(PracticeSchemaTables.Link))
      {
        dataSet.Tables[PracticeSchemaTables.Link].Clear();
      }

      if (dataSet.Tables.Contains(PracticeSchemaTables.LinkGroup))
      {
        dataSet.Tables[PracticeSchemaTables.LinkGroup].Clear();
      }
    }
  }
}
