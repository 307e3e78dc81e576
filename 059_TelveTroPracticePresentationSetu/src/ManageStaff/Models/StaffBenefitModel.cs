/*
 * Presents staff benefit rows as bindable models with per-column error reporting. FillSchema
 * builds an empty DataSet whose Staff_Benefit table holds both the entity's own columns and the
 * joined columns produced by GetStaffBenefitExpression, so rows loaded with that query have
 * columns to land in. CreateStaffBenefitModels then wraps each row in a model, and all the models
 * share one data service. Properties read and write the underlying row by column name.
 * GetDataPropertyName maps property names back to those column names so the IDataErrorInfo members
 * can find the errors stored on the row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.Models
{
    public class StaffBenefitModel : ModelBase, IValidateModel, IDataErrorInfo
    {
        /// <summary>
        /// The columns added after the entity schema carry the names that the query's joins and
        /// renames produce, for example staff__description and benefit_type__description, and the
        /// string-keyed properties below read those names.
        /// </summary>
        public static DataSet FillSchema()
        {
            // The invariant locale makes string comparison, sorting and filtering in these tables
            // independent of the current culture.
            DataSet data = new DataSet() {Locale = CultureInfo.InvariantCulture};
            StaffBenefitEntity.Instance.FillSchema(data, false);
            DataTable table = data.Tables["Staff_Benefit"];
            table.Columns.Add("staff__description", typeof (string));
            table.Columns.Add("staff_id", typeof (string));
            table.Columns.Add(ActivityEntity.ActivityKey, typeof(int));
            table.Columns.Add("activity__description", typeof (string));
            table.Columns.Add(BenefitEntity.BenefitTypeKey, typeof(int));
            table.Columns.Add(BenefitEntity.RecurrenceRule, typeof(string));
            table.Columns.Add(BenefitEntity.UseMaximumCarryover, typeof(bool));
            table.Columns.Add(BenefitEntity.MaximumCarryover, typeof(decimal));
            table.Columns.Add("benefit_type__description", typeof(string));
            return data;
        }

        /// <summary>
        /// The default query lists active staff benefits only.
        /// </summary>
        public static Expression GetDefaultExpression()
        {
            return GetStaffBenefitExpression(true);
        }
        /// <summary>
        /// Selects staff benefit columns, optionally limited to active rows. These are inner-joined
        /// to staff, benefit and benefit type, so a row that lacks any of those drops out. They are
        /// left-joined to accruable benefit and activity, so a benefit with no activity keeps its
        /// row. Each source's description field is renamed so they do not clash, and a null
        /// activity description is replaced by the StaffBenefitModel_CompTime resource string.
        /// </summary>
        public static Expression GetStaffBenefitExpression(bool activeOnly)
        {
            Expression expr = Entities.StaffBenefit.DropAllBut(
                    Fields.StaffBenefitKey,
                    Fields.StaffKey,
                    Fields.BenefitKey,
                    Fields.Active,
                    Fields.EffectiveDate,
                    Fields.Allowance,
                    Fields.BeginningBalance,
                    Fields.EarnedYtd,
                    Fields.UsedYtd,
                    Fields.BalanceYtd,
                    Fields.Remaining);

            if (activeOnly)
            {
                expr = expr.Restrict(Fields.Active == true);
            }
            expr = expr.Join(Entities.Staff.DropAllBut(
                    Fields.StaffKey,
                    Fields.StaffId,
                    Fields.Description,
                    Fields.StaffStatusKey).Rename(
                Fields.Description, new FieldReference("staff__description")), Fields.StaffKey)
                .LeftJoin(Entities.AccruableBenefit.DropAllBut(
                    Fields.BenefitKey,
                    Fields.ActivityKey), Fields.BenefitKey)
                .Join(Entities.Benefit.DropAllBut(
                    Fields.BenefitKey,
                    Fields.BenefitTypeKey,
                    Fields.RecurrenceRule,
                    Fields.UseMaximumCarryover,
                    Fields.MaximumCarryover), Fields.BenefitKey)
                .Join(Entities.BenefitType.DropAllBut(
                    Fields.BenefitTypeKey,
                    Fields.Description).Rename(Fields.Description, new FieldReference("benefit_type__description")), Fields.BenefitTypeKey)
                .LeftJoin(
                    Entities.Activity.DropAllBut(Fields.ActivityKey, Fields.Description).Rename(Fields.Description,
                        new FieldReference("activity__description")), Fields.ActivityKey)
                .Redefine(new FieldReference("activity__description"), Expression.Coalesce(new FieldReference("activity__description"),
                    Strings.StaffBenefitModel_CompTime));
            return expr;
        }

        public int StaffKey
        {
            get { return GetValue_Int("staff_KEY"); }
            set { SetValue_Int("staff_KEY", value); }
        }

        public string StaffId
        {
            get { return GetValue_String("staff_id"); }
            set { SetValue_String("staff_id", value); }
        }

        /// <summary>
        /// Despite its name, this holds the joined staff description column.
        /// </summary>
        public string Sort
        {
            get { return GetValue_String("staff__description"); }
            set { SetValue_String("staff__description", value); }
        }
        
        public int StaffBenefitKey
        {
            get { return GetValue_Int(StaffBenefitEntity.StaffBenefitKey); }
            set { SetValue_Int(StaffBenefitEntity.StaffBenefitKey, value); }
        }
        
        public int BenefitKey
        {
            get { return GetValue_Int(StaffBenefitEntity.BenefitKey); }
            set { SetValue_Int(StaffBenefitEntity.BenefitKey, value); }
        }
        
        public bool Active
        {
            get { return GetValue_Bool(StaffBenefitEntity.Active); }
            set { SetValue_Bool(StaffBenefitEntity.Active, value); }
        }
        
        /// <summary>
        /// Unlike the other values this is nullable, so an unset effective date stays distinct from
        /// a real date.
        /// </summary>
        public DateTime? EffectiveDate
        {
            get { return GetValue_NullableDateTime(StaffBenefitEntity.EffectiveDate); }
            set { SetValue_NullableDateTime(StaffBenefitEntity.EffectiveDate, value); }
        }
        
        public decimal Allowance
        {
            get { return GetValue_Decimal(StaffBenefitEntity.Allowance); }
            set { SetValue_Decimal(StaffBenefitEntity.Allowance, value); }
        }
        
        public decimal BeginningBalance
        {
            get { return GetValue_Decimal(StaffBenefitEntity.BeginningBalance); }
            set { SetValue_Decimal(StaffBenefitEntity.BeginningBalance, value); }
        }
        
        public decimal EarnedYTD
        {
            get { return GetValue_Decimal(StaffBenefitEntity.EarnedYtd); }
            set { SetValue_Decimal(StaffBenefitEntity.EarnedYtd, value); }
        }
        
        public decimal UsedYTD
        {
            get { return GetValue_Decimal(StaffBenefitEntity.UsedYtd); }
            set { SetValue_Decimal(StaffBenefitEntity.UsedYtd, value); }
        }
        
        public decimal BalanceYTD
        {
            get { return GetValue_Decimal(StaffBenefitEntity.BalanceYtd); }
            set { SetValue_Decimal(StaffBenefitEntity.BalanceYtd, value); }
        }
        /// <summary>
        /// This value comes from the left-joined accruable benefit table, so its column is null for
        /// benefits that have no activity.
        /// </summary>
        public int ActivityKey
        {
            get { return  GetValue_Int(AccruableBenefitEntity.ActivityKey); }
            set { SetValue_Decimal(AccruableBenefitEntity.ActivityKey, value); }
        }

        public string ActivityDescription
        {
            get {return  GetValue_String("activity__description");}
            set { SetValue_String("activity__description", value); }
        }
        public int BenefitTypeKey
        {
            get { return GetValue_Int(BenefitEntity.BenefitTypeKey); }
            set { SetValue_Int(BenefitEntity.BenefitTypeKey, value); }
        }
        /// <summary>
        /// The stored key is cast straight to the enumeration, so any integer passes through,
        /// including one with no named member.
        /// </summary>
        public BenefitType BenefitType
        {
            get { return (BenefitType)BenefitTypeKey; }
        }
        /// <summary>
        /// This is created on the first read of RecurrenceRuleText and reused by later reads on the
        /// same model.
        /// </summary>
        private BenefitRecurrence _benefitRecurrence;

        /// <summary>
        /// Turns the benefit's recurrence rule into display text. The cached BenefitRecurrence is
        /// initialized once with ServiceManager.CurrentDataService rather than this model's
        /// service. Each read then reloads its Value from the row, with an empty string as the
        /// fallback, so a change to the rule column shows on the next read.
        /// </summary>
        public String RecurrenceRuleText
        {
            get
            {   
                if (_benefitRecurrence == null)
                {
                     _benefitRecurrence = new BenefitRecurrence();
                    _benefitRecurrence.Initialize(ServiceManager.CurrentDataService);
                }
                _benefitRecurrence.Value = GetValue_String(BenefitEntity.RecurrenceRule, string.Empty);
                return _benefitRecurrence.Description;
            }
        }

        public bool UseMaximumCarryover
        {
            get { return GetValue_Bool(BenefitEntity.UseMaximumCarryover); }
            set { SetValue_Bool(BenefitEntity.UseMaximumCarryover, value); }
        }
        public decimal MaximumCarryover
        {
            get { return GetValue_Decimal(BenefitEntity.MaximumCarryover); }
            set { SetValue_Decimal(BenefitEntity.MaximumCarryover, value); }
        }
        /// <summary>
        /// Shows the carryover cap formatted to the column's scale in the current culture, or the
        /// unlimited resource text when no cap is in use.
        /// </summary>
        public string MaximumCarryoverText
        {
            get
            {
                return UseMaximumCarryover
                    ? Formatter.FormatNumber(MaximumCarryover, Formatter.CurrentCulture,
                        BenefitEntity.MaximumCarryover.Scale)
                    : SetupStrings.StaffBenefitModel_Unlimited;
            }
        }
        public decimal RemainingAccrual
        {
            get { return GetValue_Decimal(StaffBenefitEntity.Remaining); }
            set { SetValue_Decimal(StaffBenefitEntity.Remaining, value); }
        }
        public string BenefitTypeDescription
        {
            get { return GetValue_String("benefit_type__description"); }
            set { SetValue_String("benefit_type__description", value); }
        }

        /// <summary>
        /// The amount above the carryover cap that must be used: balance plus remaining accrual
        /// minus the cap, floored at zero. Example: balance 10, remaining 5 and cap 12 give 3; with
        /// a cap of 20 the result is -5, which becomes 0. When no cap is in use the result is
        /// always 0.
        /// </summary>
        public decimal ToUse
        {
            
            get
            {
                if (UseMaximumCarryover)
                {
                    decimal toUse = BalanceYTD + RemainingAccrual - MaximumCarryover;
                    if (toUse > decimal.Zero) return toUse;
                }

                return 0;
            }
        }
        
        /// <summary>
        /// Requires a Staff_Benefit table such as the one FillSchema builds. A missing table
        /// throws, while an empty table yields an empty list. Each row becomes one model, in table
        /// order, and every model shares the given data service.
        /// </summary>
        public static ModelList<StaffBenefitModel> CreateStaffBenefitModels(DataSet staffBenefitData,
            ICommonDataService dataService)
        {
            DataTable dataSourceTable = staffBenefitData.Tables["Staff_Benefit"];
            if (dataSourceTable == null)
            {
                throw new ArgumentException("The data did not contain Staff Benefit information.",
                    "staffBenefitData");
            }

            ModelList<StaffBenefitModel> modelList = new ModelList<StaffBenefitModel>();

            foreach (DataRow dataRow in dataSourceTable.Rows)
            {
                modelList.Add(new StaffBenefitModel() {DataSourceRow = dataRow, DataService = dataService});
            }
            return modelList;
        }
        
        /// <summary>
        /// Maps a bound property name to the row column that holds its value and errors; the
        /// IDataErrorInfo indexer uses it. RecurrenceRuleText maps to the raw rule column. Computed
        /// properties such as ToUse, BenefitType and MaximumCarryoverText, and any unknown name,
        /// map to an empty string.
        /// </summary>
        public override string GetDataPropertyName(string propertyName)
        {
            switch (propertyName)
            {
                case "StaffKey":
                return "staff_KEY";
                case "StaffId":
                return "staff_id";
                case "Sort":
                return "staff__description";
                case "StaffBenefitKey":
                return StaffBenefitEntity.StaffBenefitKey;
                case "BenefitKey":
                return StaffBenefitEntity.BenefitKey;
                case "Active":
                return StaffBenefitEntity.Active;
                case "Allowance":
                return StaffBenefitEntity.Allowance;
                case "BeginningBalance":
                return StaffBenefitEntity.BeginningBalance;
                case "EarnedYTD":
                return StaffBenefitEntity.EarnedYtd;
                case "UsedYTD":
                return StaffBenefitEntity.UsedYtd;
                case "BalanceYTD":
                return StaffBenefitEntity.BalanceYtd;
                case "ActivityKey":
                return AccruableBenefitEntity.ActivityKey;
                case "ActivityDescription":
                return "activity__description";
                case "BenefitTypeKey":
                return BenefitEntity.BenefitTypeKey;
                case "RecurrenceRuleText":
                return BenefitEntity.RecurrenceRule;
                case "UseMaximumCarryover":
                return BenefitEntity.UseMaximumCarryover;
                case "MaximumCarryover":
                return BenefitEntity.MaximumCarryover;
                case "RemainingAccrual":
                return StaffBenefitEntity.Remaining;
                case "BenefitTypeDescription":
                return "benefit_type__description";
                case "EffectiveDate":
                    return StaffBenefitEntity.EffectiveDate;
                
                default:
                return string.Empty;
            }
        }
        
        #region IDataErrorInfo Members

        /// <summary>
        /// The row-level message comes first. If the row is flagged with errors but has no row
        /// message, the first column error is reported instead. A row that is unset or free of
        /// errors gives an empty string.
        /// </summary>
        public string Error
        {
            get
            {
                if (DataSourceRow != null && DataSourceRow.HasErrors)
                {
                    if (DataSourceRow.RowError.Length > 0)
                        return DataSourceRow.RowError;
                    else
                    {
                        return DataSourceRow.GetColumnError(DataSourceRow.GetColumnsInError()[0].ColumnName);
                    }
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// Looks up the column error for a property name; a name with no mapped column gives an
        /// empty string, because no column is named with the empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return DataSourceRow.Table.Columns.Contains(GetDataPropertyName(columnName))
                    ? DataSourceRow.GetColumnError(GetDataPropertyName(columnName))
                    : string.Empty;
            }
        }
        /// <summary>
        /// Stores a message on the row, or on the named column when a name is given; here
        /// propertyName is used directly as the column name and does not pass through
        /// GetDataPropertyName. If the row then has column errors but no row message, the first
        /// column's message is copied to the row so that row-level readers see a message.
        /// </summary>
        public void WriteError(string propertyName, string errorMessage)
        {
            if (DataSourceRow != null)
            {
                if (String.IsNullOrEmpty(propertyName))
                {
                    DataSourceRow.RowError = errorMessage;
                }
                else
                {
                    DataSourceRow.SetColumnError(propertyName, errorMessage);
                }

                DataColumn[] columnsInError = DataSourceRow.GetColumnsInError();
                if (DataSourceRow.RowError.Length == 0 && columnsInError.Length != 0)
                {
                    DataSourceRow.RowError = DataSourceRow.GetColumnError(columnsInError[0]);
                }
            }
        }

        public void ClearErrors()
        {
            DataSourceRow.ClearErrors();
        }
        /// <summary>
        /// Applies no rules and reports every model as valid.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
        #endregion
    }
}
