/*
 * Compiles forms into SQL generation results by walking a chain of nested contexts from the
 * innermost outward. A list form is dispatched on its leading operator symbol, a bare symbol is
 * resolved as a column reference, and anything else is compiled as a literal. At each step the
 * first context in the parent chain whose Try hook returns true supplies the result. Subclasses
 * override the protected hooks and LocalBindingSource to add operators, bindings and literal
 * handling. The base hooks decline everything, so a context that overrides nothing simply defers
 * to its parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	public abstract class SqlGenerationContextBase : IExpressionContext
	{
		protected SqlGenerationContextBase(SqlGenerationContextBase parentContext)
		{
			ParentContext = parentContext;
		}

		public SqlGenerationContextBase ParentContext { get; private set; }

		/// <summary>
		/// The base declines, which makes GetValueBindingType fall through to the parent context.
		/// </summary>
		protected virtual bool TryGetLocalBinding(Symbol name, out ISymbolValueBinding binding)
		{
			binding = null;
			return false;
		}

		[CanBeNull]
		protected virtual QuerySqlTextGenerator LocalBindingSource { get { return null; } }

		protected virtual bool TryCompileCallForm(SqlGenerationContextBase argsContext, Symbol operatorName, SingleList form, Symbol[] options, out ISqlGenerationResult result)
		{
			result = null;
			return false;
		}

		protected virtual bool TryCompileSymbolReference(Symbol form, out ISqlGenerationResult result)
		{
			result = null;
			return false;
		}

		protected virtual bool TryCompileLiteral(SqlGenerationContextBase componentsContext, object form, out ISqlGenerationResult result)
		{
			result = null;
			return false;
		}

		/// <summary>
		/// The innermost context (this) is passed as the argument context even when an outer
		/// context handles the operator, so arguments see every inner binding. Any
		/// ArgumentException raised while compiling is rethrown as a SubFormException carrying the
		/// offending form.
		/// </summary>
		public ISqlGenerationResult CompileForm(object form, params Symbol[] options)
		{
			try
			{
				ISqlGenerationResult result = null;
				var currentContext = this;
				if (form is SingleList)
				{
					var formList = (SingleList)form;
					var operatorName = formList.First as Symbol;
					// For example, a list whose first element is a number or a nested list is
					// rejected here.
					if (operatorName == null) throw new ArgumentException("Expected operator name symbol at start of list.");
					// The loop stops at the first context that handles the operator, or runs off
					// the root with result still null.
					while (currentContext != null && !currentContext.TryCompileCallForm(this, operatorName, formList, options, out result))
						currentContext = currentContext.ParentContext;
					if (result == null)
						throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Operator '{0}' is not recognized.", operatorName));
				}
				else if (form is Symbol)
				{
					var symbol = (Symbol)form;
					// Because the search starts at this context, an inner definition of a symbol
					// shadows an outer one with the same name.
					while (currentContext != null && !currentContext.TryCompileSymbolReference(symbol, out result))
						currentContext = currentContext.ParentContext;
					if (result == null)
						throw new ArgumentException("Encountered a reference to column [" + symbol.Name + "], which is not defined in the current context.");
				}
				else
					result = CompileLiteral(form);
				return result;
			}
			catch (ArgumentException e)
			{
				throw new SubFormException(form, e);
			}
		}

		/// <summary>
		/// With throwOnFailure false, a form that no context can compile yields null instead of an
		/// exception.
		/// </summary>
		public ISqlGenerationResult CompileLiteral(object form, bool throwOnFailure = true)
		{
			ISqlGenerationResult result = null;
			var currentContext = this;
			while (currentContext != null && !currentContext.TryCompileLiteral(this, form, out result))
				currentContext = currentContext.ParentContext;
			if (throwOnFailure && result == null)
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Don't know how to compile {0} to SQL.", form.GetType()));
			return result;
		}

		/// <summary>
		/// The base reports the parent's value, and 0 at the root; a subclass may override it to
		/// report suffixes it allocates itself.
		/// </summary>
		public virtual int LastCorrelationNameSuffixUsed
		{
			get { return ParentContext == null ? 0 : ParentContext.LastCorrelationNameSuffixUsed; }
		}

		/// <summary>
		/// Sources are yielded innermost first, followed by each ancestor's sources in order.
		/// </summary>
		public IEnumerable<QuerySqlTextGenerator> BindingSources
		{
			get
			{
				if (LocalBindingSource != null)
					yield return LocalBindingSource;
				if (ParentContext != null)
				{
					foreach (var bindingSource in ParentContext.BindingSources)
						yield return bindingSource;
				}
			}
		}

		/// <summary>
		/// Local bindings are checked first, so an inner binding hides an outer one, and the chain
		/// throws only after the root also has none.
		/// </summary>
		public ICommonType GetValueBindingType(Symbol name)
		{
			ISymbolValueBinding binding;
			if (TryGetLocalBinding(name, out binding))
				return binding.ReferenceGenerator.CommonType;
			if (ParentContext == null) throw new ArgumentException("No binding found in this context for symbol " + name);
			return ParentContext.GetValueBindingType(name);
		}

		/// <summary>
		/// This member delegates up the parent chain, and at the root, which has no parent, it
		/// throws.
		/// </summary>
		public TableDescriptor GetTableDescriptor(TableReference tableReference)
		{
			if (ParentContext == null) throw new ArgumentException("Table referenced by TableReference is not defined: " + tableReference.ToString(int.MaxValue, int.MaxValue, false));
			return ParentContext.GetTableDescriptor(tableReference);
		}
	}
}
