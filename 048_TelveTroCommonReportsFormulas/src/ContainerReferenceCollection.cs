/*
 * Ordered list of ContainerReference items backed by an ArrayList, used to register references and
 * to find those belonging to one holding container. Add accepts duplicates and null. Remove drops
 * only the first match. Remove and Contains go through ArrayList and so use the items' Equals.
 */
using System.Collections;

namespace TelveTro.Common.Reports.Formulas
{
    public class ContainerReferenceCollection : IEnumerable
    {
        private readonly ArrayList _list = new ArrayList();

        public ContainerReference this[int index]
        {
            get
            {
                return (ContainerReference)_list[index];
            }
            set
            {
                _list[index] = value;
            }
        }

        public ContainerReferenceCollection()
        {
        }

        /// <summary>
        /// Copies the item references, not the items, so both collections share the same
        /// ContainerReference objects; a null source gives an empty collection.
        /// </summary>
        public ContainerReferenceCollection(ContainerReferenceCollection containerReferenceList)
        {
            if (containerReferenceList == null)
            {
                return;
            }
            foreach (ContainerReference containerReference in containerReferenceList)
            {
                Add(containerReference);
            }
        }

        public void Add(ContainerReference containerReference)
        {
            _list.Add(containerReference);
        }

        public void Remove(ContainerReference containerReference)
        {
            _list.Remove(containerReference);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(ContainerReference containerReference)
        {
            return _list.Contains(containerReference);
        }

        /// <summary>
        /// Matches holders by reference identity. For example, a container with two references in a
        /// list of five gets those two back in list order; with no match the result is an empty
        /// array.
        /// </summary>
        public ContainerReference[] GetReferencesInContainer(IFormulaContainer container)
        {
            ArrayList arrayList = new ArrayList();
            foreach (ContainerReference item in this)
            {
                if (item.FormulaContainer == container)
                {
                    arrayList.Add(item);
                }
            }
            return (ContainerReference[])arrayList.ToArray(typeof(ContainerReference));
        }

        public int Count => _list.Count;

        /// <summary>
        /// Enumerating while Add or Remove changes the list makes the ArrayList enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
