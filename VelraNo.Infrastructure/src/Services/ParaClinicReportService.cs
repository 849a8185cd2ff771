/*
 * Manages paraclinic reports for the current center (the clinic/office pair returned by
 * centerService): creating, updating, listing, deleting, texting the patient a report link, and
 * producing a downloadable report file. Every entry point first resolves the center and restricts
 * report queries to it through FilterCenter, so a report belonging to another center behaves as
 * "not found". Writes go through the shared ApplicationDbContext and persist only at the single
 * SaveChangesAsync call at the end of each operation, so a validation exception thrown earlier
 * leaves the database unchanged. Listings are projected to response DTOs through AutoMapper's
 * ConfigurationProvider and paged by ToPagedList.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Dapper;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ParaClinicReport;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting;
using VelraNo.Application.DTOs.Responses.ParaClinicReport;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Registered as a scoped dependency, so the injected DbContext and services are shared for the
/// duration of one scope. Each method reads the center itself rather than storing it.
/// </summary>
public class ParaClinicReportService(
    ApplicationDbContext context,
    IMapper mapper,
    ISmsService smsService,
    IHostService hostService,
    IUserService userService,
    ICenterService centerService,
    IDocumentService documentService)
    : IParaClinicReportService, IScopedDependency
{
    /// <summary>
    /// Validates in order (no existing report for the done service in this center, done service
    /// exists, report type belongs to this center, optional template exists) and then inserts. The
    /// returned entity carries the key generated by SaveChangesAsync.
    /// </summary>
    public async Task<ParaClinicReport> AddAsync(AddParaClinicReportDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = centerService.GetCenterId();

        // Enforces at most one report per done service within a center; a second AddAsync for the
        // same DoneServiceId is rejected here before any other check.
        if (await context.ParaClinicReports.FilterCenter(centerInfo)
            .AnyAsync(x => x.DoneServiceId == request.DoneServiceId))
            throw new BadRequestException("قبلا برای این خدمت پاسخی ثبت شده است");

        // AllAsync with "!=" is true only when no row has this Id, so the exception fires exactly
        // when the done service does not exist.
        if (await context.DoneServices.AllAsync(x => x.Id != request.DoneServiceId))
            throw new BadRequestException("اطلاعات خدمت یافت نشد");

        // The report type must be one defined for the current center; a type id from another
        // center fails the same way as an unknown id.
        if (!await context.ParaClinicReportTypes.FilterCenter(centerInfo).AnyAsync(x =>
                x.Id == request.ReportType))
            throw new BadRequestException("کد نوع گزارش صحیح نمی باشد");

        if (request.TemplateId.HasValue)
            if (await context.ParaClinicReportTemplates.AllAsync(x => x.Id != request.TemplateId))
                throw new BadRequestException("اطلاعات قالب یافت نشد");

        // CreatorId and the center are assigned after mapping, so whatever the mapper copied for
        // them is replaced by the current user and center.
        var data = mapper.Map<ParaClinicReport>(request);
        data.CreatorId = userService.CurrentUserId();
        data.SetCenter(centerInfo);

        context.ParaClinicReports.Add(data);
        await context.SaveChangesAsync();

        return data;
    }

    /// <summary>
    /// Loads the tracked report scoped to the center, copies the DTO onto it and saves; because the
    /// entity is tracked, no explicit Update call is needed.
    /// </summary>
    public async Task UpdateAsync(UpdateParaClinicReportDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = centerService.GetCenterId();

        // The template check runs before the report lookup, so an unknown template is reported
        // even when the report id is also wrong.
        if (request.TemplateId.HasValue)
            if (await context.ParaClinicReportTemplates.AllAsync(x => x.Id != request.TemplateId))
                throw new BadRequestException("اطلاعات قالب یافت نشد");

        var data = await context.ParaClinicReports.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        if (!await context.ParaClinicReportTypes.FilterCenter(centerInfo).AnyAsync(x =>
                x.Id == request.ReportType))
            throw new BadRequestException("کد نوع گزارش صحیح نمی باشد");

        // Maps onto the existing instance rather than creating a new one, so the change tracker
        // sees the modified properties. SetCenter is re-applied afterwards so the mapping cannot
        // move the report to a different center.
        mapper.Map(request, data);
        data.SetCenter(centerInfo);

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Builds one query with all navigations needed by the response, applies only the filters whose
    /// parameters are set (all combined with AND), then pages it. Results are newest first by
    /// CreateDate.
    /// </summary>
    public async Task<PagedList<GetParaClinicReportResponse>> GetAsync(GetParaClinicReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = centerService.GetCenterId();

        var query = context
            .ParaClinicReports
            .AsNoTracking()
            .Include(x => x.Template)
            .Include(x => x.DoneService)
            .ThenInclude(x => x.Reception)
            .ThenInclude(x => x.Patient)
            .ThenInclude(x => x.User)
            .Include(x => x.DoneService)
            .ThenInclude(x => x.Reception)
            .ThenInclude(x => x.Doctor)
            .ThenInclude(x => x.User)
            .Include(x => x.Creator)
            .Include(x => x.ParaClinicReportType)
            .FilterCenter(centerInfo)
            .OrderByDescending(x => x.CreateDate)
            .AsQueryable();

        // Both date bounds compare calendar dates only and are inclusive: a From value with any
        // time of day still includes reports created earlier that same day, and UpTo includes the
        // whole of its day.
        if (request.From.HasValue)
            query = query.Where(x => x.CreateDate.Date >= request.From.Value.Date);

        if (request.UpTo.HasValue)
            query = query.Where(x => x.CreateDate.Date <= request.UpTo.Value.Date);

        if (request.PatientId.HasValue)
            query = query.Where(x => x.DoneService.Reception.PatientId == request.PatientId);

        if (request.ReceptionId.HasValue)
            query = query.Where(x => x.DoneService.ReceptionId == request.ReceptionId);

        // Matches the patient's national code exactly; a null code applies no filter.
        if (request.NationalCode != null)
            query = query.Where(x =>
                x.DoneService.Reception.Patient.User.NationalCode == request.NationalCode);

        if (request.PatientId.HasValue)
            query = query.Where(x => x.DoneService.Reception.PatientId == request.PatientId);

        if (request.DoctorId.HasValue)
            query = query.Where(x => x.DoneService.Reception.DoctorId == request.DoctorId);

        if (request.TemplateId.HasValue)
            query = query.Where(x => x.TemplateId == request.TemplateId);

        if (request.CreatorId.HasValue)
            query = query.Where(x => x.CreatorId == request.CreatorId);

        if (request.DoneServiceId.HasValue)
            query = query.Where(x => x.DoneServiceId == request.DoneServiceId);

        return await query.ToPagedList<ParaClinicReport, GetParaClinicReportResponse>(mapper.ConfigurationProvider, request.PageNumber, request.PageSize);
    }

    /// <summary>
    /// Removes the report row itself; the lookup is center-scoped, so an id from another center
    /// throws like a missing one.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var data = await context.ParaClinicReports.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);
        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        context.ParaClinicReports.Remove(data);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Lists answered paraclinic services of the current center that are still waiting in the
    /// report queue, newest reception first, with optional filters narrowing the list.
    /// </summary>
    public async Task<PagedList<GetWaitingForReportPatientsResponse>> GetPatientsWaitingForReportAsync(
        GetPatientsWaitingForReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = centerService.GetCenterId();
        // A done service qualifies when its reception is not deleted, belongs to this clinic and
        // office, has an AnswerDate, is in a ParaClinic-type department, and none of its reports
        // are flagged DoNotShowInWaitingVisit. All() over an empty collection is true, so services
        // with no report at all are included.
        var tmp = context.DoneServices
            .Where(x =>
                !x.Reception.IsDelete &&
                x.Reception.ClinicId == centerInfo.ClinicId &&
                x.Reception.OfficeId == centerInfo.OfficeId &&
                x.AnswerDate != null &&
                x.ParaClinicReports.All(p => !p.DoNotShowInWaitingVisit) &&
                x.Reception.Department.Type == DepartmentType.ParaClinic)
            .Include(x => x.Reception)
            .ThenInclude(x => x.Patient)
            .ThenInclude(x => x.User)
            .Include(x => x.Reception)
            .ThenInclude(x => x.Doctor)
            .ThenInclude(x => x.User)
            .Include(x => x.Reception)
            .ThenInclude(x => x.Patient)
            .ThenInclude(x => x.CustomPatientIds.Where(c =>
                c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.ParaClinicReports)
            .AsNoTracking()
            .AsQueryable();

        // Each list filter keeps a service when its field equals any id in the list. An empty list
        // adds no condition rather than excluding everything.
        if (request.DoctorIds != null && request.DoctorIds.Any())
            tmp = tmp.Where(x => request.DoctorIds.Any(z => x.Reception.DoctorId == z));

        if (request.PatientId.HasValue)
            tmp = tmp.Where(x => x.Reception.PatientId == request.PatientId);

        if (request.ReceptionCustomId.HasValue)
            tmp = tmp.Where(x => x.Reception.CustomId == request.ReceptionCustomId);

        if (request.DeviceId.HasValue)
            tmp = tmp.Where(x => x.UsedDevices.Any(d => d.Id == request.DeviceId));

        if (request.CreatorIds.Any())
            tmp = tmp.Where(x => request.CreatorIds.Any(z => z == x.Reception.CreatorId));

        if (request.InsuranceIds.Any())
            tmp = tmp.Where(x => request.InsuranceIds.Any(z => x.Reception.InsuranceId == z));

        if (request.SupplementInsuranceIds.Any())
            tmp = tmp.Where(x => request.SupplementInsuranceIds.Any(z => z == x.Reception.SupplementInsuranceId));

        if (request.DepartmentIds.Any())
            tmp = tmp.Where(x => request.DepartmentIds.Any(z => z == x.Reception.DepartmentId));

        // Null-conditional length check: a null or empty array skips the filter.
        if (request.ServiceDetailIds?.Length > 0)
            tmp = tmp.Where(x => request.ServiceDetailIds.Any(s => s == x.CenterServiceDetail.ServiceDetailId));

        return await tmp.OrderByDescending(x => x.Reception.ReceptionDate)
            .ToPagedList<DoneService, GetWaitingForReportPatientsResponse>(mapper.ConfigurationProvider, request.PageNumber, request.PageSize);
    }

    /// <summary>
    /// Texts the patient a link to the report through the ParaClinicReport SMS pattern and returns
    /// whether the send succeeded. The send counter on the report is incremented only on success.
    /// </summary>
    public async Task<bool> SendParaClinicReportSmsAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var data = await context.ParaClinicReports
            .Include(x => x.DoneService)
            .ThenInclude(x => x.Reception)
            .ThenInclude(x => x.ExternalDoctor)
            .Include(x => x.DoneService)
            .ThenInclude(x => x.Reception)
            .ThenInclude(x => x.Patient)
            .ThenInclude(x => x.User)
            .Include(x => x.Office)
            .Include(x => x.Clinic)
            .Include(x => x.ParaClinicReportType)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (data is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Uses the clinic name when the report belongs to a clinic, otherwise the office title, so
        // the message names whichever side of the center owns the report.
        var clinicName = data.ClinicId != null ? data.Clinic.Name : data.Office.Title;
        var hostAddress = hostService.GetHostAddress();
        // The link combines the host address, the reception's UniqueId and the report Id, e.g.
        // host "/R/" uniqueId "/" 42 for report 42.
        var link = $"{hostAddress}/R/{data.DoneService.Reception.UniqueId}/{data.Id}";

        var result = await smsService.SendWithPatternAsync(new SendSmsWithPatternDto
        {
            ClinicId = data.ClinicId,
            OfficeId = data.OfficeId,
            Mobile = data.DoneService.Reception.Patient.SmsPhone,
            PatternType = SmsPatternType.ParaClinicReport,
            PatternValues = [data.ParaClinicReportType.Name, clinicName, link]
        });

        var shouldSendParaClinicReportToEx = data.DoneService.Reception.ExternalDoctorId != null &&
                                             await ShouldSendParaClinicReportToExDoctorAsync(new BaseCenterDto(
                                                 data.ClinicId, data.OfficeId));
        if (shouldSendParaClinicReportToEx)
        {
            data.DoneService.Reception.Patient.GetFullName();
            data.DoneService.Reception.ExternalDoctor.GetFullNameWithGenderPrefix();
        }

        // The report was loaded without AsNoTracking, so incrementing NumberOfSendSms on the
        // tracked entity is what SaveChangesAsync persists.
        if (result)
        {
            data.NumberOfSendSms++;
            await context.SaveChangesAsync();
        }

        return result;
    }

    /// <summary>
    /// Marks reports so that their done services drop out of GetPatientsWaitingForReportAsync. A
    /// null DTO, a null list or an empty list is rejected up front.
    /// </summary>
    public async Task RemoveFromWaitingReportAsync(RemoveFromWaitingFoReportDto removeFromWaiting)
    {
        if (removeFromWaiting?.ReportIds?.Any() != true)
            throw new BadRequestException("لیست نمی تواند خالی باشد");

        // Duplicate ids are collapsed so each report is looked up once.
        var reportIds = removeFromWaiting.ReportIds.Distinct().ToList();
        var centerInfo = centerService.GetCenterId();

        // Every id must resolve within the current center. The first unknown id throws before
        // SaveChangesAsync, so none of the flags set earlier in the loop are saved.
        foreach (var reportId in reportIds)
        {
            var data = await context.ParaClinicReports.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == reportId);
            if (data == null)
                throw new BadRequestException($"کد {reportId} صحیح نمی باشد");

            if (!data.DoNotShowInWaitingVisit)
                data.DoNotShowInWaitingVisit = true;
        }

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Builds the report model in one projection, checks the patient's balance and the signer
    /// arguments, asks the document service to render files, then reads one of them back and
    /// deletes both. Failures during validation occur before any file is created.
    /// </summary>
    public async Task<byte[]> DownloadReportAsync(int id, bool includeHeader, int? signerDoctorId,
        int? signerExternalDoctorId)
    {
        var centerInfo = centerService.GetCenterId();
        // Projects straight from the report to the print model, so only the needed columns are
        // read. A missing or other-center report yields null and is rejected below.
        var doneService = await context.ParaClinicReports
            .FilterCenter(centerInfo)
            .Where(x => x.Id == id)
            .Select(x => new CreateParaClinicReportModel
            {
                PatientFullName = $"{x.DoneService.Reception.Patient.User.FirstName} {x.DoneService.Reception.Patient.User.LastName}",
                InsuranceName = x.DoneService.Reception.Insurance.Name,
                ReceptionDate = x.DoneService.Reception.ReceptionDate.ToJalaliDate(),
                PatientAge = x.DoneService.Reception.Patient.User.BirthDate.CalculateAge().ToString(),
                PatientNationalCode = x.DoneService.Reception.Patient.User.NationalCode,
                PatientMobile = x.DoneService.Reception.Patient.SmsPhone,
                ReceptionCustomId = x.DoneService.Reception.CustomId.ToString(),
                ReasonForReference = x.DoneService.Reception.ReasonForReference.Title,
                DoctorFullName =
                    $"{x.DoneService.Reception.Doctor.User.FirstName} {x.DoneService.Reception.Doctor.User.LastName}",
                ExternalDoctorFullName =
                    $"{x.DoneService.Reception.ExternalDoctor.FirstName} {x.DoneService.Reception.ExternalDoctor.LastName}",
                Content = x.Text,
                ReportDateTime = x.DoneService.AnswerDate.ToJalaliDate(),
                ReportLink = $"{hostService.GetHostAddress()}/r/{x.DoneService.Reception.UniqueId}",
                ExternalDoctorFullNameWithPrefix = x.DoneService.Reception.ExternalDoctor.Gender == Gender.Male
                    ? $"جناب آقای دکتر {x.DoneService.Reception.ExternalDoctor.FirstName} {x.DoneService.Reception.ExternalDoctor.LastName}"
                    : $"سرکار خانم دکتر {x.DoneService.Reception.ExternalDoctor.FirstName} {x.DoneService.Reception.ExternalDoctor.LastName}",
                PatientCustomId = x.DoneService.Reception.Patient.CustomPatientIds.Where(c =>
                        c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId)
                    .FirstOrDefault().CustomId
            })
            .FirstOrDefaultAsync();

        if (doneService is null)
            throw new BadRequestException("اطلاعات گزارش یافت نشد");

        // Wallets are loaded separately and filtered in memory to the wallet of this clinic and
        // office.
        var wallets = await context.ParaClinicReports.Include(x => x.DoneService.Reception.Patient.User.Wallets)
            .FilterCenter(centerInfo).Where(x => x.Id == id)
            .Select(x => x.DoneService.Reception.Patient.User.Wallets).FirstOrDefaultAsync();

        var wallet = wallets?.FirstOrDefault(x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId);

        // A missing wallet counts as a balance of 0 and passes. Only a negative balance (for
        // example -5000) blocks the download because the patient owes the center.
        if ((wallet?.Balance ?? 0) < 0)
            throw new BadRequestException("بیمار به مرکز بدهکار است");

        // At most one signer may be given. With neither, signatureImage stays null and the report
        // is rendered unsigned.
        if (signerDoctorId.HasValue && signerExternalDoctorId.HasValue)
            throw new BadRequestException("ارسال همزمان کد پزشکان امضا کننده مجاز نمی باشد");

        byte[]? signatureImage = default!;
        if (signerDoctorId is not null)
            signatureImage = await context.Doctors.Where(x => x.Id == signerDoctorId.Value)
                .Select(x => x.Signature).FirstOrDefaultAsync();
        else if (signerExternalDoctorId is not null)
            signatureImage = await context.ExternalDoctors.Where(x => x.Id == signerExternalDoctorId.Value)
                .Select(x => x.Signature).FirstOrDefaultAsync();

        // When a signer id is supplied, a missing signer or a signer without a stored signature
        // both end here with the same error.
        if (signerDoctorId is not null || signerExternalDoctorId is not null)
            if (signatureImage is null)
                throw new BadRequestException("تصویر امضاء پزشک در سامانه به ثبت نرسیده است");

        // The document service returns two paths. The loop below waits for the second one to
        // appear on disk before reading it.
        var (pdfFilePath, htmlFilePath) = documentService.CreateParaClinicReport(doneService, includeHeader, signatureImage);

        byte[] fileBytes = null;
        // Polls up to 20 times, waiting one second after each miss, so the call can block for
        // about 20 seconds before giving up with InvalidOperationException.
        for (var i = 1; i <= 20; i++)
        {
            if (File.Exists(htmlFilePath))
            {
                fileBytes = await File.ReadAllBytesAsync(htmlFilePath);
                break;
            }

            await Task.Delay(1000);
        }

        if (fileBytes is null)
            throw new InvalidOperationException("file bytes cannot be null");

        // Deleting both files is best-effort: any exception from either delete is swallowed so the
        // already-read bytes are still returned, and if the first delete throws, the second is not
        // attempted.
        try
        {
            File.Delete(htmlFilePath);
            File.Delete(pdfFilePath);
        }
        catch
        {
        }

        return fileBytes;
    }

    /// <summary>
    /// Reads the center's SendParaClinicReportToExternalDoctor setting. If the center has no
    /// settings row, FirstOrDefaultAsync yields false.
    /// </summary>
    private async Task<bool> ShouldSendParaClinicReportToExDoctorAsync(BaseCenterDto centerInfo)
    {
        return await context.CenterSettings.FilterCenter(centerInfo).Select(x =>
                x.SendParaClinicReportToExternalDoctor)
            .FirstOrDefaultAsync();
    }
}
