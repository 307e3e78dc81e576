/*
 * Keeps an ordered, name-unique list of report class factories in an ArrayList and lets callers
 * index and enumerate them. A new collection already holds a CommonReportClassFactory, so a later
 * Add of a factory with that name is ignored. The Enumerator walks the collection through its
 * indexer and Count, so it sees the live list rather than a snapshot.
 */
using System;
using System.Collections;

namespace TelveTro.Practice.Reports
{
    public class ModuleReportClassFactoryCollection : ICollection
    {
        private readonly ArrayList _factories = new ArrayList();

        #region Constructors

        public ModuleReportClassFactoryCollection()
        {
            Add(new CommonReportClassFactory());
        }

        #endregion

        #region Public Properties

        public IModuleReportClassFactory this[int index]
        {
            get
            {
                return _factories[index] as IModuleReportClassFactory;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Appends only when no held factory has the same Name; a duplicate is dropped silently, so
        /// the first factory added under a name is the one kept.
        /// </summary>
        public void Add(IModuleReportClassFactory reportClassFactory)
        {
            foreach(IModuleReportClassFactory factory in _factories)
            {
                if(factory.Name == reportClassFactory.Name)
                {
                    return;
                }
            }

            _factories.Insert(_factories.Count, reportClassFactory);
        }

        /// <summary>
        /// Removes the first factory whose Name matches and returns at once, so the ArrayList
        /// enumeration never continues after the list has changed; an unknown name does nothing.
        /// </summary>
        public void Remove(string name)
        {
            foreach(IModuleReportClassFactory factory in _factories)
            {
                if(factory.Name == name)
                {
                    _factories.Remove(factory);
                    return;
                }
            }
        }

        #region ICollection Members

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public int Count
        {
            get
            {
                return _factories.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            _factories.CopyTo(array, index);
        }

        /// <summary>
        /// Locking on SyncRoot locks this collection object itself; the collection takes no locks
        /// of its own.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region IEnumerable Members

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        #endregion
    }

    public class Enumerator : IEnumerator
    {
        private readonly ModuleReportClassFactoryCollection _factories;
        /// <summary>
        /// Starts before the first item, so reading Current before MoveNext indexes at -1 and the
        /// ArrayList throws.
        /// </summary>
        private int _position = -1;

        public Enumerator(ModuleReportClassFactoryCollection factories)
        {
            _factories = factories;
        }

        public IModuleReportClassFactory Current
        {
            get
            {
                return _factories[_position];
            }
        }

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get
            {
                return _factories[_position];
            }
        }

        public void Reset()
        {
            _position = -1;
        }

        /// <summary>
        /// Advances while a next index exists and reads Count on every call, so items added or
        /// removed during a walk change where it stops instead of raising an error.
        /// </summary>
        public bool MoveNext()
        {
            if (_position < _factories.Count - 1)
            {
                ++_position;
                return true;
            }

            return false;
        }

        #endregion
    }
}
