/*
 * Handles account operations on the shared `_context` database context and injected services. It
 * fetches an automation token from a doctor's stored credentials and lets a super admin or manager
 * change another user's username and password. It also resets a password with a confirmation code,
 * writes a logout log entry, and decides whether a user counts as active from their user types.
 * Each update method writes its changes with one `SaveChangesAsync` at the end.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.DTOs.Responses.Automation;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Exceptions;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Responses.Clinic;

namespace VelraNo.Infrastructure.Services;

public partial class AccountService : IAccountService, IScopedDependency
{
    #region GetAutomationTokenAsync

    /// <summary>
    /// Returns whatever token the automation service's `LoginAsync` yields for the chosen doctor's
    /// stored automation username and password.
    /// </summary>
    public async Task<string> GetAutomationTokenAsync(GetAutomationTokenDto getAutomationTokenDto)
    {
        // An explicit `DoctorId` in the DTO wins; without one, the doctor linked to the current
        // user is looked up instead.
        var doctorDetail = getAutomationTokenDto.DoctorId.HasValue
            ? (await _doctorService.GetDoctorAsync(getAutomationTokenDto.DoctorId.Value))
            : (await _doctorService.GetDoctorByUserIdAsync(_userService.CurrentUserId()));

        // A null, empty or whitespace-only username or password stops the call with a
        // `BadRequestException` before any login attempt.
        if (string.IsNullOrWhiteSpace(doctorDetail.AutomationUsername) ||
            string.IsNullOrWhiteSpace(doctorDetail.AutomationPassword))
            throw new BadRequestException("اطلاعات اتوماسیون اداری پزشک کامل نشده است");

        var token = await _automationService.LoginAsync(new LoginDto()
        {
            Username = doctorDetail.AutomationUsername,
            Password = doctorDetail.AutomationPassword
        });
        return token;
    }

    #endregion

    #region UpdateAccountInfoAsync

    public async Task UpdateAccountInfoAsync(ChangeUserPasswordDto changeUserPasswordDto)
    {
        Ensure.ArgumentNotNull(changeUserPasswordDto);

        var currentUserId = _userService.CurrentUserId();

        // Only callers holding a `SuperAdmin` or `Manager` user type may continue; the check reads
        // the current caller's `UserType` rows, not the target user's.
        if (!await _context.UserType.AnyAsync(x =>
                x.UserId == currentUserId && (x.UserTypeId == AppUserType.SuperAdmin || x.UserTypeId == AppUserType.Manager)))
            throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");

        // The target comes from the DTO's `UserId`, so an authorized caller edits another account
        // here.
        var user = await _context.Users
            .FirstOrDefaultAsync(x => x.Id == changeUserPasswordDto.UserId);
        if (user is null)
            throw new BadRequestException("اطلاعات کاربر یافت نشد");

        // Rejects the new username if a different user already has it after trimming; the target's
        // own row is excluded, so resubmitting the same name passes.
        if (await _context.Users.AnyAsync(x => 
                string.Equals(x.UserName.Trim(),changeUserPasswordDto.Username.Trim()) && x.Id != changeUserPasswordDto.UserId))
            throw new BadRequestException("نام کاربری وارد شده تکراری می باشد");
        
        // The password is stored as its SHA-256 hash and the username trimmed and lower-cased,
        // e.g. " Ali " becomes "ali"; one `SaveChangesAsync` writes both.
        user.Password = changeUserPasswordDto.Password.CreateSha256Hash();
        user.UserName = changeUserPasswordDto.Username.Trim().ToLower();
        await _context.SaveChangesAsync();
    }

    #endregion

    #region ResetPasswordAsync

    public async Task ResetPasswordAsync(ResetPasswordDto resetPasswordDto)
    {
        Ensure.ArgumentNotNull(resetPasswordDto);

        // The username is trimmed, lower-cased and passed through `PersianToEnglish` before the
        // lookup.
        resetPasswordDto.Username = resetPasswordDto.Username.TrimToLower().PersianToEnglish();

        var userDetail = await _context.Users
            .FirstOrDefaultAsync(x => x.UserName == resetPasswordDto.Username);
        if (userDetail is null)
            throw new BadRequestException("کاربر مورد نظر یافت نشد");

        // The code must match exactly and must also be unexpired; a matching code past
        // `ConfirmCodeExpireDate`, compared against local time, still fails.
        if (userDetail.ConfirmCode != resetPasswordDto.ConfirmCode)
            throw new BadRequestException("کد تایید وارد شده صحیح نمی باشد");

        if (DateTime.Now > userDetail.ConfirmCodeExpireDate)
            throw new BadRequestException("کد تایید وارد شده منقضی شده است");

        userDetail.Password = resetPasswordDto.NewPassword.CreateSha256Hash();
        await _context.SaveChangesAsync();
    }

    #endregion

    #region LogOutAsync

    public async Task LogOutAsync(LogOutDto logOutDto)
    {
        Ensure.ArgumentNotNull(logOutDto);

        // Starts with the fields common to every user type; the switch below adds only the one id
        // matching the caller's type.
        var addLogDto = new AddLogDto()
        {
            LogType = PrilalorLogType.Logout,
            CreatorId = logOutDto.UserId,
            ClinicId = logOutDto.ClinicId,
            OfficeId = logOutDto.OfficeId,
        };

        // Types without a case, such as `Manager` or `SuperAdmin`, add no extra id, and the log is
        // still written with the common fields.
        switch (logOutDto.UserType)
        {
            case AppUserType.Doctor:
                var doctor = await _doctorService.GetDoctorByUserIdAsync(logOutDto.UserId);
                addLogDto.DoctorId = doctor.Id;
                break;
            case AppUserType.Patient:
                var patient = await _patientService.GetByUserIdAsync(logOutDto.UserId);
                addLogDto.PatientId = patient.Id;
                break;
            case AppUserType.Secretary:
                var secretary = await _secretaryService.GetAsync(logOutDto.UserId);
                addLogDto.SecretaryId = secretary.Id;
                break;
            case AppUserType.Assistant:
                var assistant = await _assistantService.GetAsync(logOutDto.UserId);
                addLogDto.AssistantId = assistant.Id;
                break;
        }

        await _log.AddLogsAsync(addLogDto);
    }

    #endregion

    #region UserIsActiveAsync

    /// <summary>
    /// True when at least one of the user's types has a live link. For example, a
    /// Doctor-and-Patient user whose doctor rows are all deleted but who has one undeleted
    /// `CenterPatients` row is active.
    /// </summary>
    private async Task<bool> UserIsActiveAsync(User user)
    {
        // Every flag starts false, so a type the user lacks, or one with no case below,
        // contributes nothing.
        var doctorIsActive = false;
        var secretaryActive = false;
        var assistantActive = false;
        var adminActive = false;
        var superAdminActive = false;
        var patientIsActive = false;
        var accountantIsActive = false;

        foreach (var userType in user.UserTypes)
        {
            switch (userType.UserTypeId)
            {
                case AppUserType.Doctor:
                    // A doctor counts only through an undeleted department link whose doctor is
                    // not marked `WithoutLogin`.
                    doctorIsActive = await _context.DoctorDepartments
                        .AnyAsync(x => (!x.IsDelete) && x.Doctor.UserId == user.Id && !x.Doctor.WithoutLogin);
                    break;
                case AppUserType.Secretary:
                    secretaryActive = await _context.SecretaryDepartments
                        .AnyAsync(x => (!x.IsDelete) && x.SecretaryId == user.Id);
                    break;
                case AppUserType.Assistant:
                    assistantActive = await _context.AssistantDepartments
                        .AnyAsync(x => (!x.IsDelete) && x.Assistant.AssistantDetails.Any(a =>
                            !a.WithoutLogin && x.Assistant.Id == user.Id));
                    break;
                case AppUserType.Manager:
                    adminActive = await _context.EmployeeCenters
                        .AnyAsync(x => (!x.IsDelete) & (x.EmployeeId == user.Id));
                    break;
                case AppUserType.SuperAdmin:
                    // A super admin only needs its own user row to be undeleted.
                    superAdminActive = await _context.Users
                        .AnyAsync(x => (!x.IsDelete) && x.Id == user.Id);
                    break;
                case AppUserType.Patient:
                    patientIsActive = await _context.CenterPatients
                        .AnyAsync(x => (!x.IsDelete) && x.Patient.UserId == user.Id);
                    break;
                case AppUserType.Accountant:
                    accountantIsActive = await _context.EmployeeCenters
                        .AnyAsync(x => (!x.IsDelete) && x.EmployeeId == user.Id);
                    break;
            }
        }

        // Combines all flags with non-short-circuit OR; every query has already run inside the
        // loop, so the order here changes nothing.
        return doctorIsActive | secretaryActive | assistantActive | adminActive | superAdminActive | patientIsActive |
               accountantIsActive;
    }

    #endregion
}
