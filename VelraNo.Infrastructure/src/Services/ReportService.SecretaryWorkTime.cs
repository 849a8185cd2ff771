/*
 * Builds a work report for the current user in the current center over the request's date range.
 * Receptions that user created with a doctor set are loaded once, with doctors and done services,
 * then summed, grouped per doctor and grouped per service in memory. New patients are counted in
 * the database. The user's start and end log entries are passed to CalculateWorkTime, and only the
 * first item of its result is kept.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using User = VelraNo.Domain.Entities.User;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    
    public async Task<GetSecretaryWorkTimeResponse> GetSecretaryWorkTimeAsync(GetSecretaryWorkTimeParams request)
    {
        // A null request throws before any database call.
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerId = _centerService.GetCenterId();

        var userId = _userService.CurrentUserId();

        // Split queries load the doctor chain and the services collection separately, so the
        // collection does not repeat reception rows. Excluding null DoctorId makes the later
        // Key.Value safe.
        var receptions = await _context.Receptions
            .AsNoTracking()
            .AsSplitQuery()
            .Include(x => x.Doctor)
            .ThenInclude(x => x.User)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .FilterByDateTime(request, s => s.ReceptionDate)
            .FilterCenter(centerId).Where(x => x.DoctorId != null && x.CreatorId == userId)
            .ToListAsync();

        var doctorServices = receptions.GroupBy(x => x.DoctorId).ToList();

        // This is counted in the database, filtered on CreateDate rather than ReceptionDate.
        var newPatientRegisteredCount = await _context.CenterPatients
            .FilterByDateTime(request, s => s.CreateDate)
            .FilterCenter(centerId)
            .Where(x => x.CreatorId == userId).CountAsync();

        // Sorting by CreateDate lets CalculateWorkTime read start and end entries in time order.
        var secLogs = await _context.History
            .FilterByDateTime(request, s => s.CreateDate)
            .FilterCenter(centerId)
            .Where(x => (x.LogType == PrilalorLogType.StartTime || x.LogType == PrilalorLogType.EndTime) && x.SecretaryId == userId)
            .OrderBy(x => x.CreateDate)
            .AsNoTracking()
            .ToListAsync();

        // Each money total sums every loaded reception, so an empty range gives zeros.
        var result = new GetSecretaryWorkTimeResponse
        {
            ServiceCost = receptions.Sum(x => x.ServicesCost),
            VisitsCost = receptions.Sum(x => x.CostOfVisit),
            NewPatientRegisteredCount = newPatientRegisteredCount,
            CenterDiscountAmount = receptions.Sum(x => x.CenterDiscount),
            DoctorDiscountAmount = receptions.Sum(x=> x.DoctorDiscount),
            PatientAmount = receptions.Sum(x=> x.PatientShare),
            TotalPaidAmount = receptions.Sum(x=> x.Paid),
            InsuranceSharedAmount = receptions.Sum(x=> x.InsuranceShare),
            WorkTime = CalculateWorkTime(secLogs).Item1
        };
        
        foreach (var reception in doctorServices)
        {
            result.Receptions.Add(new GetSecretaryWorkTimeReceptionsResponse()
            {
                DoctorId = reception.Key.Value,
                DoctorFullName = $@"{reception.First().Doctor.User.FirstName} {reception.First().Doctor.User.LastName}",
                ReceptionCount = reception.Count(),
                RevokedReceptionCount = reception.Count(x => x.IsDelete)
            });
        }
        
        // Counts are of done-service rows, so one reception with the same service twice adds 2.
        var services = receptions.SelectMany(x => x.DoneServices).GroupBy(x => x.CenterServiceDetailId).ToList();
        
        foreach (var grouping in services)
        {
            result.Services.Add(new GetSecretaryWorkShiftServices()
            {
                ServiceName = grouping.First().CenterServiceDetail.ServiceDetail.Title,
                Count = grouping.Count()
            });
        }
        
        return result;
    }
}
