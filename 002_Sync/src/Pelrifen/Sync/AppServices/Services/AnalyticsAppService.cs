using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;

namespace Pelrifen.Sync.AppServices.Services;
public partial class AnalyticsAppService : AppServiceBase, IAnalyticsAppService
{
}
