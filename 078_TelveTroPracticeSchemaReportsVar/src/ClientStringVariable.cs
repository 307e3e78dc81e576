/*
 * Produces SQL column expressions for four client report variables, with BuildDataColumnExpression
 * choosing the branch by VariableName. The dunning message branch adds a date-ranged child table
 * link to the client row's link. The link is stored in the parent's Children under a lowercased
 * alias, so later references with the same through date reuse it. The month-name branch emits a
 * SQL CASE over month numbers, and the two name branches hand off to GetNameExpression. Any other
 * name raises VariableNotSupportedException.
 */
#region References
using System;
using System.Data;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
#endregion

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Represents a client function using a string value.
    /// 
    /// <para>Initializes a new instance of the <see cref="ClientStringVariable" /> class.</para>
    /// </summary>
    /// <param name="variableDefinition">The variable definition.</param>
    /// <param name="parameters">The parameters.</param>
    /// <param name="containingFormula">The containing formula.</param>
    [CustomVariable( "Client Dunning Message", ShowInTree.Never )]
    [CustomVariable( "Client Fiscal Year End Month Name" )]
    [CustomVariable( "Client First Name Last Name" )]
    [CustomVariable( "Client Last Name First Name" )]
    [EntityTableName( "Client" )]
    [VariableTypeDefinitionAttribute( false, typeof( RowVariable ) )] //ClientStringVariable
    [VariableTypeDefinitionAttribute( false, typeof( RowVariable ), typeof( DateVariable ) )] //ClientStringVariable
    public class ClientStringVariable : StringVariable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientStringVariable" /> class.
        /// </summary>
        /// <param name="variableDefinition">The variable definition.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="containingFormula">The containing formula.</param>
        public ClientStringVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula )
            : base( variableDefinition, parameters, containingFormula )
        {
        }

        #region overrides
        /// <summary>
        /// Builds the data column expression.
        /// </summary>
        /// <returns> The data column expression. </returns>
        protected override string BuildDataColumnExpression()
        {
#pragma warning disable S3385 // "return" statements should not be in "finally" blocks
            if ( VariableName == "Client Dunning Message" )
            {
                RowVariable clientRow;
                DateVariable throughDate;
                // Both out values come from this variable's parameters; the through date must then
                // resolve to a constant date, so the period boundaries below are fixed when the
                // SQL is built.
                PracticeVariable.GetRowAndDateVariable( this, out clientRow, out throughDate );

                ChildTableLink parent = clientRow.BuildChildTableLink();
                DateTime effectiveDate = throughDate.ConvertToDateTimeConstant( VariableStrings.ParameterName_ThruDate );
                // The alias includes the effective date, so two dunning references with different
                // through dates get separate links instead of sharing one.
                string altAlias = RowVariable.GetChildTableAlias(
                    parent, "Dunning_Messages", effectiveDate );
                string tableAlias = InvariantCulture.ToLower( altAlias );
                // The as cast yields null both when no link exists under this key and when one of
                // another type does; either way a new link is built and stored over it.
                var histDateTable = parent.Children[ tableAlias ] as MultiDateRangeChildTableLink;
                if ( histDateTable == null )
                {
                    DataTable dates = CommonFormulaEngine.Context.Tables[ "Firm_Date" ];
                    // Walks back five period starts: at3 starts the period holding the effective
                    // date, and each earlier one starts the period holding the day before the
                    // previous start. With monthly periods and an effective date inside month M,
                    // at3 down to atm are the starts of M, M-1, M-2, M-3 and M-4.
                    DateTime at3 = Firm.FindPeriodStart( effectiveDate, dates );
                    DateTime at2 = Firm.FindPeriodStart( at3.AddDays( -1 ), dates );
                    DateTime at1 = Firm.FindPeriodStart( at2.AddDays( -1 ), dates );
                    DateTime at0 = Firm.FindPeriodStart( at1.AddDays( -1 ), dates );
                    DateTime atm = Firm.FindPeriodStart( at0.AddDays( -1 ), dates );
                    // atP is the day after the effective date and goes in as the first date
                    // argument; the '##DATEARRAY##' text stays in the select exactly as written
                    // here.
                    DateTime atP = effectiveDate.AddDays( 1 );

                    histDateTable = new MultiDateRangeChildTableLink
                    {
                        ChildColumn = "client_KEY",
                        ParentColumn = clientRow.GetChildTableParentColumn( parent ),
                        TableAlias = altAlias,
                        TableSelect = StringFormatter.Format(
                            "dbo.itf_Dunning_Messages('##DATEARRAY##', {0}, {1}, {2}, {3}, {4}, {5}, {6})"
                            , FormatSqlDate( atP )
                            , FormatSqlDate( at3 )
                            , FormatSqlDate( at2 )
                            , FormatSqlDate( at1 )
                            , FormatSqlDate( at0 )
                            , FormatSqlDate( atm )
                            , InvoiceStatementClientKeyParameterValue ),
                    };
                    // Five adjacent ranges run from the minimum ending date up to at3, each ending
                    // where the next begins; no range from at3 onward is added here.
                    histDateTable.AddDateRange( FirmDate.EndingDateColumnDescriptor.MinValue, atm );
                    histDateTable.AddDateRange( atm, at0 );
                    histDateTable.AddDateRange( at0, at1 );
                    histDateTable.AddDateRange( at1, at2 );
                    histDateTable.AddDateRange( at2, at3 );
                    parent.Children[ tableAlias ] = histDateTable;
                }

                // Clients with no matching dunning row get an empty string instead of NULL.
                return GetCoalesceExpression( altAlias, "dunning_message", "''" );
            }

            if ( VariableName == "Client Fiscal Year End Month Name" )
            {
                // The doubled braces survive this first format as {0} and {1}, leaving a per-month
                // template like "when <month expression> = {0} then '{1}' " for the loop to fill.
                string format = StringFormatter.Format( "when {0} = {{0}} then '{{1}}' ",
                    GetDataColumnExpression( "[Client fiscal year end month({0})]", SingleParameterRowVariableText ) );

                var monthCase = new StringBuilder( "(case " );
                var monthNames = PracticeFormulaEngine.MonthNames;
                for ( int idx = 1; idx <= 12; ++idx )
                {
                    // Month number idx maps to MonthNames[idx - 1]; the name is escaped because it
                    // lands inside a quoted SQL literal.
                    InvariantCulture.AppendFormat( monthCase, format, idx, StringTools.EscapeForSql( monthNames[ idx - 1 ] ) );
                }
                // A null or out-of-range month number falls through to an empty string.
                monthCase.Append( "else '' end)" );

                return monthCase.ToString();
            }

            // The flag both selects this branch and tells GetNameExpression which name order to
            // produce.
            bool returnFirstLast = VariableName == "Client First Name Last Name";
            if ( returnFirstLast
                || VariableName == "Client Last Name First Name" )
            {
                return GetNameExpression(
                    "Client individual first name", "Client individual last name", returnFirstLast );
            }

            throw new VariableNotSupportedException( this );
#pragma warning restore S3385 // "return" statements should not be in "finally" blocks
        }
        #endregion
    }
}
