/*
 * Saves and lists per-center settings for service details, namely whether each one is discountable
 * and its score. Both methods first get the current center from ICenterService and pass it to
 * FilterCenter, so reads and writes stay within the caller's center. UpdateAsync is an upsert: it
 * loads the settings that already exist for the requested ids, overwrites them, inserts the rest
 * and then commits once. GetAsync starts from the center's service details and fills in their
 * settings, so a service with no saved setting still appears.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDetailSetting;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class ServiceDetailSettingService : IServiceDetailSettingService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;

    public ServiceDetailSettingService(ApplicationDbContext context,ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }

    public async Task UpdateAsync(UpdateServiceDetailSettingRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);

        // Used below as the IN-list that limits the database query to the settings this request
        // touches.
        var requestedIds = request.Services.Select(x => x.ServiceDetailId).ToList();
        var centerInfo = _centerService.GetCenterId();

        var currentSettings = await _context.ServiceDetailSettings
            .FilterCenter(centerInfo)
            .Where(x => requestedIds.Contains(x.ServiceDetailId))
            .ToListAsync();


        // Throws ArgumentException if two entries share a ServiceDetailId, before anything is
        // saved.
        var requestMap = request.Services.ToDictionary(x => x.ServiceDetailId, x => x);

        foreach (var setting in currentSettings)
        {
            // Every loaded setting matched one of requestedIds, so this lookup always finds a key.
            var input = requestMap[setting.ServiceDetailId];

            setting.IsDiscountable = input.IsDiscountable;
           setting.Score = input.Score;
        }

        // This query is lazy and is run by AddRange, so it must come after the loop above. A
        // request id with no loaded row becomes a new entity stamped with the center's OfficeId
        // and ClinicId.
        var newSettings = request.Services
          .Where(x => currentSettings.All(c => c.ServiceDetailId != x.ServiceDetailId))
          .Select(x => new ServiceDetailSetting
          {
              OfficeId = centerInfo.OfficeId,
              ClinicId = centerInfo.ClinicId,
              ServiceDetailId = x.ServiceDetailId,
              Score = x.Score,
              IsDiscountable = x.IsDiscountable
          });

        _context.ServiceDetailSettings.AddRange(newSettings);

        // Tracked updates and new rows are written in one SaveChangesAsync call.
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetServiceDetailSettingResponse>> GetAsync(string serviceName)
    {
        var centerInfo = _centerService.GetCenterId();

        var servicesQuery = _context.CenterServiceDetails
            .FilterCenter(centerInfo)
            .AsNoTracking();

        if (!string.IsNullOrWhiteSpace(serviceName))
        {
            // Runs only when serviceName has text other than whitespace, so a null or blank name
            // returns every service detail of the center.
            servicesQuery  = servicesQuery.Where(x => x.ServiceDetail.Title.Contains(serviceName));
        }

        var services = await servicesQuery
            .Select(x => new GetServiceDetailSettingResponse
            {
                ServiceDetailId = x.ServiceDetailId,
                ServiceName = x.ServiceDetail.Title,
                NationalCode = x.ServiceDetail.NationalCode
            })
            .Distinct()
            .ToListAsync();

        // Loads every setting of the center, not only those for the listed services, keyed by
        // ServiceDetailId.
        var settingsDictionary = await _context.ServiceDetailSettings
            .FilterCenter(centerInfo)
            .ToDictionaryAsync(x => x.ServiceDetailId, x => x);

        foreach (var service in services)
        {
            // Services without a setting keep whatever IsDiscountable and Score the response type
            // starts with.
            if (settingsDictionary.TryGetValue(service.ServiceDetailId, out var setting))
            {
                service.IsDiscountable = setting.IsDiscountable;
                service.Score = setting.Score;
            }
        }

      

        return services.OrderByDescending(x => x.Score);
    }
}
