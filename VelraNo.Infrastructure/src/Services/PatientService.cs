/*
 * Registers, edits and reads patients for the current clinic or office. Adding and editing each
 * open one database transaction, commit it before clearing the patient cache, and dispose it in a
 * finally block, so an exception before the commit rolls the writes back. AddAsync reuses a user
 * found by national code unless that user is already a patient, then creates the wallet, custom
 * id, center link and log entry, and may send a registration SMS. The read methods load patients
 * without tracking and map them to SinglePatientResponse, each adding different center data such
 * as the group, general health info or custom id.
 */
using AutoMapper;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterPatient;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services
{
    public partial class PatientService(
        ApplicationDbContext context,
        IPatientRepository patientRepository,
        IUserService userService,
        IMapper mapper, IAlbenorLogService log,
        ICustomIdService customIdService,
        IAlbenorAccountingService albenorAccountingService,
        IDocumentService documentService,
        IHttpContextAccessor httpContextAccessor,
        ICenterService centerService,
        IWalletService walletService,
        ICenterPatientService centerPatientService,
        ISmsService smsService,
        ICacheService cacheService,
        IFileStoreApiService fileStoreService,
        ICacheKeyService cacheKeyService,
        IStaticDataService staticDataService,
        IInsuranceService insuranceService,
        ICenterSettingService centerSettingService,
        IAwarenessMethodService awarenessMethodService,
        IReagentService reagentService,
        IInsuranceFundsService insuranceFundsService,
        IIranCityAreaService iranCityAreaService,
        IIranCities iranCities,
        ISupplementaryInsuranceService supplementaryInsuranceService,
        IMaritalStatusService maritalStatusService,
        IEducationService educationService,
        IJobService jobService,
        IReasonForReferenceService reasonForReferenceService,
        IGeneralHealthInfoService generalHealthInfoService)
        : IPatientService, IScopedDependency

    {
        public async Task<(Patient, int)> AddAsync(CreatePatientDto request)
        {
            // A null request throws before any lookup is made or any transaction is opened.
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerInfo = centerService.GetCenterId();

            // Validation runs before the transaction is opened, so nothing has been written if it
            // throws.
            await ValidateAsync(request.Patient);

            var userByNCode =
                await userService.FindUserByNationalCodeAsync(centerInfo.ClinicId, centerInfo.OfficeId,
                    request.User.NationalCode);

            // Disposing this transaction in the finally block without a commit rolls back the
            // writes made on this context's connection, so every step below succeeds or fails
            // together.
            var transaction = await context.Database.BeginTransactionAsync();
            try
            {
                Patient? existingPatient = null;
                int userId;

                if (userByNCode != null)
                {
                    // An existing user who already has the Patient type is rejected. A user of any
                    // other type is reused as this patient's user.
                    if (userByNCode.UserTypes.Any(x => x.UserTypeId == AppUserType.Patient))
                        throw new BadRequestException("این کد ملی قبلا به ثبت رسیده است");

                    userId = userByNCode.Id;
                    // A user without the Patient type may still have a patient row. If so, that
                    // row is reused instead of adding a second one.
                    existingPatient = await patientRepository.GetPatientWithUserByUserId(userId);
                }
                else
                {
                    // The Patient type is set on the request before the user is created.
                    request.User.UserType = AppUserType.Patient;
                    var user = await userService.AddAsync(request.User);
                    userId = user.Id;
                }

                Patient patient;

                if (existingPatient != null)
                {
                    patient = existingPatient;
                }
                else
                {
                    patient = mapper.Map<Patient>(request.Patient);
                    patient.UserId = userId;

                    patientRepository.AddPatient(patient);
                }

                // For a reused patient row, this binds it to the user id resolved above. For a new
                // patient it only repeats the earlier assignment.
                patient.UserId = userId;

                // A wallet is created on every path, including when an existing user is reused.
                await walletService.CreateAsync(userId);


                // The resulting custom id is both returned to the caller and sent in the
                // registration SMS.
                var customId = await customIdService.AddNewPatientCustomIdAsync(new GetCustomIdObj(patient.Id),
                    request.Patient.ArchiveCode);

                // Called with useTransaction false while this method's own transaction is open.
                await centerPatientService.AddPatientToCenterAsync(
                    new AddCenterPatientDto()
                    {
                        ClinicId = centerInfo.ClinicId,
                        OfficeId = centerInfo.OfficeId,
                        PatientId = patient.Id,
                        GroupId = request.Patient.GroupId
                    }, useTransaction: false);

                //Add Log
                await log.AddLogsAsync(new AddLogDto()
                {
                    LogType = PrilalorLogType.AddPatient,
                    PatientId = patient.Id,
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId
                });

                // The clinic's setting is used when a clinic id is present, otherwise the
                // office's. A missing setting is replaced by a new CenterSetting, so the check
                // below never sees null.
                var centerSetting = centerInfo.ClinicId.HasValue
                    ? await centerSettingService.GetByClinicId(centerInfo.ClinicId) ?? new CenterSetting()
                    : await centerSettingService.GetByOfficeId(centerInfo.OfficeId) ?? new CenterSetting();

                // The registration SMS is sent only when SendSmsRegister is true.
                if (centerSetting?.SendSmsRegister == true)
                {
                    // The name source follows the setting's own ClinicId: the office title when it
                    // is null, the clinic name otherwise.
                    var clinicName = !centerSetting.ClinicId.HasValue
                        ? centerSetting?.Office?.Title
                        : centerSetting?.Clinic?.Name;

                    // A patient with no SMS phone, or with notifications disabled, gets no
                    // message.
                    if (!string.IsNullOrEmpty(patient?.SmsPhone) && !patient.DisableSmsNotifications)
                    {
                        // Any SMS failure is swallowed, so a failed send never blocks the commit
                        // below.
                        try
                        {
                            await smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                            {
                                ClinicId = centerInfo.ClinicId,
                                OfficeId = centerInfo.OfficeId,
                                Mobile = patient?.SmsPhone,
                                PatternType = SmsPatternType.CreateArchive,
                                PatternValues =
                                [
                                    clinicName,
                                    $"{patient.User.FirstName} {patient.User.LastName}",
                                    customId.ToString()
                                ]
                            });
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }

                // The cache is cleared only after the commit, so a reader refilling it sees
                // committed data. An earlier exception leaves the cache untouched.
                await transaction.CommitAsync();
                InvalidateGetPatientCache();
                return (patient, customId);
            }
            finally
            {
                // When an exception skips the commit, control reaches here and disposal rolls the
                // transaction back.
                if (transaction != null)
                    await transaction.DisposeAsync();
            }
        }


        public async Task UpdateAsync(EditPatientDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerInfo = centerService.GetCenterId();

            // The patient must match both the patient id and the user id in the request. A
            // mismatched pair counts as not found, and nothing is validated or written.
            var patient = await patientRepository.GetPatientByIdAndUserId(request.Patient.Id, request.User.Id);
            if (patient == null)
                throw new BadRequestException("اطلاعات بیمار یافت نشد");

            await ValidateAsync(request.Patient);
            var transaction = await context.Database.BeginTransactionAsync();
            try
            {
                await userService.UpdateAsync(request.User);
                // The first SaveChanges writes the user and patient changes before the archive
                // code lookup runs.
                mapper.Map(request.Patient, patient);

                await context.SaveChangesAsync();

                // The row must match both the clinic id and the office id of the current center.
                // When no row exists, the new archive code is dropped and no row is created.
                var customPatientId = await context.CustomPatientIds.FirstOrDefaultAsync(x =>
                    x.PatientId == patient.Id && x.ClinicId == centerInfo.ClinicId &&
                    x.OfficeId == centerInfo.OfficeId);
                if (customPatientId is not null)
                {
                    customPatientId.ArchiveCode = request.Patient.ArchiveCode;
                }

                // A null GroupId leaves the patient's current group unchanged.
                if (request.Patient.GroupId != null)
                {
                    await centerPatientService.UpdateGroupAsync(request.Patient.Id, request.Patient.GroupId.Value);
                }

                // This second save writes the archive code set on the tracked custom-id row.
                await context.SaveChangesAsync();

                //Add Log
                await log.AddLogsAsync(new AddLogDto()
                {
                    LogType = PrilalorLogType.EditPatient,
                    PatientId = patient.Id,
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId

                });

                await transaction.CommitAsync();
                // As in AddAsync, the cache is cleared only after the commit succeeds.
                InvalidateGetPatientCache();
                return;
            }
            finally
            {
                if (transaction != null)
                    await transaction.DisposeAsync();
            }
        }


        public async Task<SinglePatientResponse> GetAsync(int id)
        {
            // An unknown id throws BadRequestException instead of returning null.
            var patient = await context.Patients.Include(x => x.Insurance)
                .Include(x => x.User)
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.Id == id);
            if (patient is null)
                throw new BadRequestException("اطلاعات بیمار یافت نشد");

            var result = mapper.Map<SinglePatientResponse>(patient);

            // Get GroupId from CenterPatient
            var centerPatient = await centerPatientService.GetAsync(id);
            // GroupId stays null when the patient has no center-patient row.
            result.GroupId = centerPatient?.GroupId;

            // General health info is loaded for the patient id alone.
            result.GeneralHealthInfo =
                await generalHealthInfoService.GetFullDataAsync(new GetGeneralHealthInfoParams() { PatientId = id });
            return result;
        }

        public async Task<SinglePatientResponse> GetByNationalCodeAsync(string nationalCode)
        {
            // The search is not limited to the current center, and the first match is returned.
            // Unlike GetAsync, no group or general health info is added.
            var patient = await context.Patients.Include(x => x.Insurance)
                .Include(x => x.User)
                .Where(x => x.User.NationalCode == nationalCode)
                .AsNoTracking()
                .FirstOrDefaultAsync();
            if (patient is null)
                throw new BadRequestException("اطلاعات بیمار یافت نشد");
            return mapper.Map<SinglePatientResponse>(patient);
        }

        public async Task<SinglePatientResponse> GetByArchiveCodeAsync(GetPatientByArchiveCodeDto dto)
        {
            Ensure.ArgumentNotNull(dto, nameof(dto));

            CustomPatientId customId;
            Patient? patient;
            // With a ClinicId, only the clinic is matched and OfficeId is ignored. Otherwise the
            // office is matched, even when OfficeId is null.
            if (dto.ClinicId != null)
            {
                patient = await context.Patients.Include(x => x.Insurance)
                    .Include(x => x.User)
                    .Include(x => x.CustomPatientIds)
                    .Where(x => x.CustomPatientIds.Any(c =>
                        c.ArchiveCode == dto.ArchiveCode && c.ClinicId == dto.ClinicId))
                    .AsNoTracking()
                    .FirstOrDefaultAsync();

                if (patient is null)
                    throw new BadRequestException("اطلاعات بیمار یافت نشد");

                // This row is looked up by clinic and patient only, not by archive code. If that
                // pair has several rows, the first one returned is used.
                customId = await context.CustomPatientIds
                    .FirstOrDefaultAsync(x => x.ClinicId == dto.ClinicId &&
                                              x.PatientId == patient.Id);
            }
            else
            {
                patient = await context.Patients.Include(x => x.Insurance)
                    .Include(x => x.User)
                    .Include(x => x.CustomPatientIds)
                    .Where(x => x.CustomPatientIds.Any(c =>
                        c.ArchiveCode == dto.ArchiveCode && c.OfficeId == dto.OfficeId))
                    .AsNoTracking()
                    .FirstOrDefaultAsync();

                if (patient is null)
                    throw new BadRequestException("اطلاعات بیمار یافت نشد");

                // Same lookup as the clinic branch, keyed on the office id instead.
                customId = await context.CustomPatientIds
                    .FirstOrDefaultAsync(x => x.OfficeId == dto.OfficeId &&
                                              x.PatientId == patient.Id);
            }

            var res = mapper.Map<SinglePatientResponse>(patient);

            // When no custom-id row is found, CustomId becomes 0 and ArchiveCode stays null.
            res.CustomId = customId?.CustomId ?? 0;
            res.ArchiveCode = customId?.ArchiveCode;

            return res;
        }
    }
}
