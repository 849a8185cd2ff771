/*
 * Builds a center-wide summary report for a date and time window. Matching receptions are loaded
 * once into memory with their rental devices, done services and service groups. That one list is
 * then grouped several ways to fill each section of the response: totals, departments, banks,
 * services, service groups, insurers, doctors, assistants, creators, devices and doctor-assistant
 * work. Material sales come from two separate database queries, reception usage and sale factors,
 * both scoped to the current clinic and office. Both add rows to one materials list. Sections are
 * only appended to, so row order follows the loop that fills each one.
 */
using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Application.DTOs.Responses.Report;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{

    public async Task<ComprehensiveReportResponse> GetCenterComprehensiveReportAsync(
        GetComprehensiveReportResponseParams request)
    {
        var result = new ComprehensiveReportResponse();
        // The date window and the doctor and assistant filters go to the shared reception query,
        // with deleted receptions excluded. The includes add the navigations the loops below read,
        // such as the service detail group name and the users on each done service.
        var receptions = GetReceptionReportsQuery(new GetReceptionReportParams()
        {
            From = request.From,
            UpTo = request.UpTo,
            FromTime = request.FromTime,
            UpToTime = request.UpToTime,
            IsDelete = false,
            DoctorIds = request.DoctorIds,
            AssistantIds = request.AssistantIds
        })

        .Include(x => x.RentalDevices)
        .ThenInclude(x => x.RentalDevice)

        .Include(x => x.DoneServices)
        .ThenInclude(x=>x.CenterServiceDetail)
        .ThenInclude(x=>x.ServiceDetail)
        .ThenInclude(x => x.ServiceDetailGroup)

        .Include(x => x.DoneServices)
        .ThenInclude(x => x.DoneServiceUsers);




        // Supplies the clinic and office ids that scope the two material queries further down.
        var centerInfo = _centerService.GetCenterId();
        // Materializing once means every later section groups the same in-memory list without
        // issuing another reception query.
        var receptionResult = await receptions.ToListAsync();
        // Headline totals over all matched receptions. A missing supplementary share counts as
        // zero, so such a reception still adds to Count and the other sums.
        result.ReceptionReport = new ComprehensiveReportResponse.ReceptionReportModel()
        {
            Count = receptionResult.Count,
            Payable = receptionResult.Sum(x => x.PayAble),
            Paid = receptionResult.Sum(x => x.Paid),
            PatientShareAmount = receptionResult.Sum(x => x.PatientShare),
            InsuranceShareAmount = receptionResult.Sum(x => x.InsuranceShare),
            SupplementInsuranceShareAmount = receptionResult.Sum(x => x.SupplemetInuranceShareAmount.GetValueOrDefault())
        };

        // Receptions without a department are left out of this section. The money columns are
        // summed over each reception's done services, except DoctorDiscount, which comes from the
        // reception itself. Example: two receptions in one department with service counts 1 and 3
        // give ReceptionCount 2 and DoneServicesCount 4.
        foreach (var group in receptionResult.Where(x => x.DepartmentId.HasValue).GroupBy(x => x.DepartmentId).ToList())
        {
            result.DepartmentReport.List.Add(new ComprehensiveReportResponse.DepartmentReportModel.Detail()
            {
                Name = group.First().Department.Title,
                ReceptionCount = group.Count(),
                DoneServicesCount = group.SelectMany(x => x.DoneServices).Sum(x => x.Count),
                ServiceCost = group.SelectMany(x => x.DoneServices).Sum(x => x.ServiceCost),
                PatientShareAmount = group.SelectMany(x => x.DoneServices).Sum(x => x.PatientShare),
                InsuranceShareAmount = group.SelectMany(x => x.DoneServices).Sum(x => x.InsuranceShareAmount),
                CenterDiscount = group.SelectMany(x => x.DoneServices).Sum(x => x.CenterDiscount),
                DiscountAmountForInsurance = group.SelectMany(x => x.DoneServices).Sum(x => x.DiscountAmountForInsurance),
                DiscountAmountForSupplementInsurance = group.SelectMany(x => x.DoneServices).Sum(x => x.DiscountAmountForSupplementInsurance),
                InsuranceContractDiscount = group.SelectMany(x => x.DoneServices).Sum(x => x.InsuranceContractDiscount),
                ServiceDiscount = group.SelectMany(x => x.DoneServices).Sum(x => x.ServiceDiscount),
                SupplementInsuranceShareAmount = group.SelectMany(x => x.DoneServices).Sum(x => x.SupplementInsuranceShareAmount),
                DoctorDiscount = group.Sum(x => x.DoctorDiscount)
            });
        }
        // Payments from every reception are flattened into one sequence and grouped by bank.
        // Payments with no bank are not reported in this section.
        foreach (var group in receptionResult.SelectMany(x => x.ReceptionPayments).Where(p => p.BankId.HasValue).GroupBy(x => x.BankId).ToList())
        {
            result.BanksReport.List.Add(new ComprehensiveReportResponse.BankReportModel.Detail()
            {
                Name = group.First().Bank.Name,
                Amount = group.Sum(x => x.Amount)
            });
        }
        // Groups by the underlying service detail rather than the center-specific entry, so center
        // entries pointing at the same service detail form one row.
        foreach (var group in receptionResult.SelectMany(x => x.DoneServices).GroupBy(x => x.CenterServiceDetail.ServiceDetailId).ToList())
        {
            result.DoneServicesReport.List.Add(new ComprehensiveReportResponse.DoneServiceReportModel.Detail()
            {
                Name = group.First().CenterServiceDetail.ServiceDetail.Title,
                Count = group.Sum(x => x.Count),
                Cost = group.Sum(x => x.ServiceCost),
                PatientShareAmount = group.Sum(x => x.PatientShare),
                InsuranceShareAmount = group.Sum(x => x.InsuranceShareAmount)
            });
        }
        // Services whose detail has no group all fall into the single null-key bucket and get a
        // fixed label instead of a group name. Example: two services in group 5 and one ungrouped
        // service give two rows.
        foreach (var group in receptionResult.SelectMany(x => x.DoneServices).GroupBy(x => x.CenterServiceDetail.ServiceDetail.GroupId).ToList())
        {
            result.DoneServicesByGroupReport.List.Add(new ComprehensiveReportResponse.DoneServiceGroupsModel.Detail()
            {
                Name = group.Key == null ? "بدون گروه" : group.First().CenterServiceDetail.ServiceDetail.ServiceDetailGroup.Name,
                Count = group.Sum(x => x.Count),
                Cost = group.Sum(x => x.ServiceCost),
                PatientShareAmount = group.Sum(x => x.PatientShare),
                InsuranceShareAmount = group.Sum(x => x.InsuranceShareAmount)
            });
        }
        // Used materials are not reached through the reception query. They are scoped by hand to
        // the current clinic and office, to non-deleted receptions and to the same date and time window.
        foreach (var group in (await _context.UsedMaterials.AsNoTracking().AsSplitQuery()
                          .Include(x => x.Reception)
                          .Include(x => x.Reception.Insurance)
                          .Include(x => x.MaterialInsuranceAmount.Material)
                          .Where(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId && x.Reception.IsDelete == false)
                          .FilterByDateTime(request, x => x.Reception.ReceptionDate)
                          .OrderByDescending(x => x.Reception.ReceptionDate)
                          .ToListAsync()).GroupBy(x => x.MaterialInsuranceAmount.MaterialId).ToList())
        {
            // Rows from reception usage carry one fixed description and rows from sale factors
            // another. A material sold both ways therefore appears twice in this list.
            result.SaleMaterialsReport.List.Add(new ComprehensiveReportResponse.SaleMaterialsReportModel.Detail()
            {
                Name = group.First().MaterialInsuranceAmount.Material.Name,
                Count = group.Sum(x => x.Count),
                Cost = group.Sum(x => x.MaterialCost),
                PatientShareAmount = group.Sum(x => x.PatientShareAmount),
                InsuranceShareAmount = group.Sum(x => x.InsuranceShareAmount),
                Description = "فروش از طریق پذیرش"
            });
        }

        // Sale factor lines are scoped by the factor's clinic, office and sale date. In both
        // material queries, sorting by date descending happens before the in-memory grouping, so
        // groups come out in order of each material's latest sale.
        foreach (var group in (await _context.SaleFactorDetails.AsNoTracking().AsSplitQuery()
                          .Include(x => x.MaterialInsuranceAmount)
                            .ThenInclude(x => x.Material)
                          .Where(x => x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId)
                          .FilterByDateTime(request, x => x.Factor.SaleDate)
                          .OrderByDescending(x => x.Factor.SaleDate)
                          .ToListAsync()).GroupBy(x => x.MaterialInsuranceAmount.MaterialId).ToList())
        {
            // Cost is rounded per line with ToRoundMoney before summing, so it can differ from
            // rounding the total of UnitPrice times Count.
            result.SaleMaterialsReport.List.Add(new ComprehensiveReportResponse.SaleMaterialsReportModel.Detail()
            {
                Name = group.First().MaterialInsuranceAmount.Material.Name,
                Count = group.Sum(x => x.Count),
                Cost = group.Sum(x => (x.UnitPrice * x.Count).ToRoundMoney()),
                PatientShareAmount = group.Sum(x => x.UserShareAmount),
                InsuranceShareAmount = group.Sum(x => x.InsuranceShareAmount),
                Description = "فروش از طریق فاکتور "
            });
        }



        // InsuranceShareAmount uses the reception-level insurance share, while DoneServiceCount
        // sums service counts. Receptions without an insurer are skipped.
        foreach (var group in receptionResult.Where(x=>x.InsuranceId.HasValue).GroupBy(x => x.InsuranceId).ToList())
        {
            result.InsuranceReport.List.Add(new ComprehensiveReportResponse.InsuranceReportModel.Detail()
            {
                Name = group.First().Insurance.Name,
                ReceptionCount = group.Count(),
                DoneServiceCount = group.SelectMany(x => x.DoneServices).Sum(x => x.Count),
                InsuranceShareAmount = group.Sum(x => x.InsuranceShare)
            });
        }
        // Receptions without a supplementary insurer are skipped. A null supplementary share
        // counts as zero, so such receptions still add to ReceptionCount.
        foreach (var group in receptionResult.Where(x=>x.SupplementInsuranceId.HasValue).GroupBy(x => x.SupplementInsuranceId).ToList())
        {
            result.SupplementInsuranceReport.List.Add(new ComprehensiveReportResponse.SupplementInsuranceReportModel.Detail()
            {
                Name = group.First().SupplementaryInsurance.Title,
                ReceptionCount = group.Count(),
                DoneServiceCount = group.SelectMany(x => x.DoneServices).Sum(x => x.Count),
                SupplementInsuranceShareAmount = group.Sum(x => x.SupplemetInuranceShareAmount.GetValueOrDefault())
            });
        }
        // Receptions that have an assistant are kept out of the doctor rows and appear only under
        // their assistant below, so no reception lands in both sections. Count is the total of
        // done service counts, not the number of receptions.
        foreach (var group in receptionResult.Where(x=>x.DoctorId.HasValue && !x.AssistantId.HasValue).GroupBy(x => x.DoctorId).ToList())
        {
            result.DoctorsReport.List.Add(new ComprehensiveReportResponse.DoctorsReportModel.Detail()
            {
                FullName = group.First().GetDoctorName(),
                Count = group.SelectMany(x => x.DoneServices).Sum(x => x.Count),
                ServiceCost = group.SelectMany(x => x.DoneServices).Sum(x => x.ServiceCost)
            });
        } 
        // Grouped by assistant alone, whatever the reception's doctor is.
        foreach (var group in receptionResult.Where(x=>x.AssistantId.HasValue).GroupBy(x => x.AssistantId).ToList())
        {
            result.AssistantsReport.List.Add(new ComprehensiveReportResponse.AssistantsReportModel.Detail()
            {
                FullName = group.First().GetAssistantName(),
                Count = group.SelectMany(x => x.DoneServices).Sum(x => x.Count),
                ServiceCost = group.SelectMany(x => x.DoneServices).Sum(x => x.ServiceCost)
            });
        }
        // No filter is applied before grouping, so every matched reception falls under some
        // creator row. Unlike the doctor and assistant sections, this one covers the whole list.
        foreach (var group in receptionResult.GroupBy(x => x.CreatorId).ToList())
        {
            result.SecretariesReport.List.Add(new ComprehensiveReportResponse.SecretariesReportModel.Detail()
            {
                FullName = group.First().GetCreatorName(),
                Count = group.SelectMany(x => x.DoneServices).Sum(x => x.Count),
                ServiceCost = group.SelectMany(x => x.DoneServices).Sum(x => x.ServiceCost),
            });
        }
        // Count is the number of rental entries linked to the device across the matched
        // receptions.
        foreach (var group in receptionResult.Where(x => x.RentalDevices.Any()).SelectMany(x => x.RentalDevices)
                     .GroupBy(x => x.DeviceId).ToList())
        {
            result.DeviceReport.List.Add(new ComprehensiveReportResponse.DeviceReportModel.Detail()
            {
                Name = group.First().RentalDevice.Name,
                Count = group.Count(),
            });
        }

        // A reception qualifies when any of its done services has a user with an assistant. All of
        // that reception's done services are then grouped by the reception's doctor, including
        // those without an assistant. Example: one such reception whose services have counts 2 and
        // 1 adds 3 to its doctor's Count.
        foreach (var group in receptionResult.Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.AssistantId != null)))
                     .SelectMany(x => x.DoneServices).GroupBy(x => x.Reception.DoctorId).ToList())
        {
            result.DoneServicesReportByDoctorAssistant.List.Add(
                new ComprehensiveReportResponse.DoneServiceByDoctorAssistantReportModel.Detail()
                {
                    DoctorFullName = group.First().Reception.GetDoctorName(),
                    Count = group.Sum(x => x.Count),
                    Cost = group.Sum(x => x.ServiceCost)
                });
        }



        // A section with no matching data gets no rows appended.
        return result;
    }
}
