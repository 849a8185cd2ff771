/*
 * Checks a list of temporary treatment time entries against the database and throws
 * BadRequestException at the first reference that does not exist. Doctor ids are checked for
 * entries not marked "PassengerTransport", and assistant ids are checked against Users for entries
 * not marked "DoctorShift". Then each nested service detail is looked up within the current
 * center, along with each of its body organs. Null or empty input returns without any query.
 */
using VelraNo.Domain.Entities;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Services.Dto.Requests;
using VelraNo.Application.Exceptions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class TreatmentPeriodService : ITreatmentPeriodService, IScopedDependency
{
    public async Task ValidateTempTimeAndServices(List<TreatmentPeriodTempTimeDto> times)
    {
        if(times?.Any() == true)
        {
            var centerId = _centerService.GetCenterId();
            foreach (var item in times.Where(x => x.ActionStatus != "PassengerTransport"))
            {
                // AllAsync over "Id != DoctorId" is true only when no doctor row has that id,
                // which includes an empty table. This runs one query per entry.
                if (await _context.Doctors.AllAsync(x => x.Id != item.DoctorId))
                    throw new BadRequestException("کد پزشک صحیح نمی باشد");
            }

            // An entry whose status is neither value gets both the doctor check and the assistant
            // check.
            foreach (var item in times.Where(x => x.ActionStatus != "DoctorShift"))
            {
                if (await _context.Users.AllAsync(x => x.Id != item.AssistantId))
                    throw new BadRequestException("کد پرستار صحیح نمی باشد");
            }

            // Entries with a null service list are skipped before flattening, so SelectMany never
            // sees null.
            var services = times.Where(x => x.TreatmentTempServices != null).SelectMany(x => x.TreatmentTempServices).ToList();
            foreach (var item in services)
            {
                if (!await _context.CenterServiceDetails.FilterCenter(centerId).AnyAsync(x => x.Id == item.CenterServiceDetailId))
                    throw new BadRequestException("کد خدمت مرکز صحیح نمی باشد");
                if(item.TreatmentTempServiceBodyOrgans?.Any() == true)
                {
                    foreach (var bodyOrg in item.TreatmentTempServiceBodyOrgans)
                    {
                        if (await _context.BodyOrgans.AllAsync(x => x.Id != bodyOrg.BodyOrganId))
                            throw new BadRequestException("کد عضو وارد شده صحیح نمی باشد");
                    }
                }
            }
        }
    }
}
