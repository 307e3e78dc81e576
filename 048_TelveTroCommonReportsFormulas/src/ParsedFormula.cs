/*
 * Holds a formula as a flat, ordered list of items, such as Operator, BooleanValue, nested Formula
 * and VariableBase objects, tied to a FormulaEngine, and rewrites that list in place. Each rewrite
 * works on its own list and recurses into Formula items (through their ParsedFormula) and
 * VariableBase items, so it reaches the whole tree. FixEqualsFalseExpressions builds on
 * FlipComparisonAndLogicExpressions and then calls RemoveEqualsTrue and RemoveNotEqualsFalse to
 * tidy the result. Brackets and enclosing parentheses are flags that only StringRepresentation
 * renders; they are never list items.
 */
using System;
using System.Collections;
using System.Text;
using JetBrains.Annotations;

namespace TelveTro.Common.Reports.Formulas
{
	public class ParsedFormula : IEnumerable
	{
		/// <summary>
		/// The copy constructor gives each copy its own list, but the item objects themselves are
		/// shared between copies.
		/// </summary>
		private readonly ArrayList list;
		private bool hasBrackets;
		private bool allInParentheses;
		private bool isValid = true;
		private readonly FormulaEngine _formulaEngine;
		private readonly IFormulaContainer formulaContainer;

		public object this[int index]
		{
			get => list[index];
            set => list[index] = value;
        }

		/// <summary>
		/// Concatenates the items with no separators, wrapping them in parentheses first and
		/// brackets outside those; with both flags set the result reads "[(" ... ")]".
		/// </summary>
		public string StringRepresentation
		{
			get
			{
				var builder = new StringBuilder();

				if (HasBrackets)
				{
					builder.Append("[");
				}

				if (AllInParentheses)
				{
					builder.Append("(");
				}

				foreach (var item in list)
				{
					builder.Append(InvariantCulture.ToString(item));
				}

				if (AllInParentheses)
				{
					builder.Append(")");
				}

				if (HasBrackets)
				{
					builder.Append("]");
				}

				return builder.ToString();
			}
		}

		public bool HasBrackets
		{
			get => hasBrackets;
            set => hasBrackets = value;
        }

		public bool AllInParentheses
		{
			get => allInParentheses;
            set => allInParentheses = value;
        }

		public bool IsValid
		{
			get => isValid;
            set => isValid = value;
        }

	    [NotNull]
	    public FormulaEngine FormulaEngine => _formulaEngine;

		public int Count => list.Count;

		internal IFormulaContainer FormulaContainer => formulaContainer;

		public ParsedFormula(FormulaEngine formulaEngine)
			: this(formulaEngine, null) { }

		public ParsedFormula(FormulaEngine formulaEngine, IFormulaContainer formulaContainer)
		{
            if (formulaEngine == null)
            {
                throw new ArgumentNullException(nameof(formulaEngine));
            }

			list = new ArrayList();
			isValid = true;
			_formulaEngine = formulaEngine;
			this.formulaContainer = formulaContainer;
		}

		/// <summary>
		/// Copies the list shallowly along with both display flags; IsValid is not copied and
		/// always starts true.
		/// </summary>
		public ParsedFormula(ParsedFormula formula)
		{
            if (formula.FormulaEngine == null)
            {
                throw new ArgumentException("formula.FormulaEngine == null");
            }

			list = new ArrayList(formula.list);
			hasBrackets = formula.HasBrackets;
			allInParentheses = formula.AllInParentheses;
			isValid = true;
			_formulaEngine = formula.FormulaEngine;
			formulaContainer = formula.FormulaContainer;
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public override string ToString()
		{
			return StringRepresentation;
		}

		public void Add([NotNull] object item)
		{
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

			list.Add(item);
		}

		/// <summary>
		/// Does nothing when the list is empty.
		/// </summary>
		public void RemoveFromBack()
		{
			if (list.Count > 0)
			{
				list.RemoveAt(checked(list.Count - 1));
			}
		}

		public bool Replace(object itemToReplace, object newItem)
		{
			return Replace(new[] { itemToReplace }, newItem);
		}

		public bool Replace(object[] itemsToReplace, object newItem)
			// Returns true if an only if one or more items were replaced.
		{
			if ((itemsToReplace == null) || (itemsToReplace.Length == 0))
			{
                throw new ArgumentOutOfRangeException(nameof(itemsToReplace));
			}

			// The first item is located with IndexOf, which compares with Equals. The following
			// items are compared with !=, which on object values tests reference identity.
			var index = list.IndexOf(itemsToReplace[0]);
			if (index != -1)
			{
				if (itemsToReplace.Length > 1)
				{
					// On a mismatch the search resumes just after the current start, and
					// otherIndex is reset to 0 so the loop's increment restarts matching at 1.
					for (var otherIndex = 1; otherIndex < itemsToReplace.Length; otherIndex = checked(otherIndex + 1))
					{
						if (list[checked(index + otherIndex)] != itemsToReplace[otherIndex])
						{
							index = list.IndexOf(itemsToReplace[0], checked(index + 1));
							if (index == -1)
							{
								return false;
							}

							otherIndex = 0;
						}
					}
				}

				// Example: replacing [+, b] with X in [a, +, b, *, c] matches at index 1. X is
				// inserted at 1, giving [a, X, +, b, *, c], and two removals at index 2 leave [a,
				// X, *, c]. Only the first match in this list is replaced.
				list.Insert(index, newItem);

				for (var counter = 0; counter < itemsToReplace.Length; counter = checked(counter + 1))
				{
					list.RemoveAt(checked(index + 1));
				}

				return true;
			}
			// With no match at this level, nested formulas and variables are tried in order, and
			// the search stops at the first one that reports a replacement.
			foreach (var item in list)
			{
				var formula = item as Formula;
				if (formula != null)
				{
					if (formula.ParsedFormula.Replace(itemsToReplace, newItem))
					{
						return true;
					}
				}
				else
				{
					var variable = item as VariableBase;
					if ((variable != null) && variable.Replace(itemsToReplace, newItem))
					{
						return true;
					}
				}
			}

			return false;
		}

		public void Clear()
		{
			list.Clear();
		}

		public void FlipComparisonAndLogicExpressions()
			//Flips all comparison and logic expressions from the first to the last item.
		{
			// An empty list returns early because list[0] would not exist.
			if (list.Count == 0)
			{
				return;
			}

			FlipComparisonAndLogicExpressions(list[0], list[checked(list.Count - 1)]);
		}

		/// <summary>
		/// Both items are located with IndexOf, so a repeated item resolves to its first position.
		/// The range is inclusive, and its ends may be given in either order.
		/// </summary>
		private void FlipComparisonAndLogicExpressions(object startItem, object endItem)
		{
            if (startItem == null)
            {
                throw new ArgumentNullException(nameof(startItem));
            }

            if (endItem == null)
            {
                throw new ArgumentNullException(nameof(endItem));
            }

			if (list.Count == 0)
			{
				return;
			}

			var startIndex = list.IndexOf(startItem);
			var endIndex = list.IndexOf(endItem);
			if (startIndex == -1)
			{
				throw new ArgumentException(FormulaStrings.ErrorMessage_ParsedFormulaMissingItem(FormulaEngine.LanguageInfo), nameof(startItem));
			}

			if (endIndex == -1)
			{
				throw new ArgumentException(FormulaStrings.ErrorMessage_ParsedFormulaMissingItem(FormulaEngine.LanguageInfo), nameof(endItem));
			}

			if (startIndex > endIndex)
			{
				var temp = endIndex;
				endIndex = startIndex;
				startIndex = temp;
			}

			// Each comparison becomes its negation and AND and OR swap, in the manner of De
			// Morgan's laws. Operators not listed here are left unchanged.
			for (var index = startIndex; index <= endIndex; index = checked(index + 1))
			{
				var item = list[index];
				var itemAsOperator = item as Operator;
				if (itemAsOperator != null)
				{
					switch (itemAsOperator.OperatorString)
					{
						case "<":
						{
							list[index] = Operator.GetOperator(">=");
							break;
						}

						case "<=":
						{
							list[index] = Operator.GetOperator(">");
							break;
						}

						case ">":
						{
							list[index] = Operator.GetOperator("<=");
							break;
						}

						case ">=":
						{
							list[index] = Operator.GetOperator("<");
							break;
						}

						case "=":
						{
							list[index] = Operator.GetOperator("<>");
							break;
						}

						case "<>":
						{
							list[index] = Operator.GetOperator("=");
							break;
						}

						case "AND":
						{
							list[index] = Operator.GetOperator("OR");
							break;
						}

						case "OR":
						{
							list[index] = Operator.GetOperator("AND");
							break;
						}
					}
				}
				else
				{
					var itemAsFormula = item as Formula;
					if (itemAsFormula != null)
					{
						// A nested formula is flipped over its full length, not limited by the
						// outer range.
						itemAsFormula.ParsedFormula.FlipComparisonAndLogicExpressions();
					}
					else
					{
						var itemAsVariable = item as VariableBase;
						itemAsVariable?.FlipComparisonAndLogicExpressions();
					}
				}
			}
		}

		public void FixEqualsFalseExpressions()
			// Changes cases of FormulaParsed "[a + 1 <= 5 = false]" to FormulaParsed "[a + 1 > 5]".
		{
			if (list.Count == 0)
			{
				return;
			}

			for (var index = 0; index < list.Count; index = checked(index + 1))
			{
				var item = list[index];
				var itemAsOperator = item as Operator;
				if (itemAsOperator != null)
				{
					// Only an '=' directly followed by a false BooleanValue is handled, so the
					// last item can never start such a pair.
					if ((itemAsOperator.OperatorString == "=") && (index < checked(list.Count - 1)))
					{
						var nextItem = list[checked(index + 1)];
						var nextItemAsBoolean = nextItem as BooleanValue;
						if ((nextItemAsBoolean != null) && !nextItemAsBoolean.Value)
						{
							object comparisonStartItem = null;

							var foundComparison = false;
							// Walks left to find where the comparison begins. The range starts
							// after the first lower-precedence operator, meaning a higher
							// OrderOfOperationsIndex, found left of a comparison. It falls back to
							// item 0 only when a comparison was found.
							for (var previousIndex = checked(index - 1); previousIndex >= 0; previousIndex = checked(previousIndex - 1))
							{
								var previousItem = list[previousIndex];
								// Item 0 is taken as the start without checking whether it is an
								// operator.
								if (previousIndex == 0)
								{
									if (foundComparison)
									{
										comparisonStartItem = previousItem;
									}
								}
								else
								{
									var previousItemAsOperator = previousItem as Operator;
									if (previousItemAsOperator != null)
									{
										if (previousItemAsOperator.OperatorType == OperatorType.Comparison)
										{
											foundComparison = true;
										}
										else if (foundComparison && (previousItemAsOperator.OrderOfOperationsIndex > itemAsOperator.OrderOfOperationsIndex))
										{
											comparisonStartItem = list[checked(previousIndex + 1)];
											break;
										}
									}
								}
							}

							// Trace for [a, +, 1, <=, 5, =, false] when the walk reaches item 0:
							// the start is a, and the flip turns <= into > and = into <>, giving
							// [a, +, 1, >, 5, <>, false]. RemoveNotEqualsFalse then drops the <>
							// and the false, leaving [a, +, 1, >, 5]. If no comparison was found,
							// nothing changes and the scan continues. Returning here fixes at most
							// one pair per list per call.
							if (comparisonStartItem != null)
							{
								FlipComparisonAndLogicExpressions(comparisonStartItem, nextItem);
								RemoveEqualsTrue();
								RemoveNotEqualsFalse();
								return;
							}
						}
					}
				}
				else
				{
					var itemAsFormula = item as Formula;
					if (itemAsFormula != null)
					{
						itemAsFormula.ParsedFormula.FixEqualsFalseExpressions();
					}
					else
					{
						var itemAsVariable = item as VariableBase;
						itemAsVariable?.FixEqualsFalseExpressions();
					}
				}
			}
		}

        // Changes cases of FormulaParsed "[a + 1 <= 5 = true]" to FormulaParsed "[a + 1 <= 5]".
        // If we only did this on simple expressions, we would have to not only handle a case such as "[a + 1 <= 5 = true]"
        // but we would have to also handle more complex expressions such as "[ a + 1 <= 5 = 2 > 1 ]".
        // Since this can get complicated, just attempt to remove the "= true" for all expressions even if they're
        // more complicated than simple expressions.
        public void RemoveEqualsTrue()
		{
			// Scans from the back. When a pair is removed, the higher index goes first so the
			// lower index still points at the right item.
			for (var index = checked(list.Count - 1); index>= 0; index = checked(index - 1))
			{
				var item = list[index];
				var itemAsBoolean = item as BooleanValue;
				if ((itemAsBoolean != null) && itemAsBoolean.Value)
				{
					object comparisonItemBefore = null;
					if (index > 0)
					{
						comparisonItemBefore = list[checked(index - 1)];
					}

					// Case "comparison = true": the '=' sits just before the true, and an operator
					// of type Comparison must be found at or before that '='.
					if (comparisonItemBefore is Operator comparisonItemBeforeOperator 
                                                     && comparisonItemBeforeOperator.OperatorString == "=")
					{
						var foundComparison = false;
						for (var previousIndex = checked(index - 1); previousIndex >= 0; previousIndex = checked(previousIndex - 1))
						{
							var previousItem = list[previousIndex];
							var previousItemAsOperator = previousItem as Operator;
							if ((previousItemAsOperator != null) && (previousItemAsOperator.OperatorType == OperatorType.Comparison))
							{
								foundComparison = true;
								break;
							}
						}

						// Only the first qualifying pair found in this list is removed per call.
						if (foundComparison)
						{
							list.RemoveAt(index);
							list.RemoveAt(checked(index - 1));
							return;
						}
					}
					else
					{
						// Case "true = comparison": the '=' follows the true, and an operator of
						// type Comparison must be found somewhere after the true.
						object comparisonItemAfter = null;
						if (index < checked(list.Count - 1))
						{
							comparisonItemAfter = list[checked(index + 1)];
						}

						if (comparisonItemAfter is Operator comparisonItemAfterOperator
                                                 && comparisonItemAfterOperator.OperatorString == "=")
						{
							var foundComparison = false;
							for (var nextIndex = index; nextIndex < list.Count; nextIndex = checked(nextIndex + 1))
							{
								var nextItem = list[nextIndex];
								var nextItemAsOperator = nextItem as Operator;
								if ((nextItemAsOperator != null) && (nextItemAsOperator.OperatorType == OperatorType.Comparison))
								{
									foundComparison = true;
									break;
								}
							}

							if (foundComparison)
							{
								list.RemoveAt(checked(index + 1));
								list.RemoveAt(index);
								return;
							}
						}
					}
				}
				else
				{
					// Items that are not a true value are searched recursively when they are
					// formulas or variables, so nested lists are cleaned independently of this
					// one.
					var itemAsFormula = item as Formula;
					if (itemAsFormula != null)
					{
						itemAsFormula.ParsedFormula.RemoveEqualsTrue();
					}
					else
					{
						var itemAsVariable = item as VariableBase;
						itemAsVariable?.RemoveEqualsTrue();
					}
				}
			}
		}

		/// <summary>
		/// Mirrors RemoveEqualsTrue for "comparison &lt;&gt; false" and "false &lt;&gt;
		/// comparison", removing the '&lt;&gt;' together with the false. FixEqualsFalseExpressions
		/// relies on it to clean up after it flips '=' to '&lt;&gt;'.
		/// </summary>
		public void RemoveNotEqualsFalse()
		{
			for (var index = checked(list.Count - 1); index >= 0; index = checked(index - 1))
			{
				var item = list[index];
				var itemAsBoolean = item as BooleanValue;
				if ((itemAsBoolean != null) && !itemAsBoolean.Value)
				{
					object comparisonItemBefore = null;
					if (index > 0)
					{
						comparisonItemBefore = list[checked(index - 1)];
					}

					if (comparisonItemBefore is Operator comparisonItemBeforeOperator 
                                                     && comparisonItemBeforeOperator.OperatorString == "<>")
					{
						var foundComparison = false;
						for (var previousIndex = checked(index - 1); previousIndex >= 0; previousIndex = checked(previousIndex - 1))
						{
							var previousItem = list[previousIndex];
							var previousItemAsOperator = previousItem as Operator;
							if ((previousItemAsOperator != null) && (previousItemAsOperator.OperatorType == OperatorType.Comparison))
							{
								foundComparison = true;
								break;
							}
						}

						if (foundComparison)
						{
							list.RemoveAt(index);
							list.RemoveAt(checked(index - 1));
							return;
						}
					}
					else
					{
						object comparisonItemAfter = null;
						if (index < checked(list.Count - 1))
						{
							comparisonItemAfter = list[checked(index + 1)];
						}

						if (comparisonItemAfter is Operator comparisonItemAfterOperator
                                                 && comparisonItemAfterOperator.OperatorString == "<>")
						{
							var foundComparison = false;
							for (var nextIndex = index; nextIndex < list.Count; nextIndex = checked(nextIndex + 1))
							{
								var nextItem = list[nextIndex];
								var nextItemAsOperator = nextItem as Operator;
								if ((nextItemAsOperator != null) && (nextItemAsOperator.OperatorType == OperatorType.Comparison))
								{
									foundComparison = true;
									break;
								}
							}

							if (foundComparison)
							{
								list.RemoveAt(checked(index + 1));
								list.RemoveAt(index);
								return;
							}
						}
					}
				}
				else
				{
					var itemAsFormula = item as Formula;
					if (itemAsFormula != null)
					{
						itemAsFormula.ParsedFormula.RemoveNotEqualsFalse();
					}
					else
					{
						var itemAsVariable = item as VariableBase;
						itemAsVariable?.RemoveNotEqualsFalse();
					}
				}
			}
		}

        // Changes cases of FormulaParsed "[[[0]]]" to FormulaParsed "[0]".
        // Changes cases of FormulaParsed "[SUM([0] + [1])]" to FormulaParsed "SUM([0] + [1])".
        public void RemoveExtraNestedFormulas()
        {
            // Collapses from the inside out: children are simplified first, so each nesting level
            // shrinks as the recursion unwinds. A child is replaced by its single item only when
            // that item's runtime type exactly equals the child's type, so a different Formula
            // subclass is kept.
            for (var index = checked(list.Count - 1); index >= 0; index = checked(index - 1))
            {
	            var item = list[index];
	            if (item is Formula itemAsFormula)
	            {
		            itemAsFormula.ParsedFormula.RemoveExtraNestedFormulas();
		            if (itemAsFormula.ParsedFormula.Count == 1 && itemAsFormula.ParsedFormula[0].GetType() == itemAsFormula.GetType())
		            {
			            list[index] = itemAsFormula.ParsedFormula[0];
		            }
	            }
	            else
	            {
		            if(item is VariableBase itemAsVariable)
		            {
			            itemAsVariable.RemoveExtraNestedFormulas();
		            }
	            }
            }
        }

		/// <summary>
		/// Returns an empty array for a null type or an invalid formula, and an invalid nested
		/// formula adds nothing from inside it. Matches are gathered depth-first in list order,
		/// with a matching Formula or VariableBase added before anything found inside it.
		/// </summary>
		public object[] FindAllObjectsOfType(Type type)
		{
			if (type == null)
			{
				return new object[0];
			}

			if (!IsValid)
			{
				return new object[0];
			}

			var results = new ArrayList();
			foreach (var item in this)
			{
				if (type.IsInstanceOfType(item))
				{
					results.Add(item);
				}

				var itemAsFormula = item as Formula;
				if (itemAsFormula != null)
				{
					results.AddRange(itemAsFormula.ParsedFormula.FindAllObjectsOfType(type));
				}
				else
				{
					var itemAsVariable = item as VariableBase;
					if (itemAsVariable != null)
					{
						results.AddRange(itemAsVariable.FindAllObjectsOfType(type));
					}
				}
			}

			return results.ToArray();
		}
	}
}
