/*
 * Logs a user in by username alone, with no password check, and lets the signed-in user change
 * their own password. Both LoginAsync overloads follow the same path. They find the user by
 * normalized username, log and throw if none is found, and reject inactive accounts. They then
 * gather the doctors the user may act for as a doctor or secretary, write a login log, stamp
 * LastLogin, and issue a JWT that carries the user's office and clinic ids. The overload that
 * takes a user type first sends an unknown username to RegisterDoctorAssistantSecretary before the
 * lookup. ChangePasswordAsync works on the user id taken from the current session.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class AccountService :IAccountService, IScopedDependency
{
    public async Task<LoginResponse> LoginAsync(string username, AppUserType userType)
    {
        // The name is trimmed and lowercased once, so " Ali " and "ali" resolve to the same user;
        // a null input stays null through the null-conditional calls.
        username = username?.Trim().ToLower();

        // AllAsync is true when no stored name, trimmed and lowercased, equals the input, and also
        // when the table is empty. Only then is the user registered, so an existing name goes
        // straight to the lookup.
        if (await _context.Users.AllAsync(x => x.UserName.Trim().ToLower() != username))
        {
            await RegisterDoctorAssistantSecretary(username, userType);
        }

        User? user = null;
        // Read without tracking because the entity is only inspected and passed on; the LastLogin
        // change below is made by raw SQL rather than through this instance.
        user = await _context.Users.Include(x => x.UserTypes).AsNoTracking()
            .FirstOrDefaultAsync(x => x.UserName == username);

        if (user == null)
        {
            // The failed attempt is logged before the throw, so the username is recorded even
            // though the caller only sees the exception.
            await _log.AddLogsAsync(new AddLogDto()
            {
                LogType = PrilalorLogType.LoginFailed,
                Description = "Username :" + username
            });
            throw new BadRequestException("کاربری با نام کاربری " + username + " یافت نشد");
        }

        if (!await UserIsActiveAsync(user))
        {
            throw new BadRequestException(
                "حساب کاربری شما غیر فعال شده است . لطفا با پشتیبانی تماس حاصل نمائید");
        }

        var userInfo = await _userService.GetUserInfoForLoginAsync(user);
        var availableDoctors = new List<Doctor>();

        // A user can be both doctor and secretary; both results go into one list, and duplicates
        // are removed by id when the response is built.
        if (user.IsDoctor())
        {
            availableDoctors.AddRange(await _context.Doctors
                .Include(x => x.User)
                .Include(x => x.SalamatDoctorSettings)
                .Include(x => x.Expertise)
                .Where(x => x.UserId == user.Id).AsNoTracking().ToListAsync());
        }

        if (user.IsSecretary())
        {
            // All over DoctorDepartments is also true for a doctor with no department links, so
            // such doctors are kept; only a doctor with a deleted link is excluded.
            availableDoctors.AddRange(await _context.DoctorsSecretaries
                .Include(x => x.Doctor).ThenInclude(x => x.User)
                .Include(x => x.Doctor.SalamatDoctorSettings)
                .Include(x => x.Doctor.Expertise)
                .Where(x => x.SecretaryId == user.Id && x.Doctor.DoctorDepartments.All(c => !c.IsDelete))
                .Select(x => x.Doctor).AsNoTracking().ToListAsync());
        }

        await _log.AddLogsAsync(new AddLogDto
        {
            SecretaryId = user.IsSecretary() ? user.Id : null,
            LogType = PrilalorLogType.Login,
            Description = "Username :" + username
        });

        // Taken from the snapshot loaded before the UPDATE below, so a user whose LastLogin is
        // still null is reported as first login on this call.
        userInfo.IsFirstLogin = !user.LastLogin.HasValue;

        // ExecuteSqlAsync turns the interpolated values into SQL parameters, and the row is
        // updated directly without loading or saving the entity.
        await _context.Database.ExecuteSqlAsync(
            $"UPDATE Users SET LastLogin=convert(datetime,{DateTime.Now}) WHERE Id={user.Id}");

        #region CreatePaienct

        // Centers from all of the user's types are flattened and deduplicated; for example, two
        // types that both list office 7 give [7].
        int[] officeIds = userInfo.UserTypes
            .SelectMany(x => x.Centers.Where(c => c.IsOffice).Select(o => o.Id)).Distinct()
            .ToArray();

        int[] clinicIds = userInfo.UserTypes
            .SelectMany(x =>
                x.Centers.Where(c => c.IsClinic).Select(o => o.Id)).Distinct()
            .ToArray();

        #endregion

        var token = _jwtService.CreateToken(user, officeIds, clinicIds);

        // Mapping may yield null, hence the null-conditional calls; DistinctBy keeps the first
        // DoctorDto per Id, so a doctor reached both directly and through a secretary link appears
        // once.
        var login = new LoginResponse
        {
            Token = new TokenDto
            {
                Token = token.Token, ExpiredDate = token.ExpireDate
            },
            UserInfo = userInfo,
            AvailableDoctors = _mapper.Map<List<DoctorDto>>(availableDoctors)?.DistinctBy(x => x.Id)
                ?.ToList()
        };

        return login;
    }

    public async Task<LoginResponse> LoginAsync(string username)
    {
        // Same path as the overload above without the registration step, so an unknown username
        // here always ends in the LoginFailed log and the exception.
        username = username?.Trim().ToLower();

        User? user = null;
        user = await _context.Users.Include(x => x.UserTypes).AsNoTracking()
            .FirstOrDefaultAsync(x => x.UserName == username);

        if (user == null)
        {
            await _log.AddLogsAsync(new AddLogDto()
            {
                LogType = PrilalorLogType.LoginFailed,
                Description = "Username :" + username
            });
            throw new BadRequestException("کاربری با نام کاربری " + username + " یافت نشد");
        }

        if (!await UserIsActiveAsync(user))
        {
            throw new BadRequestException(
                "حساب کاربری شما غیر فعال شده است . لطفا با پشتیبانی تماس حاصل نمائید");
        }

        var userInfo = await _userService.GetUserInfoForLoginAsync(user);
        var availableDoctors = new List<Doctor>();

        if (user.IsDoctor())
        {
            availableDoctors.AddRange(await _context.Doctors
                .Include(x => x.User)
                .Include(x => x.SalamatDoctorSettings)
                .Include(x => x.Expertise)
                .Where(x => x.UserId == user.Id).AsNoTracking().ToListAsync());
        }

        if (user.IsSecretary())
        {
            availableDoctors.AddRange(await _context.DoctorsSecretaries
                .Include(x => x.Doctor).ThenInclude(x => x.User)
                .Include(x => x.Doctor.SalamatDoctorSettings)
                .Include(x => x.Doctor.Expertise)
                .Where(x => x.SecretaryId == user.Id && x.Doctor.DoctorDepartments.All(c => !c.IsDelete))
                .Select(x => x.Doctor).AsNoTracking().ToListAsync());
        }

        await _log.AddLogsAsync(new AddLogDto
        {
            SecretaryId = user.IsSecretary() ? user.Id : null,
            LogType = PrilalorLogType.Login,
            Description = "Username :" + username
        });

        userInfo.IsFirstLogin = !user.LastLogin.HasValue;

        await _context.Database.ExecuteSqlAsync(
            $"UPDATE Users SET LastLogin=convert(datetime,{DateTime.Now}) WHERE Id={user.Id}");

        #region CreatePaienct

        int[] officeIds = userInfo.UserTypes
            .SelectMany(x => x.Centers.Where(c => c.IsOffice).Select(o => o.Id)).Distinct()
            .ToArray();

        int[] clinicIds = userInfo.UserTypes
            .SelectMany(x =>
                x.Centers.Where(c => c.IsClinic).Select(o => o.Id)).Distinct()
            .ToArray();

        #endregion

        var token = _jwtService.CreateToken(user, officeIds, clinicIds);

        var login = new LoginResponse
        {
            Token = new TokenDto
            {
                Token = token.Token, ExpiredDate = token.ExpireDate
            },
            UserInfo = userInfo,
            AvailableDoctors = _mapper.Map<List<DoctorDto>>(availableDoctors)?.DistinctBy(x => x.Id)
                ?.ToList()
        };

        return login;
    }

    public async Task ChangePasswordAsync(ChangePasswordDto changePasswordDto)
    {
        // The target user comes from the current session, not from the DTO, so only the caller's
        // own password can be changed.
        int userId = _userService.CurrentUserId();

        // Loaded with tracking so that SaveChangesAsync picks up the password assignment below; a
        // deleted user is treated the same as a missing one.
        var user = await _context.Users.FirstOrDefaultAsync(x => x.Id == userId && !x.IsDelete);

        if (user == null)
        {
            throw new BadRequestException("اطلاعات کاربری یافت نشد یا اکانت شما غیر فعال می باشد");
        }

        // The old password is checked against the stored hash before anything changes, so a wrong
        // value leaves the record untouched.
        if (!changePasswordDto.OldPassword.VerifyPassword(user.Password))
        {
            throw new BadRequestException("کلمه عبور فعلی صحیح نمی باشد");
        }

        user.Password = changePasswordDto.NewPassword.CreateSha256Hash();
        await _context.SaveChangesAsync();
    }
}
