using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Extensions;

/// <summary>
/// Center filter for the lines of a reception, which take their center from their reception.
/// </summary>
public static class ReceptionLineQueryExtensions
{
    public static IQueryable<DoneService> FilterCenter(this IQueryable<DoneService> source, BaseCenterDto centerDto)
    {
        return source.Where(x => x.Reception.OfficeId == centerDto.OfficeId && x.Reception.ClinicId == centerDto.ClinicId);
    }

    public static IQueryable<UsedMaterial> FilterCenter(this IQueryable<UsedMaterial> source, BaseCenterDto centerDto)
    {
        return source.Where(x => x.Reception.OfficeId == centerDto.OfficeId && x.Reception.ClinicId == centerDto.ClinicId);
    }
}
