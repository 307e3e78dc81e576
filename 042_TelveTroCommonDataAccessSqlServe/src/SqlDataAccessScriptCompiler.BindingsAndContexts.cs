/*
 * Supplies the symbol bindings and generation contexts that the script compiler uses when it turns
 * s-expression DML into T-SQL text. TableBinding and AliasBindingInfo each pair a symbol with the
 * generator whose output stands in for that symbol. SymbolValueContext answers symbol references
 * from its own list of such bindings. TSqlOperatorContext maps operator symbols to
 * CallFormCompiler delegates and makes sure each delegate receives a TSqlScriptGenerationContext,
 * building one when the argument context is of another type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer
{
	#region class SqlDataAccessScriptCompiler

	/// <summary>
	/// Provides cached execution plans for DML scripts encoded in s-expression format.
	/// </summary>
	/// <remarks>
	/// <para>Behavior of the compiler is determined in part by contents of the <see cref="SqlDataAccessProvider" />
	/// instance on which it is used.
	/// </para>
	/// </remarks>
	internal sealed partial class SqlDataAccessScriptCompiler
	{
		#region TableBinding class

		/// <summary>
		/// Associates table alias with a SQL reference generator.
		/// </summary>
		private class TableBinding : ISymbolValueBinding
		{
			#region constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="TableBinding"/> class.
			/// </summary>
			/// <param name="name">Name of the table to which this binding belongs.</param>
			/// <param name="generator">Generator for this table binding.</param>
			public TableBinding(Symbol name, QuerySqlTextGenerator generator)
			{
				_referenceGenerator = generator;
				Name = name;
			}

			#endregion

			#region Object overrides

			public override string ToString()
			{
				// Shows the bound symbol next to the generator's query text, and calls
				// GetQueryText(true) each time the string is built.
				return InvariantCulture.Format("table binding {0}=>{1}", Name, _referenceGenerator.GetQueryText(true));
			}

			#endregion

			#region properties

			/// <summary>
			/// Name of table to which this binding belongs
			/// </summary>
			/// <value>A symbol value.</value>
			public Symbol Name { get; }

			#endregion

			#region ISymbolValueBinding implementation

			/// <summary>
			/// The binding is exposed only through ISymbolValueBinding, while the field keeps the
			/// concrete QuerySqlTextGenerator type that ToString needs for GetQueryText.
			/// </summary>
			ISqlGenerationResult ISymbolValueBinding.ReferenceGenerator => _referenceGenerator;

			#endregion

			#region fields

			private readonly QuerySqlTextGenerator _referenceGenerator;

			#endregion
		}

		#endregion

		#region AliasBindingInfo

		/// <summary>
		/// Works like TableBinding but accepts any ISqlGenerationResult, so an alias can stand for
		/// an arbitrary compiled expression rather than only a query generator.
		/// </summary>
		private class AliasBindingInfo : ISymbolValueBinding
		{
			public AliasBindingInfo(Symbol aliasName, ISqlGenerationResult generator)
			{
				Name = aliasName;
				ReferenceGenerator = generator;
			}

			public Symbol Name { get; }

			public ISqlGenerationResult ReferenceGenerator { get; }
		}

		#endregion

		#region SymbolValueContext class

		/// <summary>
		/// Context that resolves symbol references through a list of table definitions.
		/// </summary>
		private sealed class SymbolValueContext : TSqlScriptGenerationContext
		{
			/// <summary>
			/// Bindings are searched in sequence order, so when two share a name the earlier one
			/// wins and the later one is never found.
			/// </summary>
			private readonly SinglyLinkedList<ISymbolValueBinding> _varDefs;

			/// <summary>
			/// Reads parent.Script, so this overload needs a non-null parent; the overload below
			/// takes the script explicitly and allows a null parent.
			/// </summary>
			public SymbolValueContext(TSqlScriptGenerationContext parent, IEnumerable<ISymbolValueBinding> bindings)
				: this(parent, bindings, parent.Script)
			{
			}

			public SymbolValueContext([CanBeNull] TSqlScriptGenerationContext parent, IEnumerable<ISymbolValueBinding> bindings, SqlScript script) : base(parent, script)
			{
				_varDefs = bindings.ToSinglyLinkedList();
			}

			protected override bool TryGetLocalBinding(Symbol name, out ISymbolValueBinding binding)
			{
				// Linear scan using Symbol equality; the result is null when no binding has this
				// name.
				binding = _varDefs.FirstOrDefault(b => b.Name == name);
				return (binding != null);
			}

			protected override bool TryCompileSymbolReference(Symbol form, out ISqlGenerationResult result)
			{
				result = null;
				// An unknown name returns false with a null result, so this context does not
				// resolve the reference.
				if (!TryGetLocalBinding(form, out var b)) return false;

				result = b.ReferenceGenerator;
				return true;
			}

		}

		#endregion

		#region TSqlOperatorContext class

		private class TSqlOperatorContext : TSqlScriptGenerationContext
		{
			public TSqlOperatorContext(SqlGenerationContextBase parentContext, SqlDataAccessProvider accessProvider, SqlScript script)
				: base(parentContext, accessProvider, script)
			{
			}

			protected override bool TryCompileCallForm(SqlGenerationContextBase argsContext, Symbol operatorName, SingleList form, Symbol[] options,
				out ISqlGenerationResult result)
			{
				result = null;
				// Returns false for operator names missing from the table, leaving the call form
				// unhandled by this context.
				if (!_opDefs.TryGetValue(operatorName, out var compiler))
					return false;

				// Operator compilers require a TSqlScriptGenerationContext, so any other argument
				// context has to be adapted first.
				var cc = argsContext as TSqlScriptGenerationContext;
				if (cc == null)
				{
					// Walks up from the parent and stops at the first ancestor that is a
					// TSqlScriptGenerationContext; the loop body is empty because the update
					// clause does both the test cast and the step.
					for (var c = argsContext.ParentContext; c != null && cc == null; cc = c as TSqlScriptGenerationContext, c = c.ParentContext) { }
					if (cc == null)
					{
						// The ancestor is needed to supply the script, so a chain without one
						// cannot be compiled.
						throw new System.InvalidOperationException(DoNotTranslate.ErrorMessage_InternalErrorSqlGenerationContext);
					}

					// Wraps argsContext as the parent, so symbol lookups still pass through the
					// original scope while the borrowed script and this provider are used.
					cc = new TSqlScriptGenerationContext(argsContext, _accessProvider, cc.Script);
				}
				// form.Rest drops the operator head, so the compiler receives only the argument
				// expressions.
				result = compiler(form.Rest, cc, options);
				return true;
			}

			/// <summary>
			/// A static table shared by every instance; each entry compiles one operator from its
			/// argument list, context and options.
			/// </summary>
			private static readonly IDictionary<Symbol, CallFormCompiler> _opDefs = new Dictionary<Symbol, CallFormCompiler>
				{
					{ Symbols.GetServerDateTime, delegate(SingleList argExprs, TSqlScriptGenerationContext context, Symbol[] options)
						{
							// These operators take no arguments and ignore argExprs, but the
							// options are still checked.
							SqlCompiler.CheckOptions(options);
							return new ScalarSqlTextGenerator(0, "GETDATE()", new CommonScalarType(typeof(DateTime)), null);
						}
					},
					{ Symbols.GetLastIdentityValue, delegate(SingleList argExprs, TSqlScriptGenerationContext context, Symbol[] options)
						{
							SqlCompiler.CheckOptions(options);
							// The text refers to the script variable, and _lastIdentityValue is
							// listed as a referenced binding together with it.
							return new ScalarSqlTextGenerator(0, "@_last_identity_value", CommonScalarType.Integer, new ISymbolValueBinding[] { _lastIdentityValue });
						}
					},
					{ Symbols.Coalesce, CompileCoalesce },
					{ Symbols.Coerce, CompileCoerce },
					{ Symbols.Let, CompileLetExpression },
					{ Symbols.Remainder, CompileRemainder  },
					{ Symbols.CharacterCount, CompileCharacterCount },
					{ Symbols.StringIndexOf, CompileStringIndexOf },
					{ Symbols.Quota, CompileQuota },
					{ Symbols.Limit, CompileLimit },
					{ Symbols.Except, CompileExcept },
					{ Symbols.Date, CompileDateFromDateTime },
					{ Symbols.Year, (argExprs, context, options) => CompileDatePart(Symbols.Year, "year", argExprs, context, options) },
					{ Symbols.Month, (argExprs, context, options) => CompileDatePart(Symbols.Month, "month", argExprs, context, options) },
					{ Symbols.Day, (argExprs, context, options) => CompileDatePart(Symbols.Day, "day", argExprs, context, options) },
					{ Symbols.DayOfWeek, (argExprs, context, options) =>
						{
							// DATEPART weekday depends on @@DATEFIRST, and adding @@DATEFIRST - 1
							// modulo 7 normalises it so that Sunday is 0. For example, with
							// DATEFIRST 7 a Monday gives (2+7-1)%7 = 1, and with DATEFIRST 1 a
							// Monday gives (1+1-1)%7 = 1.
							var r = CompileDatePart(Symbols.DayOfWeek, "weekday", argExprs, context, options);
							return new ScalarSqlTextGenerator(r.LastCorrelationNameSuffixUsed, "((" + r.GetScalarText() + " + @@DATEFIRST - 1) % 7)",
								r.ScalarType, r.ReferencedBindings, false, r.IsConstantExpression);
						}
					},
					{ Symbols.DayOfYear, (argExprs, context, options) => CompileDatePart(Symbols.Day, "dayOfYear", argExprs, context, options) },
					{ Symbols.Hour, (argExprs, context, options) => CompileDatePart(Symbols.Hour, "hour", argExprs, context, options) },
					{ Symbols.Minute, (argExprs, context, options) => CompileDatePart(Symbols.Minute, "minute", argExprs, context, options) },
					{ Symbols.Second, (argExprs, context, options) => CompileDatePart(Symbols.Second, "second", argExprs, context, options) },
					{ Symbols.AddYears, (argExprs, context, options) => CompileDateAdd(Symbols.AddYears, "year", argExprs, context, options) },
					{ Symbols.AddMonths, (argExprs, context, options) => CompileDateAdd(Symbols.AddMonths, "month", argExprs, context, options) },
					{ Symbols.AddDays, (argExprs, context, options) => CompileDateAdd(Symbols.AddDays, "day", argExprs, context, options) },
					{ Symbols.AddHours, (argExprs, context, options) => CompileDateAdd(Symbols.AddHours, "hour", argExprs, context, options) },
					{ Symbols.AddMinutes, (argExprs, context, options) => CompileDateAdd(Symbols.AddMinutes, "minute", argExprs, context, options) },
					{ Symbols.AddSeconds, (argExprs, context, options) => CompileDateAdd(Symbols.AddSeconds, "second", argExprs, context, options) },
					{ Symbols.Replace, CompileReplace },
				};
		}

		#endregion

		#region delegates

		/// <summary>
		/// The params keyword lets option-free compilers be called without an explicit empty
		/// options array.
		/// </summary>
		private delegate ISqlGenerationResult CallFormCompiler(SingleList arguments, TSqlScriptGenerationContext context, params Symbol[] options);

		#endregion
	}

	#endregion
}
