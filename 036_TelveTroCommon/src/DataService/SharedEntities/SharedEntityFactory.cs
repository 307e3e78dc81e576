/*
 * Keeps a single factory, created when the class first initializes, and hands the base entity
 * factory the assembly holding this code.
 */
using System.Reflection;

namespace TelveTro.Common.DataService.SharedEntities {
    public class SharedEntityFactory : CommonEntityFactory {
        private static SharedEntityFactory _instance = new SharedEntityFactory();
        public static SharedEntityFactory Instance {
            get {
                return _instance;
            }
        }

        /// <summary>
        /// Being private, the constructor leaves Instance as the only way outside code can get this
        /// factory.
        /// </summary>
        private SharedEntityFactory () : base(Assembly.GetExecutingAssembly()) {
        }
    }
}
