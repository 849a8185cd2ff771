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
using VelraNo.Persistence.Context;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class AccountService(
    ResumePortalDbContext context,
    ICacheService cacheService,
    IBriritiaMicipalityService evraFenService,
    IUserService userService,
    IAssistantService assistantService,
    IDoctorService doctorService,
    IDoctorSecretaryService doctorSecretaryService,
    IDoctorDepartmentservice doctorDepartmentService,
    ISecretaryDepartmentService secretaryDepartmentService,
    IAssistantDepartmentService assistantDepartmentService,
    IDoctorCenterServiceService doctorCenterServiceService,
    IAssistantCenterServiceService assistantCenterServiceService,
    IAppUserService appUserService) : IAccountService, IScopedDependency
{
    public async Task<int> RegisterDoctorAssistantSecretary(string username, AppUserType userType)
    {
        var infoGovermant = await evraFenService.GetProfileByUsernameAsync(new GetProfileByUsernameModel.Request(username));

        int? departmentId = await context.Departments.Select(x => (int?)x.Id).FirstOrDefaultAsync();
        int? clinicId = await context.Clinics.Select(x => (int?)x.Id).FirstOrDefaultAsync();

        cacheService.Set("CenterInfo",new BaseCenterDto(clinicId,null),10);

        if (departmentId == null || clinicId == null)
        {
            throw new BadRequestException("اطلاعات بخش و یا مرکز در سامانه به ثبت نرسیده است");
        }

        // شروع تراکنش برای اطمینان از موفقیت یا شکست کامل عملیات
        await using var transaction = await context.Database.BeginTransactionAsync();

        var mobileNumber = infoGovermant.MobileNumber.Replace("+98", "0").Trim();
        DateTime.TryParse(infoGovermant.BirthDate, out DateTime birthDate);

        var userCreateDto = new UserForCreateDto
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
        var roleIds = await context.Roles.Select(x => x.Id).ToListAsync();
        var userId = 0;

        switch (userType)
        {
            case AppUserType.Doctor:
                // ایجاد پزشک
                var expertiseId = await context.Expertise.Select(x => x.Id).FirstOrDefaultAsync();

                var createdDoctor = await doctorService.AddAsync(new CreateDoctorDto()
                {
                    ClinicId = clinicId,
                    User = userCreateDto,
                    Doctor = new DoctorForCreateDto()
                    {
                        ExpertiseId = expertiseId,
                        MedicalSystemCode = infoGovermant.NationalCode
                    }
                });

                await doctorDepartmentService.CreateAsync(new CreateDoctorDepartmentDto()
                {
                    DoctorId = createdDoctor.Id,
                    DepartmentId = departmentId.Value
                });

                var serviceDetailsD = await context.CenterServiceDetails.Where(x => x.ClinicId == clinicId).Select(x => new DoctorCenterServiceDto()
                {
                    ServiceDetailId = x.ServiceDetailId,
                    PaymentMethod = CenterServicePaymentMethodForProvider.Irregular, // مقدار دهی زمان دریافت خدمت
                    DoctorFinancialPercent = 0,
                }).Distinct().ToArrayAsync();
                if (serviceDetailsD.Any())
                {
                    await doctorCenterServiceService.AddDoctorCenterServiceAsync(new AddDoctorCenterServiceDto()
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
                var createdSecretary = await userService.AddAsync(userCreateDto);

                await secretaryDepartmentService.CreateAsync(new CreateSecretaryDepartmentDto()
                {
                    SecretaryId = createdSecretary.Id,
                    DepartmentId = departmentId.Value
                });

                // همه پزشکان یک مرکز
                var doctorsInClinic = await context.Doctors.Select(x => x.Id).ToListAsync();

                foreach (var doctorId in doctorsInClinic)
                {
                    await doctorSecretaryService.AddDoctorSecretaryAsync(new AddDoctorSecretaryDto()
                    {
                        DoctorId = doctorId,
                        SecretaryIds = new[] { createdSecretary.Id }
                    });
                }

                userId = createdSecretary.Id;
                break;

            case AppUserType.Assistant:
                // ایجاد دستیار
                var createdAssistant = await assistantService.AddAsync((CreateAssistantDto)(object)userCreateDto);

                await assistantDepartmentService.CreateAsync(new UpdateAssistantDepartmentDto
                {
                    AssistantId = createdAssistant.Id,
                    DepartmentId = departmentId.Value
                });

                var serviceDetailsA = await context.CenterServiceDetails.Where(x => x.ClinicId == clinicId).Select(x => new AssistantCenterServiceDto()
                {
                    ServiceDetailId = x.ServiceDetailId,
                    PaymentMethod = CenterServicePaymentMethodForProvider.Irregular, // مقدار دهی زمان دریافت خدمت
                    AssistantFinancialPercent = 0,
                }).DistinctBy(x => x.ServiceDetailId).ToArrayAsync();
                if (serviceDetailsA.Any())
                {
                    await assistantCenterServiceService.AddAssistantCenterServiceAsync(new AddAssistantCenterServiceDto()
                    {
                        ClinicId = clinicId,
                        AssistantId = createdAssistant.Id,
                        CenterServices = serviceDetailsA
                    });
                }

                userId = createdAssistant.Id;
                break;

            case AppUserType.PreReceptionist :
            case AppUserType.Employee:

                var createdAppUser = await appUserService.AddAsync(userCreateDto);

                userId = createdAppUser.Id;

                break;

            default:
                break;
        }

        // افزودن نقش به کاربر
        context.UserRoles.AddRange(roleIds.Select(roleId => new UserRole { RoleId = roleId, UserId = userId }));
        await context.SaveChangesAsync();

        // ثبت و تأیید تراکنش
        await transaction.CommitAsync();
        cacheService.Clear("CenterInfo");
        return userId;
    }
}
