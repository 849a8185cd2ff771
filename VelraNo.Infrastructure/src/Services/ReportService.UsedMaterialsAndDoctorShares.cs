/*
 * Builds report data for the current clinic and office by composing Entity Framework queries that
 * run only when a caller enumerates them. GetUsedMaterialsQuery scopes used-material rows to the
 * center, orders them by reception date and then narrows them with each optional request filter.
 * The bank export hands a query from GetBanksReportQuery to the document service for Excel output.
 * The doctor-share lookup projects one doctor's per-service assistant share settings.
 */
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Shared;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    /// <summary>
    /// Returns a query that has not yet run. The Include calls eager-load the reception's
    /// insurance, patient and doctor users, creator and room, plus the material and its insurance.
    /// All filters combine with AND.
    /// </summary>
    private IQueryable<UsedMaterial> GetUsedMaterialsQuery(GetReceptionUsedMaterialReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // A row must match both the clinic and the office of the current center.
        var centerInfo = _centerService.GetCenterId();
        var query = _context.UsedMaterials.Include(x => x.Reception).Include(x => x.Reception.Insurance)
            .Include(x => x.Reception.Patient.User).Include(x => x.Reception.Doctor.User)
            .Include(x => x.Reception.Creator).Include(x => x.MaterialInsuranceAmount.Material)
            .Include(x => x.MaterialInsuranceAmount.Insurance)
            .Include(x => x.Reception.Room)
            .FilterByDateTime(request, s => s.Reception.ReceptionDate)
            .Where(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId);


        // An order type other than the two date orders throws BadRequestException, so a request
        // with an unknown order fails instead of coming back unsorted.
        query = request.OrderBy switch
        {
            AppEnums.OrderListType.DescendingDate => query.OrderByDescending(x => x.Reception.ReceptionDate),
            AppEnums.OrderListType.AscendingDate => query.OrderBy(x => x.Reception.ReceptionDate),
            _ => throw new BadRequestException("کد نوع مرتب سازی معتبر نمی باشد")
        };

        if (request.MaterialId != null)
        {
            query = query.Where(x => x.MaterialInsuranceAmount.MaterialId == request.MaterialId);
        }

        if (request.CreatorId != null)
        {
            query = query.Where(x => x.Reception.CreatorId == request.CreatorId);
        }

        // Only receptions without an assistant match. For example, with DoctorId 5, a reception
        // with doctor 5 and assistant 9 is excluded.
        if (request.DoctorId != null)
        {
            query = query.Where(x =>
            x.Reception.AssistantId == null &&
            x.Reception.DoctorId == request.DoctorId);
        }

        if (request.PatientId != null)
        {
            query = query.Where(x => x.Reception.PatientId == request.PatientId);
        }

        if (request.MaterialInsuranceAmountId != null)
        {
            query = query.Where(x => x.MaterialInsuranceAmountId == request.MaterialInsuranceAmountId);
        }

        if (request.InsuranceId != null)
        {
            query = query.Where(x => x.MaterialInsuranceAmount.InsuranceId == request.InsuranceId);
        }

        // Each list filter applies only when the list is non-null and non-empty, so an empty list
        // means no filter. It intersects with the matching single-id filter if both are given.
        if (request.InsuranceIds?.Any() == true)
        {
            query = query.Where(x => request.InsuranceIds.Contains(x.MaterialInsuranceAmount.InsuranceId));
        }

        if (request.DepartmentId != null)
        {
            query = query.Where(x => x.Reception.DepartmentId == request.DepartmentId);
        }

        if (request.CreatorIds?.Any() == true)
        {
            query = query.Where(x => request.CreatorIds.Contains(x.Reception.CreatorId));
        }

        if (request.DoctorIds?.Any() == true)
        {

            // Unlike DoctorId, this matches on doctors recorded in the reception's done-service
            // users, not on the reception's own DoctorId.
            query = query.Where(x =>
            x.Reception.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.DoctorId != null && request.DoctorIds.Contains(u.DoctorId.Value))));
        }

        if (request.AssistantIds?.Any() == true)
        {
            query = query.Where(x =>
            x.Reception.AssistantId != null && request.AssistantIds.Contains(x.Reception.AssistantId.Value));
        }

        if (request.DepartmentIds?.Any() == true)
        {
            // The Department null check excludes receptions with no department before
            // DepartmentId.Value is read.
            query = query.Where(x => x.Reception.Department != null &&
            request.DepartmentIds.Contains(x.Reception.DepartmentId.Value));
        }

        return query;
    }

    public async Task<MemoryStream> GetBankReportExportToExcelAsync(GetBankReportParams request)
    {
        var query = GetBanksReportQuery(request);
        return await _documentService.ExportReportToExcelAsync<ReceptionPayment, GetBankReportExportToExcel>(query, new ExportToExcelBaseModel() { SheetName = "Sheet", Title = "خدمات مرکز" }, 500);
    }

    /// <summary>
    /// Results are limited to the current center, and the method returns an empty list when the
    /// doctor has no settings.
    /// </summary>
    public async Task<List<GetDoctorShareOfAssistantServiceResponse>> GetDoctorShareOfAssistantServicesSettingAsync(int doctorId)
    {
        var center = _centerService.GetCenterId();

        return await _context.DoctorShareOfAssistantServices.FilterCenter(center).Where(x => x.DoctorId == doctorId)
            .Select(x => new GetDoctorShareOfAssistantServiceResponse
            {
                AssistantId = x.AssistantId,
                ServiceName = x.ServiceDetail.Title,
                ServiceDetailId = x.ServiceDetailId,
                Percentage = x.Percentage,
                FixedAmount = x.FixedAmount
            }).ToListAsync();
    }
}
