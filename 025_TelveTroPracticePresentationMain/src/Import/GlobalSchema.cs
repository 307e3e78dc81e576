using System.Data;
using TelveTro.Practice.Presentation.Main.Data;

namespace TelveTro.Practice.Presentation.Main.Import {
    public static class GlobalSchema {
        public static DataSet CreateDataSet() {
            // In this case, we actually need the real schema, so let's generate it
            Global globalSchema = new Global();

            return globalSchema.Data;
        }
    }
}
