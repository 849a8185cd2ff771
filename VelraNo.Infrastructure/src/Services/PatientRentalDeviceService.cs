/*
 * Returns rental devices linked to clinic receptions as a filtered, newest-first page of response
 * objects. One EF Core query is scoped to a clinic and office, then narrowed by each optional
 * filter the caller supplies, and finally passed with the injected mapper to ToPagedList for
 * paging and mapping.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.PatientRentalDevice;
using VelraNo.Application.DTOs.Responses.PatientRentalDevice;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class PatientRentalDeviceService(ApplicationDbContext context, IMapper mapper) : IPatientRentalDeviceService, IScopedDependency
{
    public async Task<PagedList<GetPatientRentalDeviceResponse>> GetPatientRentalDeviceAsync(GetPatientRentalDeviceParams parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));

        // The includes load the patient's user and the device for mapping, and the split query
        // fetches them through separate SQL statements instead of one wide join.
        IQueryable<ReceptionRentalDevice> query = context.ReceptionRentalDevices
           .Include(x => x.Reception.Patient.User)
           .Include(x => x.RentalDevice)
           .Where(x => x.Reception.ClinicId == parameters.ClinicId && x.Reception.OfficeId == parameters.OfficeId)
           .OrderByDescending(x => x.CreateDate)
           .AsNoTracking().AsSplitQuery();

        // Only the Date parts are compared, so both bounds include whole days: a row created late
        // on the UpTo day still matches.
        if (parameters.From.HasValue) { query = query.Where(x => x.CreateDate.Date >= parameters.From.Value.Date); }

        if (parameters.UpTo.HasValue) { query = query.Where(x => x.CreateDate.Date <= parameters.UpTo.Value.Date); }

        if (parameters.ReceptionId.HasValue) { query = query.Where(x => x.ReceptionId == parameters.ReceptionId); }

        if (parameters.PatientId.HasValue) { query = query.Where(x => x.Reception.PatientId == parameters.PatientId); }

        // Whitespace-only values skip the filter. Mobile and national code must match exactly,
        // while the name filters below match substrings.
        if (!string.IsNullOrWhiteSpace(parameters.RecipientMobile)) { query = query.Where(x => x.RecipientMobile == parameters.RecipientMobile); }

        if (!string.IsNullOrWhiteSpace(parameters.RecipientNationalCode)) { query = query.Where(x => x.RecipientNationalCode == parameters.RecipientNationalCode); }

        // These flags are read from the reception, not the device row. A null flag includes both
        // states, so deleted receptions appear unless IsDelete is set.
        if (parameters.IsVisited.HasValue) { query = query.Where(x => x.Reception.IsVisited == parameters.IsVisited); }

        if (parameters.IsDelete.HasValue) { query = query.Where(x => x.Reception.IsDelete == parameters.IsDelete); }

        if (!string.IsNullOrWhiteSpace(parameters.PatientFirstName)) { query = query.Where(x => x.Reception.Patient.User.FirstName.Contains(parameters.PatientFirstName)); }

        if (!string.IsNullOrWhiteSpace(parameters.PatientLastName)) { query = query.Where(x => x.Reception.Patient.User.LastName.Contains(parameters.PatientLastName)); }

        // The Where clauses added after OrderByDescending still combine with it, so the page is
        // cut from the filtered, newest-first sequence.
        return await query.ToPagedList<ReceptionRentalDevice, GetPatientRentalDeviceResponse>(mapper, parameters.PageNumber, parameters.PageSize);
    }
}
