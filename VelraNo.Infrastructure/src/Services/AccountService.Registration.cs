/*
 * Registers a staff user from a username alone: it fetches the profile from the external profile
 * service, takes the first department and clinic in the database, and creates the user and its
 * per-type links inside one database transaction. The clinic is cached under "CenterInfo" while
 * the work runs and cleared only after commit. Each switch branch sets userId, and that user then
 * gets every role in the Roles table. If any step throws, the using-declared transaction is
 * disposed without commit, so the writes inside it are not kept.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Requests.AssistantDepartment;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Requests.DoctorDepartment;
using VelraNo.Application.DTOs.Requests.SecretaryDepartment;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EvraFen;
using VelraNo.Application.ExternalServices.EvraFen.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class AccountService : IAccountService, IScopedDependency
{
    /// <summary>
    /// Returns the id taken from the created entity: the doctor's UserId for doctors, and the Id of
    /// the created assistant, secretary or employee for the other types.
    /// </summary>
    public async Task<int> RegisterDoctorAssistantSecretary(string username, AppUserType userType)
    {
        // Every personal field of the new user comes from this profile, so the caller supplies
        // only the username and the type.
        var infoGovermant = await _evraFenApiService.GetProfileByUsernameAsync(new GetProfileByUsernameModel.Request(username));

        // The cast to int? makes an empty table yield null rather than 0, which the check below
        // relies on.
        int? departmentId = await _context.Departments.Select(x => (int?)x.Id).FirstOrDefaultAsync();
        int? clinicId = await _context.Clinics.Select(x => (int?)x.Id).FirstOrDefaultAsync();

        // The cache entry is set before the check, so it is in place while the services below run;
        // it is removed only after a successful commit.
        _cacheService.Set("CenterInfo",new BaseCenterDto(clinicId,null),10);

        if (departmentId == null || clinicId == null)
        {
            throw new BadRequestException("اطلاعات بخش و یا مرکز در سامانه به ثبت نرسیده است");
        }

        // شروع تراکنش برای اطمینان از موفقیت یا شکست کامل عملیات
        await using var transaction = await _context.Database.BeginTransactionAsync();

        // Normalises an international number to the local form, e.g. "+989121234567" becomes
        // "09121234567"; the same value is used as mobile, phone number and password source.
        var mobileNumber = infoGovermant.MobileNumber.Replace("+98", "0").Trim();
        // If the text does not parse, birthDate keeps default(DateTime) and no error is raised.
        DateTime.TryParse(infoGovermant.BirthDate, out DateTime birthDate);

        // The initial password is the normalised mobile number passed through CreateSha256Hash.
        var userCreateDto = new CreateAssistantDto
        {
            NationalCode = infoGovermant.NationalCode,
            Mobile = mobileNumber,
            Email = infoGovermant.Email,
            FirstName = infoGovermant.FirstName,
            LastName = infoGovermant.LastName,
            UserName = username,
            PhoneNumber = mobileNumber,
            BirthDate = birthDate,
            UserType = userType,
            Password = mobileNumber.CreateSha256Hash()
        };
        // All role ids are read here and every one is given to the new user after the switch.
        var roleIds = await _context.Roles.Select(x => x.Id).ToListAsync();
        var userId = 0;

        switch (userType)
        {
            case AppUserType.Doctor:
                // ایجاد پزشک
                var expertiseId = await _context.Expertise.Select(x => x.Id).FirstOrDefaultAsync();

                // The doctor is added, with the department, inside this method's transaction, whose commit checks the licence below.
                var createdDoctor = await _doctorService.AddAsync(new CreateDoctorDto()
                {
                    ClinicId = clinicId,
                    DepartmentId = departmentId,
                    User = userCreateDto,
                    Doctor = new DoctorForCreateDto()
                    {
                        ExpertiseId = expertiseId,
                        MedicalSystemCode = infoGovermant.NationalCode
                    }
                }, useTransaction: false);

                // Distinct runs in the database over the projected columns; PaymentMethod and the
                // percent are constants, so rows differ only by ServiceDetailId.
                var serviceDetailsD = await _context.CenterServiceDetails.Where(x => x.ClinicId == clinicId).Select(x => new DoctorCenterServiceDto()
                {
                    ServiceDetailId = x.ServiceDetailId,
                    PaymentMethod = CenterServicePaymentMethodForProvider.Irregular, // مقدار دهی زمان دریافت خدمت
                    DoctorFinancialPercent = 0,
                }).Distinct().ToArrayAsync();
                // The service link is added only when the clinic has service details.
                if (serviceDetailsD.Any())
                {
                    await _doctorCenterService.AddDoctorCenterServiceAsync(new AddDoctorCenterServiceDto()
                    {
                        ClinicId = clinicId,
                        DoctorId = createdDoctor.Id,
                        CenterServices = serviceDetailsD
                    });
                }

                userId = createdDoctor.UserId;
                break;

            case AppUserType.Secretary:
                // ایجاد منشی
                var createdSecretary = await _userService.AddAsync(userCreateDto);

                // The secretary is tied to the single department found earlier; departmentId.Value
                // is safe because null was rejected above.
                await _secretaryDepartmentService.CreateAsync(new CreateSecretaryDepartmentDto()
                {
                    SecretaryId = createdSecretary.Id,
                    DepartmentId = departmentId.Value
                });

                // همه پزشکان یک مرکز
                var doctorsInClinic = await _context.Doctors.Select(x => x.Id).ToListAsync();

                // The query above has no clinic filter, so the secretary is linked to every doctor
                // row, one call per doctor.
                foreach (var doctorId in doctorsInClinic)
                {
                    await _doctorSecretaryService.AddDoctorSecretaryAsync(new AddDoctorSecretaryDto()
                    {
                        DoctorId = doctorId,
                        SecretaryIds = new[] { createdSecretary.Id }
                    });
                }

                userId = createdSecretary.Id;
                break;

            case AppUserType.Assistant:
                // ایجاد دستیار
                var createdAssistant = await _assistantService.AddAsync(userCreateDto, useTransaction: false);

                await _assistantDepartmentService.CreateAsync(new UpdateAssistantDepartmentDto
                {
                    AssistantId = createdAssistant.Id,
                    DepartmentId = departmentId.Value
                });

                // Unlike the doctor branch, rows are loaded first and deduplicated in memory by
                // ServiceDetailId.
                var serviceDetailsA = (await _context.CenterServiceDetails.Where(x => x.ClinicId == clinicId).Select(x => new AssistantCenterServiceDto()
                {
                    ServiceDetailId = x.ServiceDetailId,
                    PaymentMethod = CenterServicePaymentMethodForProvider.Irregular, // مقدار دهی زمان دریافت خدمت
                    AssistantFinancialPercent = 0,
                }).ToListAsync()).DistinctBy(x => x.ServiceDetailId).ToArray();
                if (serviceDetailsA.Any())
                {
                    await _assistantCenterServiceService.AddAssistantCenterServiceAsync(new AddAssistantCenterServiceDto()
                    {
                        ClinicId = clinicId,
                        AssistantId = createdAssistant.Id,
                        CenterServices = serviceDetailsA
                    });
                }

                userId = createdAssistant.Id;
                break;

            case AppUserType.PreReceptionist :
            // Pre-receptionists and employees share this branch and get no department or service
            // links.
            case AppUserType.Employee:

                var createdAppUser = await _employeeService.AddAsync(userCreateDto, useTransaction: false);

                userId = createdAppUser.Id;

                break;

            // An unlisted type creates no user and leaves userId at 0.
            default:
                break;
        }

        // افزودن نقش به کاربر
        _context.UserRoles.AddRange(roleIds.Select(roleId => new UserRole { RoleId = roleId, UserId = userId }));
        // One save writes the role rows; the earlier services may have saved their own changes,
        // all within the open transaction.
        await _context.SaveChangesAsync();

        // The added services leave the licence check of a new doctor or assistant to this transaction's owner.
        if (userType is AppUserType.Doctor or AppUserType.Assistant)
            await _licenseService.CenterCanAddUserAsync(new BaseCenterDto(clinicId, null), userType == AppUserType.Doctor);

        // ثبت و تأیید تراکنش
        await transaction.CommitAsync();
        // Runs only after a successful commit; a thrown exception skips it.
        _cacheService.Clear("CenterInfo");
        return userId;
    }
}
