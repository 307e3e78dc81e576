/*
 * Collects integer key values from changed tables, grouped by key column name, with one helper per
 * column. It exposes every collected key, or its Expression form, across all columns.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {

    /// Simple data structure optimized for doing key lookups.
    internal class IntegrityConstraintKeyBag {
        private readonly Dictionary<string, IntegrityContraintKeyBagHelper> _columnNameToKeys 
            = new Dictionary<string, IntegrityContraintKeyBagHelper>();

        /// <summary>
        /// A null table is ignored. The first call for a column name creates its helper, and later
        /// calls for that name add to the same helper.
        /// </summary>
        public void AddKeys([CanBeNull]DataTable tableChanges, [NotNull]string keyColumnName) {
            if (tableChanges == null) {
                return;
            }

            if (!_columnNameToKeys.TryGetValue(keyColumnName, out IntegrityContraintKeyBagHelper keyCollection)) {
                keyCollection = new IntegrityContraintKeyBagHelper(keyColumnName);
                _columnNameToKeys.Add(keyColumnName, keyCollection);
            }

            keyCollection.AddKeys(tableChanges.AsEnumerable());
        }

        /// <summary>
        /// Flattens keys from all columns in dictionary order; the same value under two columns
        /// appears twice.
        /// </summary>
        public IEnumerable<int> Keys {
            get { return _columnNameToKeys.Values.SelectMany(collection => collection.Keys); }
        }

        public IEnumerable<Expression> KeysAsExpressions {
            get { return _columnNameToKeys.Values.SelectMany(collection => collection.KeysAsExpressions); }
        }
    }
}
