/*
 * A typed, list-backed collection of formula containers; every member casts to and from
 * IFormulaContainer over the untyped storage of CollectionBase.
 */
namespace TelveTro.Common.Reports.Formulas
{
	public class FormulaContainerCollection : System.Collections.CollectionBase
	{
		public FormulaContainerCollection() {
		}
		
		/// <summary>
		/// Copies the entries of the given collection in index order; the containers themselves are
		/// shared with it, not duplicated.
		/// </summary>
		public FormulaContainerCollection(FormulaContainerCollection collection) {
			foreach (IFormulaContainer formulaContainer in collection) {
				Add(formulaContainer);
			}
		}
		
		public IFormulaContainer this[int index] {
			get {
				return (IFormulaContainer)List[index];
			}
			set {
				List[index] = value;
			}
		}
		
		public void Insert(int index, IFormulaContainer value) {
			List.Insert(index, value);
		}
		
		public void Remove(IFormulaContainer value) {
			// The loop walks backwards so that removals do not shift the indices still to be
			// visited. It removes one entry for every position holding the same instance as value,
			// so duplicates of it are all removed.
			for (int i = List.Count - 1; i >= 0; i--) {
				IFormulaContainer existingValue = (IFormulaContainer) this.List[i];
				if (existingValue == value) {
					List.Remove(existingValue);
				}
			}
		}
		
		public int Add(IFormulaContainer value) {
			return List.Add(value);
		}
		
		public bool Contains(IFormulaContainer value) {
			return List.Contains(value);
		}
		
		public IFormulaContainer[] ToArray() {
			// Entries are copied in index order, so the array matches the collection's order at
			// the time of the call.
			var array = new IFormulaContainer[Count];
			int listCount = Count;
			for (int i = 0; i < listCount; i++) {
				array[i] = this[i];
			}
			return array;
		}
	}
}
