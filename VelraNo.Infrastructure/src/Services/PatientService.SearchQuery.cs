/*
 * Builds an Entity Framework Core query over the links between patients and centers, limited to
 * one center and narrowed by whatever a patient search request supplies. The query starts from the
 * context's CenterPatients set, eager-loads the patient's user, custom ids, referral reason,
 * education and insurance, and is then extended one Where call at a time. Nothing runs against the
 * database here. The caller gets an unexecuted IQueryable to sort, page, project or enumerate.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using Microsoft.EntityFrameworkCore;
using System.Data;
using VelraNo.Application.DTOs.Responses;

namespace VelraNo.Infrastructure.Services;

public partial class PatientService : IPatientService, IScopedDependency
{
    /// <summary>
    /// Builds the patient list query for one center. Every filter is AND-ed on, and a null or empty
    /// request field adds no condition. Only the soft-delete rule on the patient's own flag always applies.
    /// </summary>
    private IQueryable<CenterPatient> GetPatientsQuery(SearchPatientDto request, BaseCenterDto centerInfo)
    {
        // FilterCenter gets centerInfo before any search filter is added. AsNoTracking means the
        // loaded entities are not change-tracked, so editing them and saving through this context
        // will not persist anything.
        var query = context.CenterPatients
            .Include(x => x.Patient.User)
            .Include(x => x.Patient.CustomPatientIds)
            .Include(x => x.Patient.ReasonForReference)
            .Include(x => x.Patient.Education)
            .Include(x => x.Patient.Insurance)
            .FilterCenter(centerInfo)
            .AsNoTracking();

        #region جستجو بر اساس فیلتر های مختلف

        // This flag belongs to the center link, not the patient. A true or false value selects
        // links of that state, and null leaves both kinds in.
        if (request.IsDelete is not null)
            query = query.Where(x => x.IsDelete == request.IsDelete);

        if (request.BirthPlace is not null)
            query = query.Where(x => x.Patient.BirthPlace == request.BirthPlace);

        if (request.BloodGroup is not null)
            query = query.Where(x => x.Patient.BloodGroup == request.BloodGroup);

        if (request.MaritalStatusId is not null)
            query = query.Where(x => x.Patient.MaritalStatusId == request.MaritalStatusId);

        if (request.HomeAddress is not null)
            query = query.Where(x => x.Patient.HomeAddress == request.HomeAddress);

        // Name, email and web site filters read the included User, and each compares for exact
        // equality.
        if (request.UserName is not null)
            query = query.Where(x => x.Patient.User.UserName == request.UserName);

        if (request.CityId is not null)
            query = query.Where(x => x.Patient.CityId == request.CityId);

        if (request.ReagentId is not null)
            query = query.Where(x => x.Patient.ReagentId == request.ReagentId);

        if (request.BookLetNumber is not null)
            query = query.Where(x => x.Patient.BookLetNumber == request.BookLetNumber);

        if (request.CountChild is not null)
            query = query.Where(x => x.Patient.CountChild == request.CountChild);

        if (request.HomePhone is not null)
            query = query.Where(x => x.Patient.HomePhone == request.HomePhone);

        if (request.AwarenessMethodId is not null)
            query = query.Where(x => x.Patient.AwarenessMethodId == request.AwarenessMethodId);

        if (request.JobId is not null)
            query = query.Where(x => x.Patient.JobId == request.JobId);

        if (request.Comment is not null)
            query = query.Where(x => x.Patient.Comment == request.Comment);

        if (request.Email is not null)
            query = query.Where(x => x.Patient.User.Email == request.Email);

        if (request.WebSite is not null)
            query = query.Where(x => x.Patient.User.WebSite == request.WebSite);

        // The patient matches when any of their general health records, from any clinic or office,
        // has an attribute in the given group. The attribute filter near the end is the only
        // health filter tied to this center.
        if (request.GeneralHealthInfoGroupId is not null)
            query = query.Where(x =>
                x.Patient.GeneralHealthInformations.Any(g =>
                    g.Attribute.GroupId == request.GeneralHealthInfoGroupId));

        if (request.GeneralHealthInfoCategoryId is not null)
            query = query.Where(x =>
                x.Patient.GeneralHealthInformations.Any(g =>
                    g.GeneralHealthInfoCategoryId == request.GeneralHealthInfoCategoryId));

        // A list filter applies only when the list has at least one item. When it applies,
        // patients with no insurance are dropped, and Contains on the list becomes a membership
        // test, for example InsuranceIds [3, 7] keeps patients insured by 3 or 7.
        if (request.InsuranceIds?.Any() == true)
            query = query.Where(x => x.Patient.InsuranceId != null && request.InsuranceIds.Contains(x.Patient.InsuranceId.Value));

        if (request.SupplementInsuranceIds?.Any() == true)
            query = query.Where(x => x.Patient.SupplementInuranceId != null && request.SupplementInsuranceIds.Contains(x.Patient.SupplementInuranceId.Value));

        // Every done service of every reception the patient ever had is searched. This Any is
        // separate from the reception date filters, so the service and the date range can be met
        // by different receptions.
        if (request.ServiceDetailIds?.Any() == true)
            query = query.Where(x => x.Patient.Receptions.SelectMany(r => r.DoneServices).Any(d => request.ServiceDetailIds.Contains(d.CenterServiceDetail.ServiceDetailId)));

        if (request.ServiceDetailGroupIds?.Any() == true)
            query = query.Where(x => x.Patient.Receptions.SelectMany(r => r.DoneServices)
                .Any(d => d.CenterServiceDetail.ServiceDetail.GroupId != null
                          && request.ServiceDetailGroupIds.Contains(d.CenterServiceDetail.ServiceDetail.GroupId.Value)));

        // Each done service can have several user rows. A patient matches when any row names one
        // of the given doctors, and rows with no doctor are skipped.
        if (request.ReceptionDoctorIds?.Any() == true)
            query = query.Where(x => x.Patient.Receptions.SelectMany(r => r.DoneServices).SelectMany(u => u.DoneServiceUsers)
                .Any(u => u.DoctorId != null && request.ReceptionDoctorIds.Contains(u.DoctorId.Value)));

        if (request.ReceptionAssistantIds?.Any() == true)
            query = query.Where(x => x.Patient.Receptions.SelectMany(r => r.DoneServices).SelectMany(u => u.DoneServiceUsers)
                .Any(u => u.AssistantId != null && request.ReceptionAssistantIds.Contains(u.AssistantId.Value)));

        // The creator is read from the reception itself rather than from its done services.
        if (request.ReceptionCreatorIds?.Any() == true)
            query = query.Where(x => x.Patient.Receptions.Any(r => request.ReceptionCreatorIds.Contains(r.CreatorId)));

        if (request.ReceptionDepartmentIds?.Any() == true)
            query = query.Where(x => x.Patient.Receptions.Select(r => r).Any(r => r.DepartmentId != null && request.ReceptionDepartmentIds.Contains(r.DepartmentId.Value)));

        // When both bounds are given, the From filter requires one reception to meet both bounds.
        if (request.ReceptionDateFrom is not null)
            query = query.Where(x => x.Patient.Receptions.Any(r => r.ReceptionDate.Date >= request.ReceptionDateFrom.Value.Date
                && (request.ReceptionDateUpTo == null || r.ReceptionDate.Date <= request.ReceptionDateUpTo.Value.Date)));

        // When only UpTo is given, this is the sole date condition, met by any reception on or
        // before that day. The time of day is ignored on both sides.
        if (request.ReceptionDateUpTo is not null)
            query = query.Where(x => x.Patient.Receptions.Any(r => r.ReceptionDate.Date <= request.ReceptionDateUpTo.Value.Date));

        // GroupId is read from the center link, so the same patient can sit in different groups at
        // different centers.
        if (request.GroupId is not null)
            query = query.Where(x => x.GroupId == request.GroupId.Value);

        // Custom ids are looked up only among those stored for this request's clinic and office,
        // and must equal the request's value exactly.
        if (request.CustomId is not null)
            query = query.Where(p => p.Patient.CustomPatientIds.Where(x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId).Any(x => x.CustomId == request.CustomId));

        // A blank or whitespace-only archive code is treated as absent.
        if (!string.IsNullOrWhiteSpace(request.ArchiveCode))
            query = query.Where(p => p.Patient.CustomPatientIds.Where(x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId).Any(x => x.ArchiveCode == request.ArchiveCode));

        // Always applied. It filters on the patient's own delete flag, which is separate from the
        // center link flag used by the IsDelete filter above.
        query = request.LoadDeleted ? query.Where(p => p.Patient.IsDelete) : query.Where(p => !p.Patient.IsDelete);

        if (request.PatientId is not null)
            query = query.Where(p => p.Patient.Id == request.PatientId);

        // There are two ways to match. One is a plain substring test. The other removes spaces
        // from both the stored name and the search text, so a search for "AbCd" finds a stored "Ab
        // Cd".
        if (!string.IsNullOrWhiteSpace(request.FirstName))
            query = query.Where(p => p.Patient.User.FirstName.Contains(request.FirstName) ||
                                     p.Patient.User.FirstName.Replace(" ", "").Contains(request.FirstName.Replace(" ", "")));

        if (!string.IsNullOrWhiteSpace(request.LastName))
            query = query.Where(p => p.Patient.User.LastName.Contains(request.LastName) ||
                                                p.Patient.User.LastName.Replace(" ", "").Contains(request.LastName.Replace(" ", "")));

        // National code is matched as a substring, so partial input narrows the list without
        // needing the whole code.
        if (!string.IsNullOrWhiteSpace(request.NationalCode))
            query = query.Where(p => p.Patient.User.NationalCode.Contains(request.NationalCode));

        // One search value is tested against both the user's mobile number and the patient's SMS
        // phone, and either one matching is enough.
        if (!string.IsNullOrWhiteSpace(request.Mobile))
            query = query.Where(p => p.Patient.User.Mobile.Contains(request.Mobile) || p.Patient.SmsPhone.Contains(request.Mobile));

        if (!string.IsNullOrWhiteSpace(request.FatherName))
            query = query.Where(p => p.Patient.User.FatherName.Contains(request.FatherName));

        // Only the calendar date is compared, so a birth date stored with a time still matches a
        // request for that day.
        if (request.BirthDate is not null)
            query = query.Where(p => p.Patient.User.BirthDate!.Value.Date == request.BirthDate.Value.Date);

        if (request.InsuranceId is not null)
            query = query.Where(p => p.Patient.InsuranceId == request.InsuranceId);

        if (request.Gender is not null)
            query = query.Where(p => p.Patient.User.Gender == request.Gender);

        // This filter and the JobId filter above both test Patient.JobId. If both are given with
        // different values, no patient can match.
        if (request.Job is not null)
            query = query.Where(p => p.Patient.JobId == request.Job);

        if (request.Education is not null)
            query = query.Where(p => p.Patient.EducationId == request.Education);

        if (request.ReasonForReferenceId is not null)
            query = query.Where(p => p.Patient.ReasonForReferenceId == request.ReasonForReferenceId);

        if (request.AreaId is not null)
            query = query.Where(p => p.Patient.AreaId == request.AreaId);

        // Patients with no diagnosis date are excluded whenever this filter is set.
        if (request.DiagnosisDate.HasValue)
            query = query.Where(p => p.Patient.DiagnosisDate != null && p.Patient.DiagnosisDate.Value.Date == request.DiagnosisDate.Value.Date);

        // Both birth date bounds exclude patients with no birth date, and each bound includes its
        // own day.
        if (request.BirthDateFrom.HasValue)
            query = query.Where(p => p.Patient.User.BirthDate != null && p.Patient.User.BirthDate.Value.Date >= request.BirthDateFrom.Value.Date);

        if (request.BirthDateUpTo.HasValue)
            query = query.Where(p => p.Patient.User.BirthDate != null && p.Patient.User.BirthDate.Value.Date <= request.BirthDateUpTo.Value.Date);

        if (request.DebtAmountFrom.HasValue)
        {
            // The negated value is written back onto the request object, so the caller sees
            // DebtAmountFrom as a negative number after this method returns.
            request.DebtAmountFrom = -(request.DebtAmountFrom.Value);
            // DebtAmountFrom = 100 becomes -100 and matches any wallet with a balance of -100 or
            // lower, so debts of at least 100.
            query = query.Where(x => x.Patient.User.Wallets.Any(w => w.Balance < 0 && w.Balance <= request.DebtAmountFrom));
        }

        if (request.DebtAmountUpTo.HasValue)
        {
            // The same write-back happens here. Wallets with a zero or positive balance never
            // match either debt bound.
            request.DebtAmountUpTo = -(request.DebtAmountUpTo.Value);
            // DebtAmountUpTo = 500 becomes -500 and matches balances from -500 up to just below 0,
            // so debts of at most 500. From and UpTo are checked against any wallet separately, so
            // they can be met by two different wallets.
            query = query.Where(x => x.Patient.User.Wallets.Any(w => w.Balance < 0 && w.Balance >= request.DebtAmountUpTo));
        }

        // The attribute id alone adds no condition. The filter applies only when at least one
        // value is also given.
        if (request.GeneralHealthInfoAttributeId is not null)
        {
            // The text branch needs the stored text to equal one of the values exactly. In the
            // option branch the containment runs the other way, so each value is checked for
            // containing the option's name. For example, the value "Type 2" matches an option
            // named "Type".
            if (request.GeneralHealthInfoValues is { Length: > 0 })
            {
                // Both branches are limited to this clinic/office and this attribute. The second
                // branch matches an answer whose selected option has a name contained in one of
                // the given values.
                query = query.Where(x =>
                    x.Patient.GeneralHealthInformations.Any(g =>
                        (g.ClinicId == centerInfo.ClinicId && g.OfficeId == centerInfo.OfficeId &&
                          g.AttributeId == request.GeneralHealthInfoAttributeId &&
                         (g.Text != null && request.GeneralHealthInfoValues.Contains(g.Text)))
                        || (g.ClinicId == centerInfo.ClinicId && g.OfficeId == centerInfo.OfficeId &&
                        g.AttributeId == request.GeneralHealthInfoAttributeId && g.SelectedOptionId != null &&
                        g.Attribute.Options.Any(i => i.Id == g.SelectedOptionId &&
                            request.GeneralHealthInfoValues.Any(gi => gi.Contains(i.Name))))));
            }
        }

        #endregion

        // The query can be extended further before it runs, and the includes above load with
        // whatever rows the caller finally reads.
        return query;
    }
}
