/*
 * Finds the node in the report designer's field tree that matches a formula string, and separately
 * generates the caption resources shown for report tables and columns. The formula search consumes
 * a list of row variables from its end. Each remaining variable names a lookup key column, and the
 * search follows it down into that lookup table's child node until the list is empty, then scans
 * column leaves. Child table nodes are created lazily, so every search step first forces them into
 * existence by expanding and collapsing the parent. The caption generator runs only on the machine
 * approved by the lead-developer check. It derives singular, plural and column captions for each
 * entity, compares them with the existing resource set and can write new .resx files.
 */
namespace TelveTro.Practice.Reports.Design
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources;

using Infragistics.Win.UltraWinTree;

public partial class DesignerFieldSelectionTree : DesignerDragDropTreePanel, ITranslator
{
	/// <summary>
	/// Adds a Contact Phone child table under the given node, then one group of nodes per phone
	/// type, and finally a group for the primary phone.
	/// </summary>
	private static void AddContactPhoneNodes(UltraTreeNode tableNode)
	{
		var tableName = DesignerDragDropTreePanel.AddChildTableNode(tableNode,
			DesignStrings.FieldTree_ContactPhone, TableName_ContactPhone);

		// Enum.GetValues yields one entry per named member, so members sharing a value would
		// repeat; Distinct keeps one group per value.
		foreach (ContactPhoneType phoneType in Enum.GetValues(typeof(ContactPhoneType)).Cast<ContactPhoneType>().Distinct())
		{
			// The doubled braces survive formatting as a literal {0}, so the formula keeps a
			// placeholder next to the phone type name.
			var phoneTypeFormula = InvariantCulture.Format("(Phone Type({{0}}, {0}))", phoneType);
			AddContactPhoneNodes(tableName, EnumCache.GetEnumDescription(phoneType), phoneType.ToString(), phoneTypeFormula, tableNode);
		}

		// The primary group is added after the typed groups, and its formula carries only the
		// placeholder and no type argument.
		AddContactPhoneNodes(tableName, DesignStrings.FieldTree_ContactAddressPrimary, "Primary", "(Primary Phone({0}))", tableNode);
	}

	/// <summary>
	/// Children of a table node exist only after it has been expanded once; an already expanded
	/// node is left untouched, and a collapsed one ends collapsed again.
	/// </summary>
	private static void ForceChildTableNodeCreation(UltraTreeNode tableNode)
	{
		if (!tableNode.Expanded)
		{
			// Expand and collapse the node; this causes grand children to be created.
			tableNode.Expanded = true;
			tableNode.Expanded = false;
		}
	}

	/// <summary>
	/// Searches in two passes: first the direct column leaves, matched by formula ignoring case,
	/// and only then, when searchAllNodes is set, each child table depth-first, so a shallow match
	/// always beats a deeper one; returns null when nothing matches.
	/// </summary>
	private static UltraTreeNode GetNodeByFormula(UltraTreeNode tableNode, string formula, bool searchAllNodes = false)
	{
		ForceChildTableNodeCreation(tableNode);

		foreach (var columnNode in tableNode.Nodes)
		{
			// Nodes that have children are table nodes, not columns, so they are skipped here and
			// reached only through the recursive pass.
			if (!columnNode.HasNodes && StringOrdinal.EqualsIgnoreCase(formula, GetFormula(columnNode)))
			{
				return columnNode;
			}
		}

		if (searchAllNodes)
		{
			foreach (var columnNode in tableNode.Nodes)
			{
				if (columnNode.HasNodes)
				{
					var node = GetNodeByFormula(columnNode, formula, searchAllNodes: true);
					if (node != null)
					{
						return node;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The caller's list is changed: its last row variable is dropped on entry, so the list must
	/// not be empty. For example, [A, B] drops B, then A steers the step down into A's lookup
	/// table, and the recursive call there drops A and searches that table's columns.
	/// </summary>
	private UltraTreeNode GetFormulaNode(UltraTreeNode tableNode, string formula, List<RowVariable> rowVariableParameters)
	{
		rowVariableParameters.RemoveAt(rowVariableParameters.Count - 1);
		Int32 lastRowVariableIndex = rowVariableParameters.Count - 1;

		if (lastRowVariableIndex >= 0)
		{
			return this.GetFormulaNode(tableNode, formula, rowVariableParameters, lastRowVariableIndex);
		}

		// Custom field formulas live only under the Custom_Field child table, so the table's own
		// columns are not searched for them.
		if (StringOrdinal.StartsWith(formula, "[Custom Field "))
		{
			return SearchCustomFieldTableNode(tableNode, formula);
		}

		// For some tables, the columns of certain child tables are also offered for this table's
		// formulas, so those children are added to the search list.
		var tableTag = (string)tableNode.Tag;
		var treeNodesToSearch = new List<UltraTreeNode> { tableNode };
		List<string> childTableNames;
		switch (tableTag)
		{
			case "Accounts_Receivable_Detail":
				childTableNames = new List<string>
				{
					TableName_ARDetailCurrentActivityByType, TableName_ARDetailEndingBalanceByType, TableName_ARDetailEndingBalanceByDate,
				};
				break;

			case "Client":
				childTableNames = new List<string> { TableName_Client24PeriodHistory, TableName_ClientAR, TableName_ClientWIP };
				break;

			case "Contact":
				// For Contact, the phone child table is searched only for the primary phone type
				// number formula; any other contact formula searches the table alone.
				childTableNames = StringOrdinal.StartsWith(formula, "[Contact Primary Phone Type Number(")
					? new List<string>	{ TableName_ContactPhone }
					: null;
				break;

			case "Schedule_Item":
				childTableNames = new List<string>
				{
					"Schedule_Item", TableName_StaffSchedule,
				};
				break;

			case "Staff":
				childTableNames = new List<string>
				{
					TableName_StaffProduction, TableName_StaffSchedule,
				};
				break;

			default:
				childTableNames = null;
				break;
		}
		// Child tables are appended after the table node itself, so a match among the table's own
		// columns wins over one in a child.
		if (childTableNames != null)
		{
			ForceChildTableNodeCreation(tableNode);

			foreach (var childNode in tableNode.Nodes)
			{
				if (childNode.HasNodes && childTableNames.Contains((string)childNode.Tag))
				{
					treeNodesToSearch.Add(childNode);
				}
			}
		}

		// The table node is always searched shallowly. From the second list entry on, Client and
		// Contact children are searched in full depth, while the other tables stay shallow.
		var searchAllNodes = false;

		foreach (var treeNodeToSearch in treeNodesToSearch)
		{
			var node = GetNodeByFormula(treeNodeToSearch, formula, searchAllNodes);
			if (node != null)
			{
				return node;
			}
			searchAllNodes = (tableTag == "Client" || tableTag == "Contact");
		}

		return null;
	}

	/// <summary>
	/// Resolves one row variable at the given index, which is always the list's last, into either a
	/// direct answer or a step down into the lookup child table that its key column points to.
	/// </summary>
	private UltraTreeNode GetFormulaNode(UltraTreeNode tableNode, string formula, List<RowVariable> rowVariableParameters, Int32 lastRowVariableIndex)
	{
		var lastRowVariable = rowVariableParameters[lastRowVariableIndex];
		var attribute = lastRowVariable.DatabaseVariableAttribute;

		// Custom field variables end the walk, with a full-depth search of the Custom_Field child.
		if (lastRowVariable is CustomFieldRowVariable)
		{
			return SearchCustomFieldTableNode(tableNode, formula, searchAllNodes: true);
		}

		var contactRowVariable = lastRowVariable as ContactRowVariable;
		// Once a contact child table is found, its search result is returned even if it is null.
		// Otherwise, and for staff rate table variables, only this node's direct columns are
		// searched.
		if (contactRowVariable != null || lastRowVariable is StaffRateTableRowVariable)
		{
			UltraTreeNode childTableNode;
			if (contactRowVariable != null
				&& SearchedContactChildTableNode(tableNode, formula, out childTableNode,
					isAddress: contactRowVariable.VariableName.Contains(TableName_ContactAddress),
					isEmail: contactRowVariable.VariableName.Contains(TableName_ContactEmail),
					isPhone: contactRowVariable.VariableName.Contains(TableName_ContactPhone)))
			{
				return childTableNode;
			}

			return GetNodeByFormula(tableNode, formula, searchAllNodes: false);
		}

		var columnName = attribute.ColumnName;
		var tableNameFromRowVariable = attribute.TableName;

		var tableNameTag = (string)tableNode.Tag;
		// A Contact column whose name ends in the address, e-mail or phone type key picks that
		// child table; any other Contact column falls through to the general key lookup below.
		if (tableNameFromRowVariable == "Contact")
		{
			UltraTreeNode formulaNode;
			if (SearchedContactChildTableNode(tableNode, formula, out formulaNode,
				isAddress: StringOrdinal.EndsWith(columnName, ContactAddressTypeEntity.ContactAddressTypeKey),
				isEmail: StringOrdinal.EndsWith(columnName, ContactEmailTypeEntity.ContactEmailTypeKey),
				isPhone: StringOrdinal.EndsWith(columnName, ContactPhoneTypeEntity.ContactPhoneTypeKey)))
			{
				return formulaNode;
			}
		}
		else if (tableNameFromRowVariable == "Invoice_Office" && tableNameTag == "Office")
		{
			// An Invoice_Office variable under an Office node is used up without moving down,
			// because the three-argument overload drops it and searches from this same node.
			return GetFormulaNode(tableNode, formula, rowVariableParameters);
		}
		else if (tableNameFromRowVariable == "Schedule_Item")
		{
			// Schedule item columns that belong to a pseudo-entity move the search into that
			// pseudo-entity's child node. tableNameTag still holds the parent's tag for the
			// comparison below.
			string pseudoEntityTableName;
			if (EducationCoursePseudoEntity.ContainsField(columnName))
			{
				pseudoEntityTableName = "Education_Course";
			}
			else if (ScheduledBenefitPseudoEntity.ContainsField(columnName))
			{
				pseudoEntityTableName = "Scheduled_Benefit";
			}
			else if (ScheduledPhoneCallPseudoEntity.ContainsField(columnName))
			{
				pseudoEntityTableName = "Scheduled_Phone_Call";
			}
			else
			{
				pseudoEntityTableName = null;
			}

			if (pseudoEntityTableName != null)
			{
				ForceChildTableNodeCreation(tableNode);
				tableNode = tableNode.Nodes[GetPseudoEntityNodeKey(tableNode, pseudoEntityTableName)];
			}
		}

		// When the node's table differs from the variable's table, some key columns are renamed to
		// the key of the variable's table so the lookup below resolves the right child. For
		// example, ledger_entry_KEY read through Invoice_Office becomes invoice_office_KEY and
		// also marks the special child.
		var specialChild = SpecialChild.None;
		if (tableNameTag != tableNameFromRowVariable)
		{
			if (columnName == EngagementTemplateEntity.EngagementTemplateKey
				&& tableNameFromRowVariable == "Engagement")
			{
				columnName = EngagementEntity.EngagementKey;
			}
			else if (columnName == InteractionEntity.InteractionKey
				&& tableNameFromRowVariable == "Interaction_Phone_Number")
			{
				columnName = "interaction_phone_number_KEY";
			}
			else if (columnName == "ledger_entry_KEY"
				&& tableNameFromRowVariable == "Invoice")
			{
				columnName = "invoice_KEY";
			}
			else if (columnName == "ledger_entry_KEY"
				&& tableNameFromRowVariable == "Invoice_Office")
			{
				columnName = "invoice_office_KEY";
				specialChild = SpecialChild.LedgerEntryInvoiceOffice;
			}
			else if (columnName == ScheduleItemEntity.ScheduleItemKey
				&& tableNameFromRowVariable == "Project")
			{
				columnName = ProjectEntity.ProjectKey;
			}
			else if (columnName == ScheduleItemEntity.ScheduleItemKey
				&& tableNameFromRowVariable == "Task")
			{
				columnName = TaskEntity.TaskKey;
			}
		}

		// A node is built for the lookup table only to learn the key that the real child node
		// carries, after any special-child adjustment. The children are then forced into existence
		// so that key can be tested.
		var keyColumnInfo = KeyColumnInfo.GetKeyColumnInfo(columnName);
		if (keyColumnInfo != null)
		{
			var lookupTableNode = DesignerDragDropTreePanel.CreateChildTableNode(tableNode, null, keyColumnInfo.TableName, keyColumnInfo.ColumnAlias);
			AdjustSpecialChildNodeKey(lookupTableNode, String.Empty, specialChild);
			ForceChildTableNodeCreation(tableNode);

			if (tableNode.Nodes.Exists(lookupTableNode.Key))
			{
				// The recursion drops this row variable and continues from the lookup child. A
				// null result falls through to the final null instead of trying the single-column
				// case.
				var formulaNode = GetFormulaNode(tableNode.Nodes[lookupTableNode.Key], formula, rowVariableParameters);
				if (formulaNode != null)
				{
					return formulaNode;
				}
			}
			else if (EntityUtility.IsSingleColumnEntity(EntityUtility.GetEntity(keyColumnInfo.TableName, tableNode)))
			{
				var lookupKey = PracticeFormulaUtility.StripBrackets(formula);
				if (tableNode.Nodes.Exists(lookupKey))
				{
					return tableNode.Nodes[lookupKey];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Only the first Custom_Field child that has children is searched; null when there is none.
	/// </summary>
	private static UltraTreeNode SearchCustomFieldTableNode(UltraTreeNode tableNode, string formula, bool searchAllNodes = false)
	{
		ForceChildTableNodeCreation(tableNode);

		foreach (var treeNode in tableNode.Nodes)
		{
			if (treeNode.HasNodes && (string)treeNode.Tag == "Custom_Field")
			{
				return GetNodeByFormula(treeNode, formula, searchAllNodes);
			}
		}

		return null;
	}

	/// <summary>
	/// Flag priority is address, then e-mail, then phone. Returns true as soon as the chosen child
	/// table exists, even when no column in it matches and formulaNode is null; returns false only
	/// when no flag is set or no such child exists.
	/// </summary>
	private static Boolean SearchedContactChildTableNode(UltraTreeNode tableNode, string formula, out UltraTreeNode formulaNode, Boolean isAddress, Boolean isEmail, Boolean isPhone)
	{
		var childTableName =
			isAddress ? TableName_ContactAddress :
			isEmail ? TableName_ContactEmail :
			isPhone ? TableName_ContactPhone :
			null;

		if (childTableName != null)
		{
			ForceChildTableNodeCreation(tableNode);

			foreach (var treeNode in tableNode.Nodes)
			{
				if (treeNode.HasNodes && (string)treeNode.Tag == childTableName)
				{
					var searchAllNodes = true;
					formulaNode = GetNodeByFormula(treeNode, formula, searchAllNodes);
					return true;
				}
			}
		}

		formulaNode = null;
		return false;
	}

	/// <summary>
	/// Description columns whose key starts with one of these prefixes get a Translate Terms
	/// formula as their data key. For example, the key "Referral Type description" becomes
	/// "[Translate Terms(Referral Type description)]". The same node is returned.
	/// </summary>
	private static UltraTreeNode ApplyTranslateTermsVariable(UltraTreeNode columnNode)
	{
		if (StringOrdinal.StartsWith(columnNode.Key, "Contact Type description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Interaction Type description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Office Grouping Type description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Project Generation Method description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Recurrence Generation Method description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Recurrence Method description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Referral Type description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Schedule Item Type description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Staff Assignment Method description") ||
			StringOrdinal.StartsWith(columnNode.Key, "Staff Grouping Type description"))
		{
			columnNode.DataKey = "[Translate Terms(" + columnNode.Key + ")]";
		}
		return columnNode;
	}

	#region Generate Captions
	public static partial class GenerateCaptions
	{
		/// <summary>
		/// Throws unless the lead-developer machine check passes. Captions are always generated and
		/// compared; files are written only when generateFiles is set and an entity's resources
		/// need replacing.
		/// </summary>
		public static void GenerateResourceFiles(Boolean generateFiles = false, Boolean alwaysOverwrite = false)
		{
			if (!PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine())
			{
				throw new InvalidOperationException();
			}

			var termInfo = new GenerateCaptionsTermInfo();

			var resourceTermCount = 0;
			var resourceDifferenceCount = 0;
			var differences = new List<String>();

			var regenerateList = new List<Object>();
			var generateList = new List<Object>();

			foreach (IEntity entity in EntityFactory.Instance.AllEntities)
			{
				var knownReportEntity = EntityUtility.IsKnownReportEntity(entity);
				// An entity unknown to reports that is single-column stops the run. One that does
				// not persist changes is skipped, so only known report entities and persisted
				// entities get captions.
				if (!knownReportEntity && EntityUtility.IsSingleColumnEntity(entity))
				{
					throw new InvalidOperationException("IsSingleColumnEntity : " + entity.TableName);
				}
				else if (!knownReportEntity && !entity.PersistChanges)
				{
					continue;
				}

				var entityResources = new Dictionary<String, String>();

				// 1) create the table caption (single form)

				var tableName = entity.TableName;
				var tableCaption = ReplaceUnderscoresAndTranslateText(tableName);

				// 2) create the table caption (plural form)
				bool generateTableCaption =
					entity is ProductionAndBillingPostedEntity ||
					StringOrdinal.EndsWith(tableCaption, "Detail") ||
					StringOrdinal.EndsWith(tableCaption, "Staff") ||
					StringOrdinal.EndsWith(tableCaption, "Status") ||
					entity is BudgetGenerationEntity ||
					entity is ClientFinancialDataEntity ||
					entity is LedgerEntryTaxingAuthoritySummaryEntity ||
					entity is LostToEntity ||
					entity is ScheduleItemSeriesEntity ||
					entity is StandardTextEntity
					;
				String pluralTableCaption;
				// Listed entities and captions ending in Detail, Staff or Status keep the singular
				// form. Otherwise a final "y" becomes "ies" unless the caption ends in "day", a
				// final "s" takes "es", and anything else takes "s": "Category" gives
				// "Categories", "Holiday" gives "Holidays", "Class" gives "Classes".
				if (generateTableCaption)
				{
					pluralTableCaption = tableCaption;
				}
				else if (entity is ProjectTemplateDefinitionImportedEntity)
				{
					pluralTableCaption = tableCaption.Replace("Definition", "Definitions");
				}
				else if (StringOrdinal.EndsWith(tableCaption, "y") && !StringOrdinal.EndsWithIgnoreCase(tableCaption, "day"))
				{
					pluralTableCaption = tableCaption.Substring(0, tableCaption.Length - 1) + "ies";
				}
				else
				{
					pluralTableCaption = tableCaption + (StringOrdinal.EndsWith(tableCaption, "s") ? "es" : "s");
				}

				// Custom-term values may replace both captions, so they are passed by reference
				// before being stored.
				termInfo.UpdateResourceValues(ref tableCaption, ref pluralTableCaption);

				AddCaptionValue(entityResources, tableName, "_TableCaption", tableCaption);
				AddCaptionValue(entityResources, tableName, "_TableCaption_PLURAL", pluralTableCaption);

				// 3) enumerate all columns

				var isBillingWorksheet =
					entity is ProductionAndBillingPostedEntity ||
					entity is BillingWorksheetEntity ||
					entity is AccountsReceivableDetailEntity
					;

				// Carries the term value from one column to the next within the same entity
				// through the by-reference call below.
				var previousTermValue = (String)null;
				foreach (var column in entity.ColumnDescriptors)
				{
					String columnName = column.ColumnName;
					if (EntityUtility.ExcludeSystemFields(column, columnName))
					{
						continue;
					}

					if (isBillingWorksheet && EntityUtility.ExcludeFromFieldSelectionTree(entity, columnName))
					{
						continue;
					}

					// 3A) create columns

					String columnCaption = GetUIOverride(entity, columnName);
					if (columnCaption == null)
					{
						var sentenceCase = GetSentenceOrTitleCase(columnName);
						columnCaption = ReplaceUnderscoresAndTranslateText(sentenceCase);

						termInfo.UpdateResourceValues(ref columnCaption, ref previousTermValue);

						// The table caption is removed from the front of a column caption. For
						// example, table "Client" with column "Client Id" leaves "Id", which
						// becomes "ID". A double space after the caption stops the run instead.
						if (StringOrdinal.StartsWithIgnoreCase(columnCaption, tableCaption + ' '))
						{
							if (StringOrdinal.StartsWithIgnoreCase(columnCaption, tableCaption + "  "))
							{
								throw new InvalidOperationException();
							}

							// remove the TableCaption from the beginning of each Column
							columnCaption = columnCaption.Substring(tableCaption.Length + 1);
							columnCaption = (columnCaption == "Id") ? "ID" : columnCaption;
						}
						else if (columnName == entity.PrimaryKeyName && entity is BillingRateTypeEntity)
						{
							columnCaption = tableCaption + " Key";
						}
					}

					// 4) lower-case conjunctions and fix acronyms
					AddCaptionValue(entityResources, tableName, columnName, columnCaption
						.Replace(" As ", " as ")
						.Replace("Gl ", "GL ")
						.Replace(TableName_ContactEmail, "E-mail")
						.Replace(" By ", " by ")
						.Replace(" Id", " ID")
						.Replace(" For ", " for ")
						.Replace("Garrirel ", String.Empty)
						.Replace(" Of ", " of ")
						.Replace("Ip ", "IP ")
						.Replace(" Utc", " (UTC)")
						.Replace("Vat", "VAT")
						.Replace(" On ", " on ")
						.Replace("Wip", TableName_ClientWIP)
						.Replace("Ach ", "ACH ")
						.Replace("  ", " "));
				}

				// Contact entities get a detached node tagged "Contact", which serves only as the
				// lookup context for EntityUtility.GetEntity in the difference check below.
				UltraTreeNode syntheticContactNode =
					(entity is ContactEntity)
						? new UltraTreeNode { Tag = "Contact" }
						: null;

				var tableNode = syntheticContactNode;
				bool replaceResx = alwaysOverwrite;
				var currentResourceManager = ResourceManagers.GetManager("Captions." + tableName);
				var newEntityResources = new Dictionary<String, String>();

				foreach (var kvp in entityResources)
				{
					var key = kvp.Key;
					var generatedValue = kvp.Value;
					// Equal values are kept as generated. When an existing value differs, it
					// either goes into the difference log and the generated value is kept, or the
					// existing value is kept and counted. A key with no existing resource keeps
					// the generated value and forces replacement.
					var resourceValue = currentResourceManager.GetString(key, Formatter.CurrentUICulture);

					if (resourceValue != generatedValue)
					{
						if (resourceValue != null)
						{
							String resourceEntry = GetTableCaptionValue(tableName, key, resourceValue);

							if (!IsKnownNonReportResourceDifference(resourceEntry))
							{
								replaceResx = true;
							}

							var formatDifferenceRecord = false;
							if (knownReportEntity)
							{
								// Table captions are always logged. Column keys are logged only
								// when the column is shown in the tree and its lookup entity, if
								// any, resolves.
								var childRowVariableName = StringOrdinal.StartsWith(key, "_TableCaption") ? null : key;
								var keyColumnInfo = childRowVariableName == null ? null : KeyColumnInfo.GetKeyColumnInfo(childRowVariableName);
								if (childRowVariableName == null ||
									(!EntityUtility.ExcludeFromFieldSelectionTree(entity, childRowVariableName)
									&& (keyColumnInfo == null || EntityUtility.GetEntity(keyColumnInfo.TableName, tableNode) != null)))
								{
									// Log rows are fixed-width: table name in 28 characters, key
									// and old value in 42 each, then the new value. Differences
									// that vary only in letter case get a marker prefix.
									differences.Add(StringFormatter.Format(
										"{0}{1,-28}{2,-42}{3,-42}{4}",
										StringOrdinal.EqualsIgnoreCase(resourceValue, generatedValue) ? "***CASE ONLY: " : String.Empty,
										entity.TableName, key, resourceValue, generatedValue
										));
									formatDifferenceRecord = true;
								}
							}

							if (!formatDifferenceRecord)
							{
								++resourceDifferenceCount;
								generatedValue = resourceValue;
							}
						}

						if (resourceValue != generatedValue)
						{
							replaceResx = true;
						}
					}

					++resourceTermCount;
					newEntityResources.Add(key, generatedValue);
				}

				if (generateFiles)
				{
					if (replaceResx)
					{
						// check for any descriptions that appear to be mistakes
						var existingResourceSet = currentResourceManager.GetResourceSet(Formatter.CurrentUICulture, createIfNotExists: true, tryParents: true);
						// Existing entries that were not generated are carried into the new file
						// after two checks. Any value containing "key" in any case stops the run,
						// and so does a '>' followed by a character other than a space: "A>B"
						// fails, while "A> B" and a trailing '>' pass.
						foreach (var row in existingResourceSet.Cast<System.Collections.DictionaryEntry>())
						{
							String key = InvariantCulture.ToString(row.Key);
							if (newEntityResources.ContainsKey(key))
							{
								continue;
							}

							String value = InvariantCulture.ToString(row.Value);
							newEntityResources.Add(key, value);

							String logValue = GetTableCaptionValue(tableName, key, value);

							if (StringOrdinal.ContainsIgnoreCase(value, "key"))
							{
								throw new InvalidOperationException("remove key : " + logValue);
							}

							for (int i = 0; i < value.Length; ++i)
							{
								if (value[i] == '>' && ((i + 1) < value.Length) && value[i + 1] != ' ')
								{
									throw new InvalidOperationException("add space : " + logValue);
								}
							}
						}

						var fileName = @"C:\TFS\PracticeCS\DEV\TelveTro.PracticeSchema.Resources\Captions\" + tableName + ".resx";
						// Whether the file already existed decides if the table name goes to the
						// regenerate list or the generate list.
						var deleteAndReplace = System.IO.File.Exists(fileName);
						if (deleteAndReplace)
						{
							if (generateFiles | alwaysOverwrite)
							{
								throw new InvalidOperationException("Preserve all of the CustomVariable and ReportOptionFormula comments.");
							}
							else
							{
								try
								{
									System.IO.File.Delete(fileName);
								}
								catch (System.SystemException)
								{ }
							}
						}

						if (!System.IO.File.Exists(fileName))
						{
							// The new file starts as a copy of the header template. OpenWrite does
							// not truncate, so writing starts over the final "</root>", which must
							// be the template's last bytes.
							System.IO.File.Copy(@"C:\TFS\PracticeCS\DEV\TelveTro.PracticeSchema.Resources\Captions\__TempCopyHeader.resx", fileName);
							using (var fs = System.IO.File.OpenWrite(fileName))
							using (var sw = new System.IO.StreamWriter(fs))
							{
								fs.Position = fs.Length - "</root>".Length;

								foreach (var kvp in newEntityResources)
								{
									// "&" is escaped first so that the entities added for "<" and
									// ">" are not escaped again; "A<B" becomes "A&lt;B".
									var newValue = kvp.Value
										.Replace("&", "&amp;")
										.Replace("<", "&lt;")
										.Replace(">", "&gt;")
										;
									sw.WriteLine("  <data name=\"{0}\" xml:space=\"preserve\">", kvp.Key);
									sw.WriteLine("    <value>{0}</value>", newValue);
									sw.WriteLine("  </data>");
								}

								// The closing tag is written again after the new entries,
								// restoring the XML that the positioned write overwrote.
								sw.Write("</root>");
							}

							if (deleteAndReplace)
							{
								regenerateList.Add(tableName);
							}
							else
							{
								generateList.Add(tableName);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks a caption before storing it and throws on term tags such as &lt;&lt; &gt;&gt;, an
		/// interaction note tag, a trailing staff term or "units" without "Hours/Units". The last
		/// two allow only the exact table, key and value strings listed.
		/// </summary>
		private static void AddCaptionValue(
				Dictionary<String, String> entityResources,
				String tableName, String captionKey, String captionValue
			)
		{
			var logValue = GetTableCaptionValue(tableName, captionKey, captionValue);

			if (captionValue.Contains("<<") || captionValue.Contains(">>"))
			{
				throw new InvalidOperationException("<< || >> : " + logValue);
			}
			else if (captionValue.Contains("<InteractionNote>") || captionValue.Contains("<InteractionNotes>"))
			{
				throw new InvalidOperationException("CustomTerm.InteractionNote : " + logValue);
			}
			else if ((StringOrdinal.EndsWith(captionValue, " <Staff>") || StringOrdinal.EndsWith(captionValue, " <Staffs>")) &&
				(logValue != "Client.referred_by__staff_KEY.Referred by <Staff>" &&
				logValue != "Custom_Portlet.private__staff_KEY.Private <Staff>" &&
				logValue != "Engagement.recurring_bill__staff_KEY.Recurring Bill <Staff>" &&
				logValue != "Firm.create_portals_for_new_staff.Create Portals for New <Staff>" &&
				logValue != "Interaction.of__staff_KEY.Of <Staff>" &&
				logValue != "Link.create__staff_KEY.Create <Staff>" &&
				logValue != "Monitored_Event_Action.email_staff.E-mail <Staff>" &&
				logValue != "Print_Option.fcs__staff_KEY.<FileCabinet_CS> <Staff>" &&
				logValue != "Restricted_Clearance_Staff._TableCaption.Restricted Clearance <Staff>" &&
				logValue != "Restricted_Clearance_Staff._TableCaption_PLURAL.Restricted Clearance <Staffs>" &&
				logValue != "Staff_Benefit.active__staff_KEY.Active <Staff>" &&
				logValue != "Staff_Billing_Rate.staff_rate_table__staff_KEY.<Staff> Rate Table <Staff>"
				))
			{
				throw new InvalidOperationException("CustomTerm.Staff : " + logValue);
			}
			else if (StringOrdinal.ContainsIgnoreCase(captionValue, "units") && !StringOrdinal.ContainsIgnoreCase(captionValue, "Hours/Units")
				&& logValue != "Billing_Decision_Collection.expense_units_collected.Expense Units Collected")
			{
				throw new InvalidOperationException("Hours/Units : " + logValue);
			}

			// Dictionary.Add throws on a duplicate key, so two captions producing the same key
			// stop the run.
			entityResources.Add(captionKey, captionValue);
		}
	}
	#endregion // Generate Captions
}
}
