/*
 * Builds a read-only registry of entity singletons, keyed by table name and compared
 * case-insensitively under the invariant culture. The constructor first copies the entries of the
 * given factories, then scans the assembly's exported concrete classes that implement IEntity and
 * reads each one's public static Instance property. Duplicate table names and classes that cannot
 * supply an instance are collected rather than thrown at once. After the whole scan they are
 * raised together as one InvalidOperationException, so one bad class does not hide the others.
 * After construction the list is only read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace TelveTro.Common.DataService {
    public class CommonEntityFactory {
        private readonly SortedList<string, IEntity> _allEntities;

        public CommonEntityFactory(Assembly entityAssembly, params CommonEntityFactory[] additionalEntities) {
            // Because of the ignore-case comparer, "Orders" and "orders" count as the same table
            // name and are reported as a duplicate.
            _allEntities = new SortedList<string, IEntity>(StringComparer.InvariantCultureIgnoreCase);
            if (_allEntities.Values.Any(e => e.IsPrototype)) {
                throw new NotImplementedException(Translate.DeveloperInfo("Prototype entities are no longer supported."));
            }
            var errors = new StringBuilder();
            // Entries from additional factories are added before the assembly's own types, so on a
            // clash the earlier entity stays registered and the later class is named in the error.
            foreach (var factory in additionalEntities) {
                foreach (var ent in factory._allEntities.Values) {
                    IEntity existing;
                    if (_allEntities.TryGetValue(ent.TableName, out existing)) {
                        errors.AppendLine();
                        errors.AppendFormat("Entity classes {0} and {1} have the same table name.", existing.GetType().FullName, ent.GetType().FullName);
                    } else {
                        _allEntities.Add(ent.TableName, ent);
                    }
                }
            }
            foreach (var type in entityAssembly.GetExportedTypes()) {
                // GetInterface looks the interface up by its full name, and comparing the result
                // with typeof(IEntity) skips a same-named interface from another assembly.
                if (!type.IsClass || type.IsAbstract || type.GetInterface(typeof(IEntity).FullName) != typeof(IEntity)) {
                    continue;
                }
                IEntity ent;
                try {
                    ent = CreateBusinessEntity(type);
                } catch (Exception exc) {
                    // Get the inner-most exception message
                    var innermostException = exc;
                    while (innermostException.InnerException != null) {
                        innermostException = innermostException.InnerException;
                    }
                    errors.AppendLine();
                    errors.AppendFormat("Couldn't create business entity for {0}: {1}", type.FullName, innermostException.Message);
                    continue;
                }
                IEntity existing;
                if (_allEntities.TryGetValue(ent.TableName, out existing)) {
                    errors.AppendLine();
                    errors.AppendFormat("Entity classes {0} and {1} have the same table name.", existing.GetType().FullName, ent.GetType().FullName);
                } else {
                    _allEntities.Add(ent.TableName, ent);
                }
            }
            if (errors.Length > 0) {
                throw new InvalidOperationException("Errors occurred while loading entity objects:" + errors);
            }
        }

        private static IEntity CreateBusinessEntity(Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            IEntity ent;
            // A type without a public static Instance property throws NotSupportedException, which
            // the constructor catches and records as a load error.
            var instanceProperty = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public);
            if (instanceProperty != null) {
                ent = (IEntity)instanceProperty.GetValue(null, null);
            } else {
                throw new NotSupportedException(StringFormatter.Format("Entity {0} does not have the required public static Instance property.", type.Name));
            }
            // A getter that returns null is reported as EntityNotFoundException, which the
            // constructor also records rather than letting it escape.
            if (ent == null) {
                throw new EntityNotFoundException("No business entity found for type named " + type.Name);
            }
            return ent;
        }

        public bool TryCreateBusinessEntity(string tableName, out IEntity entity) {
            if (tableName == null) {
                throw new ArgumentNullException("tableName");
            }
            if (tableName.Length == 0) {
                throw new ArgumentOutOfRangeException("tableName", tableName, "Required value.");
            }
            return _allEntities.TryGetValue(tableName, out entity);
        }

        public bool TryCreateListEntity(string tableName, out IEntity entity) {
            if (tableName == null) {
                throw new ArgumentNullException("tableName");
            }
            if (tableName.Length == 0) {
                throw new ArgumentOutOfRangeException("tableName", tableName, "Required value.");
            }
            // List entities are registered under the base name plus "_List", so passing "Order"
            // looks up "Order_List".
            return _allEntities.TryGetValue(tableName + "_List", out entity);
        }

        public IEntity CreateBusinessEntity(string tableName) {
            if (tableName == null) {
                throw new ArgumentNullException("tableName");
            }

            if (tableName.Length == 0) {
                throw new ArgumentOutOfRangeException("tableName", tableName, "Required value.");
            }

            IEntity ent;
            if (!TryCreateBusinessEntity(tableName, out ent)) {
                throw new EntityNotFoundException("No business entity found for table named " + tableName);
            }
            return ent;
        }

        public IList<IEntity> AllEntities {
            get {
                // The values are copied into a new array, so callers cannot change the registry;
                // the order follows the sorted table names.
                var allEntityCopy = new IEntity[_allEntities.Count];
                _allEntities.Values.CopyTo(allEntityCopy, 0);
                return allEntityCopy;
            }
        }
    }
}
