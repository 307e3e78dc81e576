/*
 * Server module that wraps a ServiceCharge table module built from the given data set and the
 * context's data service.
 */
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules {

  [UsedImplicitly]
  internal class ServiceChargeModule : ServerTableModuleBase {
    public ServiceChargeModule(System.Data.DataSet data, ServerTableModuleContext context)
      : base(new PracticeSchema.TableModules.ServiceCharge(data, context.DataService), context) {}
  }
}
