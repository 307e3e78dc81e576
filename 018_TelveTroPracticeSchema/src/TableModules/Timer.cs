using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
    /// <summary>
    /// Table Timer.
    /// </summary>
    public class Timer : TableModuleBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="Timer"/> type.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="dataService">
        /// The data service.
        /// </param>
        public Timer(DataSet data, IDataService dataService)
            : base(data, "Timer", dataService) {
        }
    }
}
