/*
 * Builds the consumption-instruction, dosage-size and paraclinic-type lists from SalamatConstants.
 * When a doctor id is given, the doctor's past prescribed drugs with InsuranceId 11 are read from
 * the database to move that doctor's most-used entries to the front. Without a doctor id, the
 * constant lists are returned as they are or sorted by key.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.Salamat;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class SalamatParameterService(ApplicationDbContext context) : ISalamatParameterService, IScopedDependency
{
    public async Task<IEnumerable<KeyValuePair<string, string>>> GetConsummationInstructions(int? doctorId = null)
    {
        if (!doctorId.HasValue)
            return SalamatConstants.GetConsumeInstruction()
                .Select(x => new KeyValuePair<string, string>(x.Key, x.Value));

        // Keeps duplicates, so counting matches below reflects how often each instruction was
        // prescribed.
        var drUsedInstruction = await context.PrescribedDrugs.Where(x =>
            x.Reception.DoctorId == doctorId && x.InsuranceId == 11).Select(x => x.ConsumptionInstruction)
            .ToListAsync();


        // The key sort followed by a stable descending count sort keeps key order among ties; keys
        // a, b, c used 0, 2 and 2 times come out b, c, a.
        return SalamatConstants.GetConsumeInstruction()
            .OrderBy(x => x.Key)
            .Select(x => new
            {
                x.Key,
                x.Value,
                Order = drUsedInstruction.Count(i => i == x.Key)
            })
            .OrderByDescending(x => x.Order)
            .Select(x => new KeyValuePair<string, string>(x.Key, x.Value))
            .AsEnumerable();
    }

    public async Task<IEnumerable<KeyValuePair<string, IEnumerable<string>>>> GetConsummationSize(int? doctorId = null)
    {
        if (!doctorId.HasValue)
            return SalamatConstants.GetAllConsumeSizes().OrderBy(x => x.Key);


        // The rows are grouped in memory by Format. Each distinct consumption takes the group's
        // total row count as Order, so every consumption in one format shares the same Order.
        var drUsedInstruction = (await context.PrescribedDrugs
                .Where(x => x.Reception.DoctorId == doctorId && x.InsuranceId == 11)
                .ToListAsync())
            .GroupBy(g => g.Format).Select(s => new { s.Key, value = s.Select(c => new { c.Consumption, Order = s.Count() }).Distinct().ToList() })
            .ToList();


        // A size found in a group whose format matches case-insensitively takes that group's
        // count. Other sizes get null, which descending order puts last.
        return SalamatConstants.GetAllConsumeSizes()
            .OrderBy(x => x.Key)
            .Select(x => new KeyValuePair<string, IEnumerable<string>>(x.Key,
                x.Value.ToList()
                    .Select(s => new
                    {
                        s,
                        Order = drUsedInstruction.FirstOrDefault(k =>
                                    k.Key.Equals(x.Key, StringComparison.OrdinalIgnoreCase) &&
                                    k.value.Any(f => f.Consumption == s))?.value
                                ?.Select(o => o.Order).FirstOrDefault()
                    })
                    .OrderByDescending(o => o.Order)
                    .Select(s => s.s)
                    .ToArray()));
    }


    /// <summary>
    /// گرفتن لیست مصرفها
    /// </summary>
    public IEnumerable<KeyValuePair<string, Dictionary<string, string>>> GetConsummationSizeV2(int? doctorId = null)
    {
        // Sorted by key only, with no database lookup.
        return SalamatConstants.GetAllConsumeSizesV2()
            .OrderBy(x => x.Key)
            .AsEnumerable();
    }


    /// <summary>
    /// فهرست زیرگروه های پاراکلینیک بر اساس نوع
    /// </summary>
    public IEnumerable<KeyValuePair<int, string>> GetParaClinicTypes()
    {
        return SalamatConstants.TypeNames.OrderBy(x => x.Key).AsEnumerable();
    }
}
