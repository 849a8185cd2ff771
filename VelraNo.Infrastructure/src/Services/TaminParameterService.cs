/*
 * Serves Tamin lookup lists as key/value pairs taken from TaminConstants. Instructions and
 * number-of-periods can be reordered for one doctor. The values that doctor stored on prescribed
 * drugs with InsuranceId 7 are loaded once, each constant key is counted against them as a string,
 * and keys are sorted by that count.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.Tamin;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class TaminParameterService : ITaminParameterService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    public TaminParameterService(ApplicationDbContext context)
    {
        _context = context;

    }
    public IEnumerable<KeyValuePair<string, string>> GetParaClinicTypes()
    {
        return TaminConstants.ParaClinicTypes.Select(x => new KeyValuePair<string, string>(x.Key, x.Value)).AsEnumerable();
    }

    public async Task<IEnumerable<KeyValuePair<int, string>>> GetInstructions(int? doctorId = default)
    {

        if (doctorId is null)
        {
            return TaminConstants.Instructions.OrderBy(x => x.Key).AsEnumerable();
        }
        var drUsedInstruction = await _context.PrescribedDrugs.Where(x => x.Reception.DoctorId == doctorId && x.InsuranceId == 7).Select(x => x.ConsumptionInstruction).ToListAsync();

        // OrderByDescending is a stable sort, so keys with equal counts keep the ascending key
        // order set first. With keys 1, 2, 3 used 0, 4 and 4 times, the result is 2, 3, 1. The
        // result is deferred and recounts against the in-memory list on each enumeration.
        return TaminConstants.Instructions.OrderBy(x => x.Key).Select(x => new
        {
            x.Key,
            x.Value,
            Order = drUsedInstruction.Count(i => i == x.Key.ToString())
        }).OrderByDescending(x => x.Order).Select(x => new KeyValuePair<int, string>(x.Key, x.Value));
    }

    /// <summary>
    /// doctorId is ignored here, and the constant order is kept.
    /// </summary>
    public IEnumerable<KeyValuePair<int, string>> GetUsages(int? doctorId = default)
    {
        return TaminConstants.Usages.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).AsEnumerable();
    }

    public async Task<IEnumerable<KeyValuePair<int, string>>> GetNumberOfPeriods(int? doctorId = default)
    {
        if (doctorId is null)
        {
            // Unlike the doctor path, no key sort is applied when doctorId is null.
            return TaminConstants.NumberOfPeriods.Select(x => new KeyValuePair<int, string>(x.Key, x.Value)).AsEnumerable();
        }
        var drUsedInstruction = await _context.PrescribedDrugs.Where(x => x.Reception.DoctorId == doctorId && x.InsuranceId == 7).Select(x => x.Consumption).ToListAsync();

        return TaminConstants.NumberOfPeriods.OrderBy(x => x.Key).Select(x => new
        {
            x.Key,
            x.Value,
            Order = drUsedInstruction.Count(i => i == x.Key.ToString())
        }).OrderByDescending(x => x.Order).Select(x => new KeyValuePair<int, string>(x.Key, x.Value));
    }
}
