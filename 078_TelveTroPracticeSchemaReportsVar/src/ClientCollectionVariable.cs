using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Represents a client collection function using a decimal value.
    /// 
    /// <para>Initializes a new instance of the <see cref="ClientCollectionVariable" /> class.</para>
    /// </summary>
    /// <param name="variableDefinition">The variable definition.</param>
    /// <param name="parameters">The parameters.</param>
    /// <param name="containingFormula">The containing formula.</param>
    /// <remarks>Variable methods are alphabetized on <see cref="VariableReference" />.AllVariableTypeDefinition.VariableName.</remarks>
    [CustomVariable( "Client Collection Applied Count" )]
    [CustomVariable( "Client Collection Applied Debit Memo Amount" )]
    [CustomVariable( "Client Collection Applied Invoice Amount" )]
    [CustomVariable( "Client Collection Applied Service Charge Amount" )]
    [CustomVariable( "Client Collection Collect Day Count" )]
    [CustomVariable( "Client Collection Collected Amount" )]
    [CustomVariable( "Client Collection Unapplied Amount" )]

    [VariableTypeDefinitionAttribute( false, typeof( RowVariable ), typeof( DateVariable ), typeof( DateVariable ) )] //ClientCollectionVariable
    public class ClientCollectionVariable : DecimalVariable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientCollectionVariable" /> class.
        /// </summary>
        /// <param name="variableDefinition">The variable definition.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="containingFormula">The containing formula.</param>
        public ClientCollectionVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base( variableDefinition, parameters, containingFormula)
        {
        }

        #region overrides
        /// <summary>
        /// Builds the data column expression.
        /// </summary>
        /// <returns>The data column expression. </returns>
        protected override string BuildDataColumnExpression()
        {
            // Reads the client row and the date range bounds from the parameters.
            PracticeVariable.RowVariableAndDateParameters parameters = GetRowVariableAndDateParameters( false );
            ChildTableLink parent = parameters._rowVariable.BuildChildTableLink();

            // The alias includes both dates, so each distinct date range gets its own joined
            // activity table.
            string collectionKeyAlias = RowVariable.GetChildTableAlias(
                parent, "Collection_Recap", parameters._lowerDate, parameters._upperDate, null);

            // Children are keyed by the lower-cased alias; lookup and insert must use the same
            // key, or a duplicate join is added.
            string tableAlias = InvariantCulture.ToLower( collectionKeyAlias );
            var collectionKeyTable = parent.Children[ tableAlias ] as ChildTableLink;
            // The link is created once per alias, so several collection variables over the same
            // range share one join.
            if ( collectionKeyTable == null )
            {
                // Rows of the activity function are joined to the client row on client_KEY.
                collectionKeyTable = new ChildTableLink
                {
                    ChildColumn = "client_KEY",
                    ParentColumn = parameters._rowVariable.GetChildTableParentColumn( parent ),
                    TableAlias = collectionKeyAlias,
                    TableSelect = StringFormatter.Format( "dbo.itf_Collection_Activity({0}, {1})"
                        , PracticeVariable.FormatSqlDate( parameters._lowerDate )
                        , PracticeVariable.FormatSqlDate( parameters._upperDate ) ),
                };
                parent.Children[ tableAlias ] = collectionKeyTable;
            }

            // The column is chosen from the variable name with "Client Collection " removed and
            // lower-cased, so every registered name needs a matching column in the function's
            // output.
            return GetCoalesceExpressionWithVariableNameStripToLower( collectionKeyAlias, "Client Collection " );
        }
        #endregion
    }
}
