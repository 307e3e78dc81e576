using System.Data;

namespace TelveTro.Practice.Presentation.Main.Import {
    public static class GlobalSchema {
        public static DataSet CreateDataSet() {
            // In this case, we actually need the real schema, so let's generate it
            Global globalSchema = new Global();

            return globalSchema.Data;
        }
    }
}
