/*
 * Adds extra child nodes to the report designer's field selection tree. FormulaUtility adds custom
 * formula variable nodes by handing CustomVariableAttribute.AddTreeNodes a data type and a
 * callback; the callback adds one node from a resource name and a parameter format. Three
 * pseudo-entity classes each wrap a fixed subset of ScheduleItemEntity columns in a non-persisted
 * EntityBase. This lets those columns appear as their own named subnode under a table node, and
 * their ContainsField methods tell callers whether a column belongs to that subnode. KeyColumnInfo
 * splits a column name ending in "_KEY" into an alias and a source table name.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using Infragistics.Win.UltraWinTree;

namespace TelveTro.Practice.Reports.Design {
    public partial class DesignerFieldSelectionTree {
        //----------
        private static partial class FormulaUtility {
            /// <summary>
            /// Only invoice and ledger entry tables get report option formulas, and both get string
            /// variables only; any other entity type adds no nodes.
            /// </summary>
            internal static void AddReportOptionFormulas(UltraTreeNode tableNode, IEntity tableEntity) {
                if (tableEntity is InvoiceEntity) {
                    AddStringVariableNodes<InvoiceStringDataVariable>(tableNode);
                } else if (tableEntity is LedgerEntryEntity) {
                    AddStringVariableNodes<LedgerEntryStringDataVariable>(tableNode);
                }
            }

            /// <summary>
            /// The data type passed to AddTreeNodes and the node helper used in the callback must
            /// agree, here Date with AddDateVariableNode. A null showInTree is forwarded unchanged,
            /// and no entity is passed.
            /// </summary>
            private static void AddDateVariableNodes<T>(UltraTreeNode tableNode,
                    ShowInTree? showInTree = null) {
                var dataType = CustomFormulaDataType.Date;
                Action<string, string> action = (resourceName, parameterFormat) => {
                    AddDateVariableNode(tableNode, resourceName, parameterFormat);
                };
                CustomVariableAttribute.AddTreeNodes<T>(dataType, showInTree, null, action);
            }

            /// <summary>
            /// Pairs the Numeric data type with AddDecimalVariableNode, whose fourth argument is
            /// always passed as null here.
            /// </summary>
            private static void AddDecimalVariableNodes<T>(UltraTreeNode tableNode,
                    ShowInTree? showInTree = null) {
                var dataType = CustomFormulaDataType.Numeric;
                Action<string, string> action = (resourceName, parameterFormat) => {
                    AddDecimalVariableNode(tableNode, resourceName, parameterFormat, null);
                };
                CustomVariableAttribute.AddTreeNodes<T>(dataType, showInTree, null, action);
            }

            /// <summary>
            /// Pairs the String data type with AddStringVariableNode; the type argument T selects
            /// which variable class AddTreeNodes reads.
            /// </summary>
            private static void AddStringVariableNodes<T>(UltraTreeNode tableNode,
                    ShowInTree? showInTree = null) {
                var dataType = CustomFormulaDataType.String;
                Action<string, string> action = (resourceName, parameterFormat) => {
                    AddStringVariableNode(tableNode, resourceName, parameterFormat);
                };
                CustomVariableAttribute.AddTreeNodes<T>(dataType, showInTree, null, action);
            }

            /// <summary>
            /// Unlike the generic helpers, this passes the entity through to AddTreeNodes, and
            /// showInTree is always null.
            /// </summary>
            private static void AddVariableTextVariableNodes(UltraTreeNode tableNode,
                    IEntity entity) {
                const CustomFormulaDataType dataType = CustomFormulaDataType.String;
                ShowInTree? showInTree = null;
                Action<string, string> action = (resourceName, parameterFormat) => {
                    AddStringVariableNode(tableNode, resourceName, parameterFormat);
                };
                CustomVariableAttribute.AddTreeNodes<VariableTextVariable>(dataType, showInTree, entity, action);
            }
        }

        //----------
        private static class EducationCoursePseudoEntity {
            /// <summary>
            /// Shared by the entity's TableName override and kept internal so code outside this
            /// class can recognise the pseudo table by name.
            /// </summary>
            internal const string _TableName = "Education_Course";

            /// <summary>
            /// Read-only view over five ScheduleItemEntity columns; PersistChanges is false, so it
            /// only serves to group those columns in the tree.
            /// </summary>
            [SchemaDescription(@"")]
            private class EducationCourseEntity : EntityBase {
                private static DataColumnDescriptorCollection _columnDescriptors;
                public override string TableName => EducationCoursePseudoEntity._TableName;
                public override bool PersistChanges => false;
                public override DataColumnDescriptorCollection ColumnDescriptors => _ColumnDescriptors;

                /// <summary>
                /// Built on the first get and cached in the static field, so every instance and
                /// ContainsField see the same collection; the new modifier hides a base member of
                /// the same name.
                /// </summary>
                internal static new DataColumnDescriptorCollection _ColumnDescriptors {
                    get {
                        if (_columnDescriptors == null) {
                            _columnDescriptors = new DataColumnDescriptorCollection(new[] {
                                ScheduleItemEntity.EducationSponsorKey,
                                ScheduleItemEntity.EducationDeliveryFormatKey,
                                ScheduleItemEntity.Location,
                                ScheduleItemEntity.Instructor,
                                ScheduleItemEntity.Cost
                            });
                        }
                        return _columnDescriptors;
                    }
                }
            }

            /// <summary>
            /// The class is static, so the tree instance arrives as THIS. The entity is created
            /// first because the pseudo-entity node is given it. Column nodes are then added under
            /// that node, and the node is labelled with the singular glossary term for a course.
            /// </summary>
            internal static void AddSpecialSubnode(UltraTreeNode tableNode, DesignerFieldSelectionTree THIS) {
                var enitity = new EducationCourseEntity();
                var text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Course).Singular;
                var specialNode = DesignerDragDropTreePanel.AddPseudoEntityNode(tableNode, text, enitity);
                THIS.AddColumnNodes(specialNode, enitity);
            }

            /// <summary>
            /// True only for the five columns listed in the descriptor collection, matched by
            /// column name.
            /// </summary>
            internal static bool ContainsField(string columnName) {
                return EducationCourseEntity._ColumnDescriptors.Contains(columnName);
            }
        }

        //----------
        private static class ScheduledBenefitPseudoEntity {
            internal const string _TableName = "Scheduled_Benefit";

            [SchemaDescription(@"")]
            private class ScheduledBenefitEntity : EntityBase {
                /// <summary>
                /// Lazily filled by _ColumnDescriptors and shared by all instances of this pseudo
                /// entity.
                /// </summary>
                private static DataColumnDescriptorCollection _columnDescriptors;
                public override string TableName => ScheduledBenefitPseudoEntity._TableName;
                public override bool PersistChanges => false;
                public override DataColumnDescriptorCollection ColumnDescriptors => _ColumnDescriptors;

                internal static new DataColumnDescriptorCollection _ColumnDescriptors {
                    get {
                        if (_columnDescriptors == null) {
                            _columnDescriptors = new DataColumnDescriptorCollection(new[] {
                                ScheduleItemEntity.BenefitKey,
                                ScheduleItemEntity.ScheduledBenefitStatusKey,
                                ScheduleItemEntity.ApprovedStaffKey,
                                ScheduleItemEntity.ApprovedDate
                            });
                        }
                        return _columnDescriptors;
                    }
                }
            }

            /// <summary>
            /// Same sequence as the course subnode, but uses the benefit glossary term and the four
            /// benefit columns.
            /// </summary>
            internal static void AddSpecialSubnode(UltraTreeNode tableNode, DesignerFieldSelectionTree THIS) {
                var enitity = new ScheduledBenefitEntity();
                var text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Singular;
                var specialNode = DesignerDragDropTreePanel.AddPseudoEntityNode(tableNode, text, enitity);
                THIS.AddColumnNodes(specialNode, enitity);
            }

            /// <summary>
            /// True only for the four benefit columns.
            /// </summary>
            internal static bool ContainsField(string columnName) {
                return ScheduledBenefitEntity._ColumnDescriptors.Contains(columnName);
            }
        }

        //----------
        private static class ScheduledPhoneCallPseudoEntity {
            internal const string _TableName = "Scheduled_Phone_Call";

            [SchemaDescription(@"")]
            private class ScheduledPhoneCallEntity : EntityBase {
                /// <summary>
                /// Lazily filled by _ColumnDescriptors and shared by all instances of this pseudo
                /// entity.
                /// </summary>
                private static DataColumnDescriptorCollection _columnDescriptors;
                public override string TableName => ScheduledPhoneCallPseudoEntity._TableName;
                public override bool PersistChanges => false;
                public override DataColumnDescriptorCollection ColumnDescriptors => _ColumnDescriptors;

                internal static new DataColumnDescriptorCollection _ColumnDescriptors {
                    get {
                        if (_columnDescriptors == null) {
                            _columnDescriptors = new DataColumnDescriptorCollection(new[] {
                                ScheduleItemEntity.ScheduledPhoneCallStatusKey,
                                ScheduleItemEntity.WithContactKey,
                                ScheduleItemEntity.OfContactKey
                            });
                        }
                        return _columnDescriptors;
                    }
                }
            }

            /// <summary>
            /// Same sequence as the other subnodes, labelled with the singular glossary term for a
            /// call.
            /// </summary>
            internal static void AddSpecialSubnode(UltraTreeNode tableNode, DesignerFieldSelectionTree THIS) {
                var enitity = new ScheduledPhoneCallEntity();
                var text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Call).Singular;
                var specialNode = DesignerDragDropTreePanel.AddPseudoEntityNode(tableNode, text, enitity);
                THIS.AddColumnNodes(specialNode, enitity);
            }

            /// <summary>
            /// True only for the three phone call columns.
            /// </summary>
            internal static bool ContainsField(string columnName) {
                return ScheduledPhoneCallEntity._ColumnDescriptors.Contains(columnName);
            }
        }

        //----------
        private class KeyColumnInfo {
            internal string ColumnAlias { get; private set; }
            internal string TableName { get; private set; }

            /// <summary>
            /// Returns null when the name does not end in "_KEY". For example, "OWNER__STAFF_KEY"
            /// gives the alias "OWNER__STAFF"; the last "__" is at position 5, so the table name is
            /// the text from position 7, "STAFF". "STAFF_KEY" has no separator, so both the alias
            /// and the table name are "STAFF".
            /// </summary>
            internal static KeyColumnInfo GetKeyColumnInfo(string columnName) {
                const string _Suffix = "_KEY";
                const string _Seperator = "__";
                if (StringOrdinal.EndsWith(columnName, _Suffix)) {
                    // Strip "_KEY" off the end to get the column alias
                    var columnAlias = columnName.Substring(0, columnName.Length - _Suffix.Length);

                    // If the alias contains "__" (aliased fields are formed with a pattern of "{alias}__{column name}")
                    // then get the source table name from this
                    int pos = StringOrdinal.LastIndexOf(columnAlias, _Seperator);
                    // LastIndexOf is used so that, when an alias holds more than one "__", only
                    // the text after the final one becomes the table name.
                    var tableName = pos < 0
                        ? columnAlias
                        : columnAlias.Substring(pos + _Seperator.Length);

                    return new KeyColumnInfo {
                        ColumnAlias = columnAlias,
                        TableName = tableName
                    };
                }
                return null;
            }
        }

        // ReSharper disable once UnusedMember.Local
        [Flags]
        private enum SpecialChild {
            /// <summary>
            /// Values are distinct powers of two, so under [Flags] they can be combined with
            /// bitwise OR; None, zero, means no special child.
            /// </summary>
            None = 0,
            LedgerEntryInvoiceOffice = 1,
            RowTypeCustomField = 2
        }
    }
}
