/*
 * Builds the nodes of the report designer's field selection tree: tables, columns, variables,
 * formulas and charts. AddColumnNodes walks an entity's column descriptors. Plain columns become
 * typed leaf nodes. Key columns become child table nodes: the target's column is flattened into
 * the current node when the target entity has a single column, and otherwise an unexpanded node
 * with a placeholder child is added. The ShouldAddChildTableNode overloads and
 * ShouldAddChildTableNodeIfNotCircular stop a child table from repeating an ancestor. Variable and
 * formula helpers build a bracketed formula from a table name, a resource name, a parameter
 * pattern and a key node's key. Chart and formula nodes come from presenter rows loaded for the
 * layout's primary table.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
{
    public partial class DesignerFieldSelectionTree : DesignerDragDropTreePanel, ITranslator
    {
        #region Methods (21)

        // Public Methods (0)
        // Protected Methods (0)

        // Private Methods (21)

        private void AddColumnNodes([NotNull] UltraTreeNode tableNode, [NotNull] IEntity tableEntity,
            UltraTreeNode parentNodeForSingleColumnEntity = null)
        {
            // The three checks run before any node is touched, so a bad call fails without leaving
            // a half-filled table node.
            if (tableNode == null)
            {
                throw new ArgumentNullException("tableNode");
            }

            if (tableEntity == null)
            {
                throw new ArgumentNullException("tableEntity");
            }

            if (tableEntity.ColumnDescriptors == null)
            {
                throw new ArgumentException("tableEntity.ColumnDescriptors == null");
            }

            var formatter = Formatter.CurrentUICulture;
            // Each descriptor is tested in turn; a column that passes becomes either a leaf node
            // or, when it is a key column, a child table node.
            foreach (DataColumnDescriptor columnDescriptor in (ReadOnlyCollection<DataColumnDescriptor>)tableEntity.ColumnDescriptors)
            {
                string columnName = columnDescriptor.ColumnName;
                // The exclusion tests short-circuit: the first one that matches skips the column,
                // and the later tests are not evaluated for it.
                if (EntityUtility.ExcludeSystemFields(columnDescriptor, columnName) ||
                    // ... are not in the database ...
                    EntityUtility.ExcludePseudoEntityFields(tableEntity, columnName) ||
                    // ... exclusions defined in the entity against being added to the field selection tree ...
                    EntityUtility.ExcludeFromFieldSelectionTree(tableEntity, columnName) ||
                    // ... exclusions defined in the entity against being used for report generator tests ...
                    EntityUtility.ExcludeFromReportGeneratorTests(tableEntity, columnName))
                {
                    continue;
                }
                // The table name is read from the table node's Tag, so every table node passed
                // here must carry its table name as a string Tag.
                var nodeTextBase = formatter.GetCaption((string)tableNode.Tag, columnName);
                // A null result marks an ordinary data column; a non-null result means the column
                // links to another table and gets a child table node instead of a leaf.
                KeyColumnInfo keyColumnInfo = KeyColumnInfo.GetKeyColumnInfo(columnName);
                if (keyColumnInfo == null)
                {
                    // Date is tested before numeric, and anything else falls back to String; the
                    // chosen type is stored on the leaf node.
                    CustomFormulaDataType dataType =
                        columnDescriptor.IsDateDataType() ? CustomFormulaDataType.Date
                            : columnDescriptor.IsNumericDataType() ? CustomFormulaDataType.Numeric
                                : CustomFormulaDataType.String;
                    if (parentNodeForSingleColumnEntity != null)
                    {
                        // The caption is prefixed with the child node's text. For a child node
                        // "Office" and a column caption "Name", the flattened leaf reads "office
                        // name".
                        nodeTextBase = InvariantCulture.ToLower(tableNode.Text + " " + nodeTextBase);
                        UltraTreeNode columnNode = CreateColumnNode(tableNode, nodeTextBase, dataType, columnName);

                        // Returning here adds only the first non-excluded plain column to the
                        // parent node. It also skips the formula additions at the end for this
                        // single-column entity.
                        parentNodeForSingleColumnEntity.Nodes.Add(ApplyTranslateTermsVariable(columnNode));
                        return;
                    }
                    else
                    {
                        AddColumnNode(tableNode, InvariantCulture.ToLower(nodeTextBase), dataType, columnName);
                    }
                }
                else
                {
                    // The entity is looked up by the key's table name, with the tree node passed
                    // along. A null result simply produces no node for this key column.
                    IEntity tableEntityForKeyColumn =
                        EntityUtility.GetEntity(keyColumnInfo.TableName, tableNode);
                    if (tableEntityForKeyColumn != null)
                    {
                        string childTableText = nodeTextBase;
                        // A key column that points back to its own table takes the second branch,
                        // where ancestors are compared by displayed text instead of by entity
                        // type.
                        var entityHasAnotherName = tableEntityForKeyColumn.TableName != tableEntity.TableName;
                        // For a self-reference, the starting flag is false when the key's table
                        // name equals its alias, so no child node is added. Otherwise
                        // ShouldAddChildTableNode walks the ancestors for a node with the same
                        // caption.
                        var addChildNode = entityHasAnotherName
                                               ? ShouldAddChildTableNodeIfNotCircular(tableNode,
                                                                                      tableEntity,
                                                                                      tableEntityForKeyColumn)
                                               : ShouldAddChildTableNode(tableNode,
                                                                                  childTableText,
                                                                                  keyColumnInfo.TableName !=
                                                                                  keyColumnInfo.ColumnAlias);
                        if (addChildNode)
                        {
                            // A single-column target gets a real child node, and its column is
                            // then added back under the current node by the recursion. Any wider
                            // target stays unexpanded until it is opened.
                            if (EntityUtility.IsSingleColumnEntity(tableEntityForKeyColumn))
                            {
                                UltraTreeNode columnNode = CreateChildTableNode(tableNode,
                                                                                childTableText,
                                                                                tableEntityForKeyColumn.TableName,
                                                                                keyColumnInfo.ColumnAlias);
                                AddColumnNodes(columnNode, tableEntityForKeyColumn, tableNode);
                            }
                            else
                            {
                                AddUnexpandedChildTableNode(tableNode,
                                                            childTableText,
                                                            tableEntityForKeyColumn.TableName,
                                                            keyColumnInfo.ColumnAlias);
                            }
                        }
                    }
                }
            }
            // These run only when the loop finished without the early return, so flattened
            // single-column entities get no formula nodes.
            FormulaUtility.AddCustomFieldFormulas(tableNode, tableEntity, this);
            FormulaUtility.AddReportVariableFormulas(tableNode, tableEntity, this);
            FormulaUtility.AddReportOptionFormulas(tableNode, tableEntity);
        }
        /// <summary>
        /// A null tableNode selects standard charts and a root node made on demand. A non-null node
        /// selects custom charts, which are added under that node.
        /// </summary>
        private void AddCustomChartNodes(UltraTreeNode tableNode)
        {
            // firstTableNode records the original null test and stays true after tableNode is
            // assigned below. The inner null check then makes sure the root node is created only
            // once.
            bool firstTableNode = tableNode == null;
            CustomChartType customChartType = firstTableNode ? CustomChartType.StandardChart : CustomChartType.CustomChart;
            // Charts are loaded for the layout's primary table each time this runs, and the
            // presenter's rows are read right after.
            _customChartPresenter.LoadCustomCharts(_customLayout.SourceData.PrimaryTable);
            foreach (DataRow customChartRow in _customChartPresenter.CustomChartRows)
            {
                // These direct casts throw InvalidCastException if the row holds DBNull for any of
                // these fields.
                int customChartKey = (int)customChartRow[Fields.CustomChartKey.Name];
                string description = (string)customChartRow[Fields.Description.Name];
                string chart = (string)customChartRow[Fields.Chart.Name];
                CustomChartType currentChartType = (CustomChartType)customChartRow[Fields.CustomChartTypeKey.Name];
                // Rows of the other chart type are skipped, so one call adds either standard or
                // custom charts, never both.
                if (currentChartType == customChartType)
                {
                    if (firstTableNode)
                    {
                        if (tableNode == null)
                        {
                            // The standard chart root is created lazily on the first matching row,
                            // so no empty root appears when there are no standard charts.
                            tableNode = AddRootTableNode(TelveTro.Practice.Controls.EnumCache.GetEnumDescription(CustomChartType.StandardChart), TableNameAndKey_StandardChart);
                        }
                        // For standard charts the stored description is replaced by a localized
                        // one looked up from the chart text.
                        description = Formatter.CurrentUICulture.GetStandardChartDescription(chart);
                    }
                    AddCustomChartNode(tableNode, description, currentChartType, customChartKey, chart);
                }
            }
        }

        /// <summary>
        /// Formulas are loaded for the layout's primary table. Every row becomes one leaf under
        /// tableNode, with no filtering by type.
        /// </summary>
        private void AddCustomFormulaNodes(UltraTreeNode tableNode)
        {
            _customFormulaPresenter.LoadCustomFormulas(_customLayout.SourceData.PrimaryTable);
            foreach (DataRow customFormulaRow in _customFormulaPresenter.CustomFormulaRows)
            {
                // Direct casts: a DBNull in any of these columns makes the cast throw.
                int customFormulaKey = (int)customFormulaRow[Fields.CustomFormulaKey.Name];
                string description = (string)customFormulaRow[Fields.Description.Name];
                string formula = (string)customFormulaRow[Fields.Formula.Name];
                CustomFormulaDataType dataType = (CustomFormulaDataType)customFormulaRow[Fields.CustomFormulaDataTypeKey.Name];
                AddCustomFormulaNode(tableNode, description, dataType, customFormulaKey, formula);
            }
        }
        private static void AddCustomChartNode(UltraTreeNode tableNode, string description,
            CustomChartType customChartType, int customChartKey, string chart)
        {
            // The integer key is turned into text with the invariant culture, so the node key does
            // not depend on the user's culture. For key 1234 it is always "1234", with no group
            // separator.
            var columnNode = CreateChartNode(tableNode,
                                                            description,
                                                            customChartType,
                                                            InvariantCulture.ToString(customChartKey),
                                                            chart);
            // The chart node is added directly to the table node's collection, which is why this
            // helper calls CreateChartNode rather than an Add helper.
            tableNode.Nodes.Add(columnNode);
        }
        private static void AddCustomFormulaNode(UltraTreeNode tableNode, string description,
    CustomFormulaDataType dataType, int customFormulaKey, string formula)
        {
            // The formula key becomes the node alias as invariant text, and the stored formula
            // text is passed as the node's formula.
            AddColumnNode(tableNode,
                                                  description,
                                                  dataType,
                                                  InvariantCulture.ToString(customFormulaKey),
                                                  formula);
        }
        /// <summary>
        /// Walks from parentNode up through every ancestor, starting with parentNode itself. It
        /// stops as soon as the flag turns false. A false flag on entry returns false without
        /// looking at any node.
        /// </summary>
        private static bool ShouldAddChildTableNode(UltraTreeNode parentNode,
            string childTableText,
            bool addChildNode)
        {
            for (; parentNode != null && addChildNode; parentNode = parentNode.Parent)
            {
                // Text is compared exactly and by case. A tree Client > Invoice with
                // childTableText "Client" returns false when the walk reaches the Client node.
                addChildNode = childTableText != parentNode.Text;
            }
            return addChildNode;
        }

        /// <summary>
        /// Only the immediate parent is checked, by its Tag. For Invoice &gt; Ledger_Entry, adding
        /// "Invoice" under the Ledger_Entry node returns false, while a root node always returns
        /// true.
        /// </summary>
        private static bool ShouldAddChildTableNode([NotNull] UltraTreeNode tableNode,
            [NotNull] string childTableName)
        {
            var parentNode = tableNode.Parent;
            var result = parentNode == null || (string)parentNode.Tag != childTableName ;
            return result;
        }

        private static bool ShouldAddChildTableNodeIfNotCircular([NotNull] UltraTreeNode tableNode,
            [NotNull] IEntity tableEntity,
            [NotNull] IEntity childEntity)
        {
            // Since && binds tighter than ||, any entity pair not listed gives true straight away.
            // Only three pairs fall back to the parent-Tag check: EngagementTemplate under
            // Engagement, LedgerEntry under Invoice, and ScheduleItem under Project or Task.
            var result = (!(childEntity is EngagementTemplateEntity) || !(tableEntity is EngagementEntity)) &&
                   (!(childEntity is LedgerEntryEntity) || !(tableEntity is InvoiceEntity)) &&
                   (!(childEntity is ScheduleItemEntity) || (!(tableEntity is ProjectEntity) &&
                                                             !(tableEntity is TaskEntity))) ||
                   ShouldAddChildTableNode(tableNode,
                                                    childEntity.TableName);

            return result;
        }

        /// <summary>
        /// Both table names must pass the parent check, or neither node is added. A null second
        /// name means only the first is checked and added.
        /// </summary>
        private static void AddUnexpandedChildTableNodesIfNotCircular([NotNull] UltraTreeNode tableNode,
            [NotNull] string childTableName1,
            [CanBeNull] string childTableName2 = null)
        {
            if (ShouldAddChildTableNode(tableNode, childTableName1) &&
                (childTableName2 == null ||
                 ShouldAddChildTableNode(tableNode, childTableName2)))
            {
                AddUnexpandedChildTableNode(tableNode, childTableName1);
                if (childTableName2 != null)
                {
                    AddUnexpandedChildTableNode(tableNode, childTableName2);
                }
            }
        }

        /// <summary>
        /// The displayed text is the caption for the table name, and the alias is the lower-cased
        /// table name.
        /// </summary>
        private static void AddUnexpandedChildTableNode([NotNull] UltraTreeNode tableNode,
                                                        [NotNull] string childTableName)
        {
            var childTableText = Formatter.CurrentUICulture.GetCaption(childTableName);
            AddUnexpandedChildTableNode(tableNode,
                                        childTableText,
                                        childTableName,
                                        InvariantCulture.ToLower(childTableName));
        }

        private static void AddUnexpandedChildTableNode(UltraTreeNode tableNode,
                                                        string childTableText,
                                                        string childTableName,
                                                        string columnAlias,
                                                        SpecialChild specialChild = SpecialChild.None)
        {
            // The node is added through AddChildTableNode first. Its key is then adjusted, and the
            // placeholder below is built from that adjusted key.
            var childNode = AddChildTableNode(tableNode,
                                                               childTableText,
                                                               childTableName,
                                                               columnAlias);
            AdjustSpecialChildNodeKey(childNode,
                                                  columnAlias,
                                                  specialChild);
            // The unexpanded node gets one placeholder child. Its text is the node key followed by
            // "...", for example "office..." for key "office".
            childNode.Nodes.Add(childNode.Key + "...");
        }

        /// <summary>
        /// Any SpecialChild value other than the two tested here leaves the key unchanged.
        /// </summary>
        private static void AdjustSpecialChildNodeKey(UltraTreeNode childNode,
            string columnAlias,
            SpecialChild specialChild)
        {
            if (specialChild == SpecialChild.RowTypeCustomField)
            {
                // For row-type custom fields, the key is replaced outright by the column alias.
                childNode.Key = columnAlias;
            }
            else if (specialChild == SpecialChild.LedgerEntryInvoiceOffice)
            {
                // The existing key is wrapped. A key k becomes "Invoice Office office(k)".
                childNode.Key = StringFormatter.Format("Invoice Office office({0})", childNode.Key);
            }
        }

        /// <summary>
        /// Date variables are never flagged as database variables, so their captions keep their
        /// case.
        /// </summary>
        private static void AddDateVariableNode([NotNull] UltraTreeNode tableNode, [NotNull] string resourceName,
            [CanBeNull] string parameters = null, UltraTreeNode keyNode = null)
        {
            AddVariableFormulaNode(tableNode, resourceName, parameters, keyNode, false, false, CustomFormulaDataType.Date);
        }

        private static void AddDecimalVariableNode([NotNull] UltraTreeNode tableNode, [NotNull] string resourceName,
            [CanBeNull] string parameters = null, UltraTreeNode keyNode = null, bool isDatabaseVariable = false)
        {
            AddVariableFormulaNode(tableNode, resourceName, parameters, keyNode, isDatabaseVariable, false, CustomFormulaDataType.Numeric);
        }

        private static void AddStringVariableNode([NotNull] UltraTreeNode tableNode, [NotNull] string resourceName,
            [CanBeNull] string parameters = null, UltraTreeNode keyNode = null, bool isDatabaseVariable = false,
            bool isTableNodeResource = false)
        {
            AddVariableFormulaNode(tableNode, resourceName, parameters, keyNode, isDatabaseVariable, isTableNodeResource, CustomFormulaDataType.String);
        }

        private static void AddStringDatabaseVariableNode([NotNull] UltraTreeNode tableNode,
            [NotNull] string resourceName)
        {
            // Database string variables get lower-cased captions through the isDatabaseVariable
            // flag.
            AddStringVariableNode(tableNode, resourceName, isDatabaseVariable: true);
        }

        private static void AddVariableFormulaNode([NotNull] UltraTreeNode tableNode, [NotNull] string resourceName, [CanBeNull] string parameters, [CanBeNull] UltraTreeNode keyNode, bool isDatabaseVariable, bool isTableNodeResource, CustomFormulaDataType dataType)
        {
            // Without a separate key node, the table node supplies both the table name and the key
            // used in the formula.
            keyNode = keyNode ?? tableNode;
            // isTableNodeResource takes the caption's table name from tableNode even when a
            // different keyNode supplies the key.
            var tableName = (string)(isTableNodeResource ? tableNode.Tag : keyNode.Tag);
            var nodeText = Formatter.CurrentUICulture.GetCaption(tableName, resourceName);
            if (isDatabaseVariable)
            {
                nodeText = InvariantCulture.ToLower(nodeText);
            }

            // "Service_Charge_Past_Due" is the only resource whose formula is not prefixed with
            // the table name.
            var tableNameInFormula = resourceName == "Service_Charge_Past_Due" ? string.Empty : tableName + " ";
            var formula = ReplaceUnderscores(tableNameInFormula + resourceName);
            // When no parameters are given, the default "({0})" puts the key node's key in
            // parentheses after the formula name.
            AddVariableFormulaNode(tableNode, nodeText, resourceName, formula, parameters ?? "({0})", dataType, keyNode);
        }

        private static void AddVariableFormulaNode([NotNull] UltraTreeNode tableNode, [NotNull] string nodeText,
            [NotNull] string nodeAlias, [NotNull] string formula, [NotNull] string parameters, CustomFormulaDataType dataType, [NotNull] UltraTreeNode keyNode)
        {
            // The bracketed text becomes the format string for the second Format call, so {0}
            // inside parameters is filled with the key there. With formula "F" and parameters
            // "({0})" it gives "[F({0})]", then "[F(k)]" for key k.
            formula = StringFormatter.Format("[{0}{1}]", formula, parameters);
            var key = ReplaceUnderscores(keyNode.Key);
            AddColumnNode(tableNode, nodeText, dataType, nodeAlias, StringFormatter.Format(formula, key));
        }

        private static void AddDecimalFormulaNode([NotNull] UltraTreeNode tableNode, [NotNull] Func<CultureInfo, string> getNodeText, [NotNull] string nodeAlias,
            [NotNull] string formula, [NotNull] string parameters, [NotNull] UltraTreeNode keyNode)
        {
            // The text delegate receives the current UI culture, so callers can build
            // culture-dependent captions before the numeric node is added.
            var nodeText = getNodeText(Formatter.CurrentUICulture);
            AddDecimalFormulaNode(tableNode, nodeText, nodeAlias, formula, parameters, keyNode);
        }

        private static void AddDecimalFormulaNode([NotNull] UltraTreeNode tableNode, [NotNull] string nodeText,
            [NotNull] string nodeAlias, [NotNull] string formula, [NotNull] string parameters, [NotNull] UltraTreeNode keyNode)
        {
            AddVariableFormulaNode(tableNode, nodeText, nodeAlias, formula, parameters, CustomFormulaDataType.Numeric, keyNode);
        }

        /// <summary>
        /// Builds a line of the form "caption count = [countFormula(Key(keyName))]" for the
        /// layout's primary table.
        /// </summary>
        private static string GetRecordCountFormula(string countFormula, CustomReportLayout customLayout)
        {
            var tableName = customLayout.SourceData.PrimaryTable;
            // Known tables map to captions made of Singular Term placeholders. Any other table
            // falls back to its localized caption, which the test check below only accepts for
            // listed tables.
            var countCaption =
                tableName == TableName_ClientARActivity ? "[Singular Term(Activity)]"
                    : tableName == "Activity_Category" ? "[Singular Term(Activity)] [Singular Term(Activity:Category)]"
                        : tableName == "Client" ? "[Singular Term(Client)]"
                            : tableName == "Contact" ? "[Singular Term(Contact)]"
                                : tableName == "Department" ? "[Singular Term(Staff:Department)]"
                                    : tableName == "Engagement" ? "[Singular Term(Engagement)]"
                                        : tableName == "Engagement_Template" ? "[Singular Term(Engagement)] Template"
                                            : tableName == "Engagement_Type" ? "[Singular Term(Engagement)] [Singular Term(Engagement:Category)]"
                                                : tableName == "Entity" ? "[Singular Term(Client:Entity)]"
                                                    : tableName == "Interaction" ? "[Singular Term(Interaction)]"
                                                        : tableName == "Project" ? "[Singular Term(Schedule Item:Project)]"
                                                            : tableName == "Project_Template" ? "[Singular Term(Project)] Template"
                                                                : tableName == "Schedule_Item" ? "[Singular Term(Schedule Item)]"
                                                                    : tableName == "Staff" ? "[Singular Term(Staff)]"
                                                                        : tableName == "Staff_Benefit" ? "[Singular Term(Staff)] [Singular Term(Firm:Benefit)]"
                                                                            : tableName == "Staff_Benefit_Entry" ? "[Singular Term(Staff)] [Singular Term(Firm:Benefit)] Entry"
                                                                                : tableName == "Staff_Billing_Rate" ? "[Singular Term(Staff)] Billing Rate"
                                                                                    : tableName == "Staff_Education_Cost" ? "[Singular Term(Staff)] [Singular Term(Schedule Item:CPE Course)] Cost"
                                                                                        : tableName == "Staff_Education_Credit" ? "[Singular Term(Staff)] [Singular Term(Schedule Item:CPE Course)] Credit"
                                                                                            : tableName == "Staff_Level" ? "[Singular Term(Staff)] [Singular Term(Staff:Level)]"
                                                                                                : tableName == "Staff_Target" ? "[Singular Term(Staff)] Target"
                                                                                                    : tableName == "Task" ? "[Singular Term(Schedule Item:Project:Task)]"
                                                                                : Formatter.CurrentUICulture.GetCaption(tableName);
            // keyName starts as the table name run through ReplaceUnderscores. Two tables then get
            // a longer key expression.
            var keyName = ReplaceUnderscores(tableName);
            if (tableName == "Billing_Decision_Collection")
            {
                // The key name appears twice in the wrapped form. A key name b becomes "b
                // collection source  ledger entry(b)".
                keyName = StringFormatter.Format("{0} collection source  ledger entry({0})", keyName);
            }
            else if (tableName == "Staff_Target")
            {
                keyName = StringFormatter.Format("{0} staff({0})", keyName);
            }
            // These checks run only when test resources are required. They turn a missing caption
            // mapping or a missing row key into an exception.
            if (EntityExtensions.ResourceRequiredForTest)
            {
                if (!StringOrdinal.StartsWith(countCaption, "[Singular Term(") &&
                    tableName != "Accounts_Receivable_Detail" &&
                    tableName != "Billing_Decision" &&
                    tableName != "Billing_Decision_Collection" &&
                    tableName != "Billing_Decision_Taxing_Authority" &&
                    tableName != "Billing_Worksheet" &&
                    tableName != "Invoice" &&
                    tableName != "Ledger_Entry" &&
                    tableName != "Ledger_Entry_Application" &&
                    tableName != "Ledger_Entry_Taxing_Authority_Summary" &&
                    tableName != "Production_And_Billing_Posted" &&
                    tableName != "Schedule_Entry" &&
                    tableName != "Sheet_Entry" &&
                    tableName != "Standard_Text")
                {
                    throw new InvalidOperationException("countCaption");
                }
                // Key names ending in ")" pass, which covers the two wrapped forms above. Any
                // other table must have a non-empty primary key name.
                if (StringOrdinal.EndsWith(keyName, ")") == false &&
                    string.IsNullOrEmpty(EntityUtility.GetEntity(tableName, null).PrimaryKeyName))
                {
                    throw new InvalidOperationException("rowVariable");
                }
            }
            // For "Client" with countFormula "Count", the result is "[Singular Term(Client)] count
            // = [Count(Key(k))]", where k is ReplaceUnderscores("Client").
            return StringFormatter.Format("{0} count = [{1}(Key({2}))]", countCaption, countFormula, keyName);
        }
        #endregion Methods
    }
}
