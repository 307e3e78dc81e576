/*
 * Turns contact report variables into SQL text, mostly by wrapping the single row parameter in
 * nested formula references and resolving them through GetDataColumnExpression. Localized labels
 * are escaped and quoted into the output. The branch is chosen by VariableName, and unmatched
 * names raise VariableNotSupportedException.
 */
using System;

using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Represents a contact function using a string.
    /// 
    /// <para>Initializes a new instance of the <see cref="ContactStringVariable" /> class.</para>
    /// </summary>
    /// <param name="variableDefinition">The variable definition.</param>
    /// <param name="parameters">The parameters.</param>
    /// <param name="containingFormula">The containing formula.</param>
    /// <remarks>Variable methods are alphabetized on <see cref="VariableReference" />.AllVariableTypeDefinition.VariableName.</remarks>
    [CustomVariable( "Contact Association List" )]
    [CustomVariable( "Contact Primary Phone Type Number" )]
    [CustomVariable( "Contact Attention Name" )]
    [CustomVariable( "Contact Salutation Name" )]
    [CustomVariable( "Primary City State Zip" )]
    [CustomVariable( "Mailing City State Zip" )]

    [VariableTypeDefinitionAttribute( false, typeof( RowVariable ) )] //ContactStringVariable
    public class ContactStringVariable : StringVariable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContactStringVariable" /> class.
        /// </summary>
        /// <param name="variableDefinition">The variable definition.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="containingFormula">The containing formula.</param>
        public ContactStringVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula )
            : base( variableDefinition, parameters, containingFormula)
        {
        }

        #region overrides
        /// <summary>
        /// Builds the data column expression.
        /// </summary>
        /// <returns> The data column expression. </returns>
        protected override string BuildDataColumnExpression()
        {
            // Most branches below nest this row parameter text inside formula references.
            var contactKey = SingleParameterRowVariableText;

            if ( VariableName == "Contact Association List" )
            {
                // The key is first resolved to a column expression, so the SQL function receives a
                // column rather than formula text.
                string contactKeyReference = GetDataColumnExpression( "[Key({0})]", contactKey );
                return StringFormatter.Format( "dbo.sf_Contact_Association_Concatenation({0})", contactKeyReference );
            }

            if ( VariableName == "Contact Primary Phone Type Number" )
            {
                string description = GetDataColumnExpression( "[Contact Phone Type description(Contact primary  contact phone type({0}))]", contactKey );
                string phone = GetDataColumnExpression( "[Contact Phone phone(Primary Phone({0}))]", contactKey );
                // {2} and {3} take the escaped localized phone label and colon symbol. The
                // coalesce calls keep a missing description or number from turning the whole
                // concatenation NULL, so a contact with neither still yields the label with empty
                // parentheses.
                const string returnFormat = "('{2} (' + coalesce({0}, '') + '){3} ' + coalesce({1}, ''))";
                return StringFormatter.Format( returnFormat, description, phone,
                    EscapeForSql( VariableStrings.DataOutput_Phone ),
                    EscapeForSql( VariableStrings.DataOutput_SymbolColon ) );
            }

            if ( VariableName == "Contact Attention Name" )
            {
                string contactName = GetDataColumnExpression( "[Contact name({0})]", contactKey );
                // Same pattern: {1} is the escaped attention label and {2} the colon, and a null
                // name leaves only the label text.
                const string returnFormat = "('{1}{2} ' + coalesce({0}, ''))";
                return StringFormatter.Format( returnFormat, contactName,
                    EscapeForSql( VariableStrings.DataOutput_Attention ),
                    EscapeForSql( VariableStrings.DataOutput_SymbolColon ) );
            }

            if ( VariableName == "Contact Salutation Name" )
            {
                // Unlike the other branches, the row parameter text is not passed here; only the
                // two field names and a single-space string go to GetNameExpression.
                return GetNameExpression( "Contact salutation", " ", "Contact name" );
            }

            // Matches both address variables; any name ending this way other than "Primary City
            // State Zip" reads the mailing address.
            if ( VariableNameEndsWith( "City State Zip" ) )
            {
                string address = VariableName == "Primary City State Zip" ? "Primary Address" : "Mailing Address";
                // Builds formula text such as [Contact Address City State Zip(Primary
                // Address(<row>))], which GetDataColumnExpression then resolves.
                string returnExpression = StringFormatter.Format( "[Contact Address City State Zip({0}({1}))]", address, contactKey );
                return GetDataColumnExpression( returnExpression );
            }

            throw new VariableNotSupportedException( this );
        }
        #endregion
    }
}
