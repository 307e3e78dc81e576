using System;
using System.Collections;
using System.Threading;

namespace TelveTro.Common.Reports.Formulas
{
	/// <summary>
	/// A collection of or dealing with Variable Definitions.
	/// </summary>
	public class VariableDefinitionCollection
	{
		/// <summary>
		/// All of the variable types are put into this list.
		/// </summary>
		private readonly ArrayList _allVariableDefinitions = new ArrayList();
		/// <summary>
		/// The keys are the VariableSubsetCriteria; the values are hash tables which contain a list of characters as keys
		/// and then another hashtable as values.  The secondary hashtables contain the variable name as a key and the
		/// VariableDefinition that variable name refers to as value.
		///  </summary>
		private readonly Hashtable _variableListsForCriteria = new Hashtable();
		private bool _showedDuplicateVariableMessage = false;
		private VariableSubsetCriteriaBase _defaultSubsetCriteria;

		internal bool LoadingVariableDefinitions { get; set; }

		/// <summary>
		/// Definitions may be added only while LoadingVariableDefinitions is true, otherwise
		/// InvalidOperationException is thrown; a null definition returns false.
		/// </summary>
		public bool Add(VariableDefinition variableDefinition)
		{
			if (!LoadingVariableDefinitions)
			{
				throw new System.InvalidOperationException();
			}
			if(variableDefinition == null)
			{
				return(false);
			}
			_allVariableDefinitions.Add(variableDefinition);
			return true;
		}


		public Hashtable GetAllVariableDefinitions()
		{
			return(this.GetAllVariableDefinitions(null));
		}

		public Hashtable GetAllVariableDefinitions(VariableSubsetCriteriaBase subsetCriteria)
		{
			//Make sure the variables are fully loaded before we pass any of them back.
			while (LoadingVariableDefinitions) 
			{
				Thread.Sleep(0);
			}
			if(subsetCriteria == null)
			{
				subsetCriteria = _defaultSubsetCriteria ?? (_defaultSubsetCriteria = new VariableSubsetCriteriaBase());
			}
			// Results are cached per criteria object, so a new criteria instance is only a cache
			// hit if its Equals and GetHashCode match an earlier one; the default criteria object is
			// kept and reused so that calls without criteria hit the cache.
			Hashtable list = this._variableListsForCriteria[subsetCriteria] as Hashtable;
			if(list != null)
			{
				//we've already gotten this info
				return(list);
			}
			list = new Hashtable();
			foreach(VariableDefinition variableDefinition in this._allVariableDefinitions)
			{
				// The static FitsCriteria is given only the definition, not subsetCriteria, so
				// every criteria value builds the same set.
				if(VariableSubsetCriteriaBase.FitsCriteria(variableDefinition))
				{
					if(this._showedDuplicateVariableMessage == false)
					{
						_showedDuplicateVariableMessage = true;
					}

					string upperCaseVariableName = variableDefinition.VariableNameUPPER;
					// Definitions are grouped by the first upper-case character; an empty name
					// throws IndexOutOfRangeException, and a later duplicate name overwrites an
					// earlier one.
					char variableCharacter = upperCaseVariableName[0];
					Hashtable variableCharacterList = (Hashtable) list[variableCharacter];
					if(variableCharacterList == null)
					{
						variableCharacterList = new Hashtable();
					}
					variableCharacterList[upperCaseVariableName] = variableDefinition;
					list[variableCharacter] = variableCharacterList;
				}
			}
			//store the hashtable
			this._variableListsForCriteria[subsetCriteria] = list;
			return(list);
		}

		public VariableDefinition GetVariableDefinition(string variableName, VariableSubsetCriteriaBase subsetCriteria)
		{
			if(variableName == null)
			{
				return null;
			}
			Hashtable list = this.GetAllVariableDefinitions(subsetCriteria);
			if(list == null)
			{
				throw new InvalidOperationException("list == null");
			}
			string upperCaseVariableName = variableName.ToUpperInvariant();
			// An empty name throws IndexOutOfRangeException, and an unknown first character throws
			// InvalidOperationException rather than returning null; an unknown name with a known
			// first character returns null.
			Hashtable variableCharacterList = (Hashtable) list[upperCaseVariableName[0]];
			if(variableCharacterList == null)
			{
				throw new InvalidOperationException("hashtable == null");
			}
			return(variableCharacterList[upperCaseVariableName] as VariableDefinition);
		}

		internal void ResetVariableDefinitionsForCriteria(VariableSubsetCriteriaBase subsetCriteria)
		{
			// Drops the cached lookup so the next call for this criteria rebuilds it from all
			// definitions.
			this._variableListsForCriteria.Remove(subsetCriteria);
		}

		internal void Clear()
		{
			this._allVariableDefinitions.Clear();
			this._variableListsForCriteria.Clear();
			this._showedDuplicateVariableMessage = false;
		}
	}
}
