/*
 * Keeps per-doctor exclusions of a service detail for an insurance at a clinic and office. Each
 * exclusion is identified by five ids, which come from the request rather than from a center
 * service. Add rejects an exact repeat of all five ids, delete removes a row by id, and the list
 * returns one doctor's exclusions for one clinic and office, with the insurance name and service
 * title.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorNotAllowedCenterService;
using VelraNo.Application.DTOs.Responses.DoctorNotAllowedCenterService;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public class DoctorNotAllowedCenterService: IDoctorNotAllowedCenterService, IScopedDependency
{
    private readonly ApplicationDbContext _context;

    public DoctorNotAllowedCenterService(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task AddAsync(AddDoctorNotAllowedServiceDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // All five ids must match for a row to count as a repeat. A row that differs in any one
        // id, such as the same doctor and service with another insurance, is accepted. The check
        // and the insert run as separate database calls.
        var moreThanUser = await _context.DoctorNotAllowedCenterServices.AnyAsync(x =>
            x.ClinicId == request.ClinicId && x.OfficeId == request.OfficeId &&
            x.ServiceDetailId == request.ServiceDetailId && x.InsuranceId == request.InsuranceId && x.DoctorId == request.DoctorId);

        if (moreThanUser)
        {
            throw new BadRequestException("این خدمت قبلا به ثبت رسیده است");
        }

        await _context.DoctorNotAllowedCenterServices.AddAsync(new VelraNo.Domain.Entities.DoctorNotAllowedCenterService
        {
            ClinicId = request.ClinicId,
            OfficeId = request.OfficeId,
            ServiceDetailId = request.ServiceDetailId,
            InsuranceId = request.InsuranceId,
            DoctorId = request.DoctorId
        });

        await _context.SaveChangesAsync();
    }

    public async Task DeleteAsync(int id)
    {
        // The row is looked up by Id alone, with no clinic, office or doctor condition.
        var moreThanUser = await _context.DoctorNotAllowedCenterServices.FirstOrDefaultAsync(x => x.Id == id);

        if (moreThanUser is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        _context.DoctorNotAllowedCenterServices.Remove(moreThanUser);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<DoctorNotAllowedCenterServiceResponse>> GetAsync(GetDoctorNotAllowedCenterServiceParams reqParams)
    {
        // The Include calls load Insurance and ServiceDetail so that Name and Title can be read in
        // the projection below. Filtering runs in the database, while the projection runs in
        // memory after ToListAsync.
        var moreThanUsers = await _context.DoctorNotAllowedCenterServices.Include(x => x.Insurance).Include(x => x.ServiceDetail).Where(x =>
            x.ClinicId == reqParams.ClinicId && x.OfficeId == reqParams.OfficeId && x.DoctorId == reqParams.DoctorId).ToListAsync();

        var response = moreThanUsers.Select(x => new DoctorNotAllowedCenterServiceResponse
        {
            Id = x.Id, ServiceDetailId = x.ServiceDetailId, InsuranceId = x.InsuranceId,
            InsuranceName = x.Insurance.Name, ServiceName = x.ServiceDetail.Title
        }).ToList();

        // When nothing matches, the result is an empty list rather than null.
        return response;
    }
}
