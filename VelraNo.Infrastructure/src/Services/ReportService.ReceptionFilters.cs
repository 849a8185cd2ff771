/*
 * Builds the reception report query by adding optional filters from the request, one Where at a
 * time, to the given IQueryable. The current center and its settings are read first. When the
 * request asks for consolidated account documents, the accounting settings can drop some kinds of
 * reception. Ordering is set before any request filter. The date range is skipped when a reception
 * or patient custom id is given. The composed query is returned without being run here.
 */
using System;
using System.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    public IQueryable<Reception> GetReceptionReportsQuery(IQueryable<Reception> query, GetReceptionReportParams request)
    {
        // The center's clinic and office ids are used only by the patient custom id filter further
        // down.
        var centerInfo = _centerService.GetCenterId();
        var centerSetting = _centerSettingService.GetCenterSetting();
        // Comparing to true means a null flag behaves like false, so none of the settings-based
        // exclusions apply.
        if (request.IsConsolidatedAccountDocument == true)
        {
            if (centerSetting.Accounting.AutoAddReceptionDebtSettlementAccountDocument == false)
            {
                // With auto-adding of debt settlement documents turned off, receptions that belong
                // to a debt settlement group are left out.
                query = query.Where(x => x.DebtSettlementGroup == null);
            }


            if (centerSetting.Accounting.AutoAddReceptionCredAccountDocument == false)
            {
                // Keeps only receptions with no money returned and a non-negative balance. For
                // example, a reception with Balance -50 or MoneyBackToPatient 20 is dropped.
                query = query.Where(x => x.MoneyBackToPatient == 0 && x.Balance >= 0);
            }


            if (centerSetting.Accounting.AutoAddReceptionDebtAccountDocument == false)
            {
                // Drops receptions that are not deleted and still underpaid. For example, PayAble
                // 100 and Paid 40 with IsDelete false is dropped, while the same amounts with
                // IsDelete true stay.
                query = query.Where(x => !(x.PayAble > 0 && x.Paid < x.PayAble && !x.IsDelete));
            }
        }

        // Only the two date orders are accepted. Any other OrderBy value, including the default,
        // throws BadRequestException before any filter is added.
        query = request.OrderBy switch
        {
            OrderListType.DescendingDate => query.OrderByDescending(x => x.ReceptionDate),
            OrderListType.AscendingDate => query.OrderBy(x => x.ReceptionDate),
            _ => throw new BadRequestException("کد نوع مرتب سازی معتبر نمی باشد")
        };
        // A specific reception or patient id overrides the date range. A PatientCustomId of 0
        // counts as absent, so the date filter still applies.
        if (!request.CustomId.HasValue && (!request.PatientCustomId.HasValue || request.PatientCustomId == 0))
        {
            query = query.FilterByDateTime(request, x => x.ReceptionDate);
        }
        if (request.PatientName is not null)
        {
            // One search text is matched as a substring against first name, last name, mobile and
            // SMS phone. A match in any one field keeps the reception.
            query = query.Where(x => x.Patient.User.FirstName.Contains(request.PatientName)
                                    || x.Patient.User.LastName.Contains(request.PatientName)
                                    || x.Patient.User.Mobile.Contains(request.PatientName)
                                    || x.Patient.SmsPhone.Contains(request.PatientName));
        }
        if (request.CustomId is not null)
        {
            query = query.Where(x => x.CustomId == request.CustomId);
        }

        // HasRentalDevice is tri-state: true needs at least one rental device, false needs none,
        // and null applies no filter.
        if (request.HasRentalDevice == true)
        {
            query = query.Where(x => x.RentalDevices.Any());
        }
        else if (request.HasRentalDevice == false)
        {
            query = query.Where(x => !x.RentalDevices.Any());
        }


        if (request.ServiceId is not null)
        {
            // ServiceId is compared with the ServiceDetailId reached through CenterServiceDetail,
            // not with the done service's own CenterServiceDetailId.
            query = query.Where(x => x.DoneServices.Any(s => s.CenterServiceDetail.ServiceDetailId == request.ServiceId));
        }

        if (request.InsuranceContractId is not null)
        {
            query = query.Where(x => x.InsuranceContractId == request.InsuranceContractId);
        }

        // This list filter can combine with the single InsuranceContractId above. When both are
        // set, a reception must satisfy both.
        if (request.InsuranceContractIds is { Length: > 0 })
        {
            query = query.Where(x => request.InsuranceContractIds.Any(i => i == x.InsuranceContractId));
        }
        if (request.HaveElectronicPrescribe == true)
        {
            // Any one of the four prescription or tracking codes being non-empty makes a reception
            // count as electronically prescribed. The false branch requires all four to be null or
            // empty.
            query = query.Where(x => !string.IsNullOrEmpty(x.EprscId) ||
                                    !string.IsNullOrEmpty(x.ParaClinicEprscId) ||
                                    !string.IsNullOrEmpty(x.SalamatTrackingCode) ||
                                    !string.IsNullOrEmpty(x.TaminTrackingCode));
        }
        else if (request.HaveElectronicPrescribe == false)
        {
            query = query.Where(x => string.IsNullOrEmpty(x.EprscId) &&
                                    string.IsNullOrEmpty(x.ParaClinicEprscId) &&
                                    string.IsNullOrEmpty(x.SalamatTrackingCode) &&
                                    string.IsNullOrEmpty(x.TaminTrackingCode));
        }
        if (request.IsDelete is not null)
        {
            query = query.Where(x => x.IsDelete == request.IsDelete);
        }
        if (request.IsVisited is not null)
        {
            query = query.Where(x => x.IsVisited == request.IsVisited);
        }
        if (!string.IsNullOrWhiteSpace(request.SamadCode))
        {
            query = query.Where(x => x.SamadCode == request.SamadCode);
        }
        if (request.PatientId is not null)
        {
            query = query.Where(x => x.PatientId == request.PatientId);
        }
        // The "?.Any() is true" pattern skips the filter when the list is null or empty. The same
        // holds for the list filters below.
        if (request.CenterServiceDetailIds?.Any() is true)
        {
            query = query.Where(x => x.DoneServices.Any(s => request.CenterServiceDetailIds.Any(d => d == s.CenterServiceDetailId)));
        }
        if (request.ServiceDetailIds?.Any() is true)
        {
            query = query.Where(x => x.DoneServices.Any(s => request.ServiceDetailIds.Any(d => d == s.CenterServiceDetail.ServiceDetailId)));
        }
        if (request.ReceptionFinancialState is not null)
        {
            // Enum values outside these three cases add no filter.
            switch (request.ReceptionFinancialState)
            {
                case ReceptionFinancialState.CompleteSettlement:
                    // Only a fully settled reception that is not deleted counts as complete. A
                    // deleted reception with Balance 0 does not match.
                    query = query.Where(x => x.Balance == 0 && x.IsDelete == false);
                    break;
                case ReceptionFinancialState.IncompleteSettlement:
                    // A partial payment leaves a positive balance with something paid. For
                    // example, Balance 60 and Paid 40 matches here, while Paid 0 falls under
                    // NotSettled.
                    query = query.Where(x => x.Balance > 0 && x.Paid > 0);
                    break;
                case ReceptionFinancialState.NotSettled:
                    query = query.Where(x => x.Balance > 0 && x.Paid == 0);
                    break;
            }
        }
        if (request.PatientCustomId is not null && request.PatientCustomId != 0)
        {
            // Patient custom ids are scoped per clinic and office, so only the id recorded for the
            // current center is matched.
            query = query.Where(x => x.Patient.CustomPatientIds.Any(c => c.ClinicId == centerInfo.ClinicId
                                                                        && c.OfficeId == centerInfo.OfficeId
                                                                        && c.CustomId == request.PatientCustomId));
        }
        if (request.HaveAccountDocument == true)
        {
            // Matches receptions by whether they have any account documents; null leaves both
            // cases in.
            query = query.Where(x => x.AccountDocuments.Count != 0);
        }
        else if (request.HaveAccountDocument == false)
        {
            query = query.Where(x => x.AccountDocuments.Count == 0);
        }
        if (request.NeedApproval == true)
        {
            // Keeps receptions that need approval and have no approver yet. A false or null flag
            // adds no filter.
            query = query.Where(x => x.NeedApproval && x.ApproverId == null);
        }
        if (request.GroupId is not null)
        {
            query = query.Where(x => x.GroupId == request.GroupId);
        }
        if (request.DoctorIds?.Any() is true)
        {
            query = query.Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.DoctorId != null && request.DoctorIds.Contains(u.DoctorId!.Value))));
        }
        if (request.AssistantIds?.Any() is true)
        {
            query = query.Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.AssistantId != null && request.AssistantIds.Contains(u.AssistantId!.Value))));
        }
        // The filter runs only if the list holds a non-zero id. For example, [0] is ignored, while
        // [0, 5] keeps department 5.
        if (request.DepartmentIds?.Any(x => x != 0) is true)
        {
            query = query.Where(x => x.DepartmentId != null && request.DepartmentIds.Contains(x.DepartmentId!.Value));
        }
        if (request.RoomIds?.Any() is true)
        {
            query = query.Where(x => x.RoomId != null && request.RoomIds.Contains(x.RoomId!.Value));
        }
        if (request.ExternalDoctorIds?.Any() is true)
        {
            query = query.Where(x => x.ExternalDoctorId != null && request.ExternalDoctorIds.Contains(x.ExternalDoctorId!.Value));
        }
        if (request.SupplementInsuranceIds?.Any() is true)
        {
            query = query.Where(x => x.SupplementInsuranceId != null && request.SupplementInsuranceIds.Contains(x.SupplementInsuranceId!.Value));
        }
        if (request.SupplementInsuranceContractIds?.Any() is true)
        {
            query = query.Where(x => x.SupplemetInuranceContractId != null && request.SupplementInsuranceContractIds.Contains(x.SupplemetInuranceContractId!.Value));
        }

        if (request.CreatorIds?.Any() is true)
        {
            query = query.Where(x => request.CreatorIds.Contains(x.CreatorId));
        }

        if (request.ReagentIds?.Any() is true)
        {
            query = query.Where(x => x.ReagentId != null && request.ReagentIds.Contains(x.ReagentId!.Value));
        }
        if (request.InsuranceIds?.Any() is true)
        {
            query = query.Where(x => request.InsuranceIds.Contains(x.InsuranceId!.Value));
        }
        if (request.PrescriptionDate != null)
        {
            // Only the date parts are compared, so a prescription at 10:30 matches a requested
            // date on the same day at midnight.
            query = query.Where(x => x.PrescriptionDate != null && x.PrescriptionDate.Value.Date == request.PrescriptionDate.Value.Date);
        }
        return query;
    }
}
