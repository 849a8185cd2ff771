/*
 * Builds a summary of counts for the current center, optionally narrowed to one doctor. The center
 * identity is read once and reused to scope the reception, done-service and patient queries, which
 * all run without change tracking. Each figure comes from its own awaited query, run one after
 * another.
 */
using System.Linq.Expressions;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.License;
using VelraNo.Persistence;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReportService : IReportService, IScopedDependency
    {
        public async Task<SystemSummaryResponse> GetSystemSummaryAsync(GetSystemSummaryParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            
            var centerInfo= _centerService.GetCenterId();
            
            var queryReception = _context.Receptions.FilterCenter(centerInfo).Where(x=>!x.IsDelete).AsNoTracking();
            // Done services are scoped through their reception's clinic and office rather than
            // through FilterCenter, and services whose reception is deleted are dropped.
            var queryDoneService = _context.DoneServices.Where(x =>
               x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId && !x.Reception.IsDelete
            ).AsNoTracking();

            if (request.DoctorId != null)
            {
                queryReception = queryReception.Where(x => x.DoctorId == request.DoctorId.Value);
                // A done service matches when any of its assigned users is that doctor, so a
                // service with several users is still counted once.
                queryDoneService = queryDoneService.Where(x=>x.DoneServiceUsers.Any(d=>d.DoctorId==request.DoctorId));
            }
            
            SystemSummaryResponse result = new();
            result.TotalReceptions = await queryReception.CountAsync();
            result.TotalDoneServices = await queryDoneService.CountAsync();
            // Patient counts ignore both the doctor filter and the deleted-reception rule, and
            // patients with any other gender value fall into neither total.
            result.TotalPatients.Male =
                await _context.CenterPatients.FilterCenter(centerInfo)
                    .CountAsync(x => x.Patient.User.Gender == Gender.Male);
            
            result.TotalPatients.Female =
                await _context.CenterPatients.FilterCenter(centerInfo)
                    .CountAsync(x => x.Patient.User.Gender == Gender.Female);
            
            // This reuses the filtered reception query, so a reception with more than one of these
            // ids set is still counted once.
            result.TotalElectronicPrescribe = await queryReception.Where(x => x.EprscId!=null || x.SalamatTrackingCode!=null || x.ParaClinicEprscId!=null).CountAsync();
            
            

            return result;
        }
        
    }
}
