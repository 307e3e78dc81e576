/*
 * Produces group and detail-group values for reports: the group-by formula text, or a key, ID or
 * description. "Group" names read the report group chosen by the first parameter, and "Detail"
 * names read the detail group in the report options and take no parameter.
 * InitializeTextWithFormulasAndGetStaticValue rewrites the configured group-by formula into the
 * formula to evaluate and initializes TWFUtility with it, returning a literal when the answer is
 * fixed. BuildDataColumnExpression turns that into SQL, substituting the unspecified marker for
 * empty or zero descriptions. EvaluateVariable uses the column value when one exists, else
 * evaluates through TWFUtility for each row.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using Property = TelveTro.PracticeSchema.TableModules.CustomFormula;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.Resources.Reports;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
	/// <summary>
	/// Represents the group by string variable object.
	/// </summary>
	[CustomVariable( "Group By" )]
	[CustomVariable( "Group Key" )]
	[CustomVariable( "Group ID" )]
	[CustomVariable( "Group Description" )]
	[CustomVariable( "Detail Group By" )]
	[CustomVariable( "Detail Group Key" )]
	[CustomVariable( "Detail Group ID" )]
	[CustomVariable( "Detail Group Description" )]
	[VariableTypeDefinition]
	[VariableTypeDefinition( false, typeof( StringParameter ) )]
	public class GroupingStringVariable : StringVariableWithTWF
	{
		#region Fields

		/// <summary>
		/// Placeholder token at the start of week-of grouping formulas; it is replaced with the
		/// localized text before the formula is initialized.
		/// </summary>
		public const string VariableStrings_OptionRange_WeekOf = "<VariableStrings.OptionRange_WeekOf>";
		/// <summary>
		/// Formula used for "Detail Group Key" when no detail grouping is set;
		/// InitializeTextWithFormulas passes it through without subreport translation.
		/// </summary>
		private const string FirmKeyFormula = "[Key(Firm)]";
		private readonly PracticeReportVariableUtility _utility;
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public GroupingStringVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula ) : base( variableDefinition, parameters, containingFormula )
		{
			_utility = new PracticeReportVariableUtility( CommonFormulaEngine );
		}
		#endregion

		#region Base Class Overrides

		protected override string BuildDataColumnExpression()
		{
			// The parameter rule is enforced before the name check below.
			ValidateParameters( this );
			// Every registered name ends in one of these four suffixes, so only other names reach
			// the throw at the end.
			if ( IsGroupBy() || IsGroupKey() || IsGroupID() || IsGroupDescription() )
			{
				var staticValue = InitializeTextWithFormulasAndGetStaticValue();
				if ( staticValue != null )
				{
					// Static values become SQL string literals. Text from the report type
					// description is escaped with StringTools.EscapeForSql before it gets here.
					return "'" + staticValue + "'";
				}

				var parsedFormulaWithinTWF = ( PracticeVariable )ParsedFormulaWithinTWF();
				var expression = parsedFormulaWithinTWF.DataColumnExpression;

				// Only descriptions are adjusted, and only when the inner formula produced a
				// non-empty expression.
				if ( IsGroupDescription() && expression.Length > 0 )
				{
					if ( IsSpecialStringVariableGroupDescription( parsedFormulaWithinTWF ) )
					{
						var databaseVariableAttribute = parsedFormulaWithinTWF.DatabaseVariableAttribute;
						// Bit columns are rendered as a yes/no CASE expression instead.
						if ( databaseVariableAttribute != null && databaseVariableAttribute.DataType == SqlDbType.Bit )
						{
							return StringVariable.GetYesOrNoCaseWhen( this, expression, true );
						}

						// Wraps the expression X as (case when <null-guarded X> = '' then
						// <unspecified> else X end), so blank descriptions read as unspecified.
						expression = StringFormatter.Format( "(case when {0} = '' then {1} else {2} end)",
						                                     StringVariable.GetIsNullExpression( expression ),
						                                     PracticeFormulaEngine.UnspecifiedForSql,
						                                     expression );
					}
					else if ( parsedFormulaWithinTWF is DecimalVariable )
					{
						// For a decimal value, zero becomes the unspecified marker and other
						// values are converted to an integer string.
						expression = StringFormatter.Format( "(case when {0} = 0 then {1} else {2} end)",
						                                     expression,
						                                     PracticeFormulaEngine.UnspecifiedForSql,
						                                     parsedFormulaWithinTWF.ConvertIntegerToStringInvariant( expression ) );
					}
				}

				return expression;
			}

			throw new VariableNotSupportedException( this );
		}

		public override object EvaluateVariable()
		{
			// When a SQL column expression was produced, the base class reads the value from the
			// data.
			if ( GotDataColumnExpression() )
			{
				return base.EvaluateVariable();
			}

			// Without a column expression, initialization happens here on first use; a static
			// value is returned directly.
			if ( !TWFUtility.IsInitialized() )
			{
				ValidateParameters( this );
				var staticValue = InitializeTextWithFormulasAndGetStaticValue();
				if ( staticValue != null )
				{
					return staticValue;
				}
			}

			var result = TWFUtility.InvalidateAndEvaluate( CurrentRowChangedReason.Instance );

			// An empty description becomes the unspecified marker only for date-function,
			// translate-terms or variable-text formulas; other formulas keep the empty result.
			if ( IsGroupDescription() )
			{
				if ( result == null || result.ToString().Length == 0 )
				{
					var singleParsedFormula = ParsedFormulaWithinTWF();
					if ( singleParsedFormula is DateFunctionVariable || TranslateVariable.IsTranslateTerms( singleParsedFormula ) || singleParsedFormula is VariableTextVariable )
					{
						return PracticeFormulaEngine.Unspecified;
					}
				}
			}

			return result;
		}

		#endregion

		#region Methods
		private string InitializeTextWithFormulasAndGetStaticValue()
		{
			// "Group" names pick the report group with parameter 0, and "Detail" names use the
			// detail group of the report options.
			var groupByFormula = VariableNameStartsWith( "Group" ) ? _utility.ReportGroup( Parameters[ 0 ] ).GroupBy : _utility.ReportOptions.DetailGroup.GroupBy;
			// "Group By" returns the configured formula text itself as a literal.
			if ( IsGroupBy() )
			{
				return InitializeTextWithFormulasWithStaticValue( groupByFormula );
			}

			// No grouping configured. A "Group" name, which always has a parameter, gets an empty
			// literal. "Detail Group Key" evaluates the firm key formula, and the other detail
			// names get the translated firm term as a literal.
			if ( groupByFormula.Length == 0 )
			{
				if ( Parameters.Length != 0 )
				{
					return InitializeTextWithFormulasWithStaticValue( String.Empty );
				}

				if ( VariableName != "Detail Group Key" )
				{
					return InitializeTextWithFormulasWithStaticValue( TranslateTerminologyForSql( "<Firm>" ) );
				}

				return InitializeTextWithFormulas( FirmKeyFormula );
			}

			// Conventional formulas get name-specific rewriting; the rest are wrapped or localized
			// below.
			if ( Property.IsConventionalFormula( groupByFormula ) )
			{
				return InitializeTextWithFormulasWithConventionalFormula( groupByFormula );
			}

			// For Billing Worksheet engagement and project groupings, the ID is read from the
			// matching id formula.
			if ( IsGroupID() )
			{
				if ( groupByFormula == "Billing Worksheet Engagement(Billing Worksheet)" )
				{
					return InitializeTextWithFormulas( "[Billing Worksheet engagement id(Billing Worksheet)]" );
				}
				if ( groupByFormula == "Billing Worksheet Project(Billing Worksheet)" )
				{
					return InitializeTextWithFormulas( "[Billing Worksheet project id(Billing Worksheet)]" );
				}
			}

			// Week-of formulas get localized text; any other value is a bare name and is
			// bracketed, so "Client" becomes "[Client]".
			if ( StringOrdinal.StartsWith( groupByFormula, VariableStrings_OptionRange_WeekOf ) )
			{
				groupByFormula = groupByFormula.Replace( VariableStrings_OptionRange_WeekOf, VariableStrings.OptionRange_WeekOf( LanguageInfo ) );
			}
			else
			{
				groupByFormula = "[" + groupByFormula + "]";
			}

			var staticValue = InitializeTextWithFormulas( groupByFormula );
			// Non-null only when subreport translation failed and the error literal was set.
			if ( staticValue != null )
			{
				return staticValue;
			}

			// When the grouping resolves to a row variable, TWF is reset to the key, ID or
			// description of that row. For example, Group ID over "Sheet Entry Client(...)"
			// becomes "[ID(Sheet Entry Client(...))]". "Group By" returned earlier, so registered
			// names do not reach the NotSupportedException.
			var parsedFormula = ParsedFormulaWithinTWF() as RowVariable;
			if ( parsedFormula != null )
			{
				string variableName;
				if( IsGroupKey() )
				{
					variableName = "Key" ;
				}
				else if(IsGroupID())
				{
					variableName = "ID";
				}
				else if( IsGroupDescription() )
				{
					variableName = "Description";
				}
				else
				{
					throw new NotSupportedException();
				}
				TWFUtility.Reset( StringFormatter.Format( "[{0}({1})]", variableName, parsedFormula.StringRepresentation ) );
			}

			return null;
		}

		private string InitializeTextWithFormulasWithConventionalFormula( string groupByFormula )
		{
			// Key variables keep the formula unchanged; ID and Description variants are rewritten
			// below.
			if ( !IsGroupKey() )
			{
				if ( groupByFormula == "[Key(Billing Worksheet Client(Billing Worksheet))]" )
				{
					groupByFormula = StringFormatter.Format( "[{0}(Billing Worksheet client(Billing Worksheet))]", IsGroupDescription() ? "Description" : "ID" );
				}
				else if ( groupByFormula == "[Key(Billing Decision invoice(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)))]" )
				{
					groupByFormula = groupByFormula.Replace( "[Key(", "[Invoice Number - Date(" );
				}
				else if ( IsGroupDescription() && groupByFormula.Contains( "assigned staff id list" ) )
				{
					groupByFormula = groupByFormula.Replace( "assigned staff id list", "assigned staff list" );
				}
				else if ( Parameters.Length != 0 )
				{
					if ( _utility.ReportEngine.IsStatement )
					{
						// On statements the value is a fixed literal, the escaped localized name
						// of the statement report type.
						return InitializeTextWithFormulasWithStaticValue( StringTools.EscapeForSql( EnumerationExtensions.GetDescription( LanguageInfo, ReportType.Statement ) ) );
					}

					if ( _utility.ReportEngine.IsInvoice )
					{
						if ( groupByFormula == "[Key(Billing Decision Invoice(Billing Decision))]" )
						{
							return InitializeTextWithFormulasWithStaticValue( StringTools.EscapeForSql( EnumerationExtensions.GetDescription( LanguageInfo, ReportType.Invoice ) ) );
						}

						if ( groupByFormula == "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]" )
						{
							// Shows the entry date in the full short date format instead of
							// yyyy.MM.dd.
							groupByFormula = "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), FullShortDate)]";
						}
						else if ( IsGroupDescription() )
						{
							// The specific replacements must run before the generic "[Key(" to
							// "[Description(" one; otherwise the generic one would consume them
							// first.
							groupByFormula = groupByFormula
								.Replace( "[Key(Sheet Entry Client(", "[Client Name 1(Sheet Entry Client(" )
								.Replace( "[Key(Engagement Engagement Type(", "[Engagement Type Long Description Evaluated(Engagement Engagement Type(" )
								.Replace( "[Key(Sheet Entry Engagement(", "[Engagement Long Description Evaluated(Sheet Entry Engagement(" )
								.Replace( "[Key(Sheet Entry Project(", "[Project Long Description Evaluated(Sheet Entry Project(" )
								.Replace( "[Key(Activity Activity Category(", "[Activity Category Long Description Evaluated(Activity Activity Category(" )
								.Replace( "[Key(Sheet Entry Activity(", "[Activity Long Description Evaluated(Sheet Entry Activity(" )
								.Replace( "[Key(", "[Description(" );
						}
						else
						{
							groupByFormula = groupByFormula.Replace( "[Key(", "[ID(" );
						}
					}
				}
			}
			
			return InitializeTextWithFormulas( groupByFormula );
		}

		private string InitializeTextWithFormulasWithStaticValue( string staticValue )
		{
			// Wraps the value as a quoted-string formula so TWF yields it unchanged; returning it
			// tells callers the result is static.
			TWFUtility.Initialize( StringFormatter.Format( "[\"{0}\"]", staticValue ) );
			return staticValue;
		}

		private string InitializeTextWithFormulas( [NotNull] string formula )
		{
			// Returns null after initializing a formula. A literal comes back only when subreport
			// translation yields null, and then the error text is used.
			if ( formula != FirmKeyFormula )
			{
				formula = _utility.ReportEngine.TranslateGroupingFormulaForSubReport( formula );
				if ( formula == null )
				{
					return InitializeTextWithFormulasWithStaticValue( PracticeFormulaEngine.PoundError );
				}
			}

			TWFUtility.Initialize( formula );
			return null;
		}

		private bool IsGroupBy()
		{
			return VariableNameEndsWith( "Group By" );
		}

		private bool IsGroupKey()
		{
			return VariableNameEndsWith( "Group Key" );
		}

		private bool IsGroupID()
		{
			return VariableNameEndsWith( "Group ID" );
		}

		private bool IsGroupDescription()
		{
			return VariableNameEndsWith( "Group Description" );
		}

		internal object ParsedFormulaWithinTWF()
		{
			if ( !TWFUtility.IsInitialized() )
			{
				// Triggers BuildDataColumnExpressionForced when TWF has not been set up yet,
				// before its single parsed formula is read.
				BuildDataColumnExpressionForced( null );
			}

			return TWFUtility.SingleParsedFormula;
		}

		internal static void ValidateParameters( PracticeVariable practiceVariable )
		{
			// "Group" names need at least one parameter and "Detail" names must have none.
			if ( ( practiceVariable.VariableNameStartsWith( "Group" ) && practiceVariable.Parameters.Length == 0 )
				|| ( practiceVariable.VariableNameStartsWith( "Detail" ) && practiceVariable.Parameters.Length != 0 ) )
			{
				throw new ParameterNotSupportedException( practiceVariable );
			}
		}

		/// <summary>
		/// Returns false for non-string or key-lookup variables. Other string variables are
		/// accepted only if listed here, including names with double spaces as written; any other
		/// one throws NotSupportedException.
		/// </summary>
		internal static bool IsSpecialStringVariableGroupDescription( PracticeVariable practiceVariable )
		{
			var stringVariable = practiceVariable as StringVariable;
			if ( stringVariable == null || stringVariable.IsKeyLookupVariable )
			{
				return false;
			}

			if ( practiceVariable.VariableName != "Billing Worksheet activity  gl account"
				&& practiceVariable.VariableName != "Billing Worksheet engagement  gl account"
				&& practiceVariable.VariableName != "Billing Worksheet client  industry code"
				&& practiceVariable.VariableName != "Billing Worksheet client  referred by  description"
				&& practiceVariable.VariableName != "Contact file as"
				&& practiceVariable.VariableName != "Benefit description"
				&& practiceVariable.VariableName != "Schedule Item location"
				&& practiceVariable.VariableName != "Engagement Template Office Description"
				&& practiceVariable.VariableName != "Engagement Template Biller Staff Description"
				&& practiceVariable.VariableName != "Engagement Template Manager Staff Description"
				&& practiceVariable.VariableName != "Engagement Template Reviewer Staff Description"
				&& practiceVariable.VariableName != "Project Template Assigned"
				&& practiceVariable.VariableName != "Project Template Responsible"
				&& !IsSpecialStringVariableGroupDescription( practiceVariable.VariableName, false )
				&& !practiceVariable.VariableNameEndsWith( "assigned staff id list" )
				&& !practiceVariable.VariableNameEndsWith( "assigned staff list" )
				&& practiceVariable.VariableName != "Client name 1" )
			{
				throw new NotSupportedException();
			}
			return true;
		}

		public static bool IsSpecialStringVariableGroupDescription( [NotNull] string variableName, bool isDrillDownToReportFormula )
		{
			// For drill-down names the text from the first "(" is dropped and "GL Account" and
			// "Industry Code" are lowercased. So "Activity GL Account(Sheet Entry Activity(...))"
			// becomes "Activity gl account", which matches.
			if ( isDrillDownToReportFormula )
			{
				var index = StringOrdinal.IndexOf( variableName, "(" );
				if (index != -1)
				{
					variableName = variableName.Substring( 0, index ).Replace( "GL Account", "gl account" ).Replace( "Industry Code", "industry code" );
				}
			}

			return variableName == "Activity gl account"
				   || variableName == "Engagement gl account"
				   || variableName == "Project is extended"
				   || variableName == "Client industry code"
				   || variableName == "Client referred by  description"
				   || variableName == "Contact Address city"
				   || variableName == "Contact Address postal code"
				   || variableName == "Contact Address state abbreviation"
				   || StringOrdinal.StartsWith( variableName, "Gofileroom Workflow" );
		}
		#endregion
	}
}
