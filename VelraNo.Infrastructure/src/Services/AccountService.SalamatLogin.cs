/*
 * Signs a doctor in with Salamat credentials and creates the local doctor account on the first
 * successful sign-in. A stored SalamatDoctorSetting that matches the username and password returns
 * its user at once. Otherwise a transaction is opened and the Salamat API is called through
 * _salamatApiService. Without an OTP, a session is created, and the code either stores a
 * DoctorSalamatInfoTemp and reports that a second step is needed, or registers the doctor straight
 * away. With an OTP, the second step is completed from that temporary record, and every path that
 * registers a doctor reloads the new user before returning.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class AccountService : IAccountService, IScopedDependency
{
    /// <summary>
    /// Returns (user, false) when the doctor is known or was just registered. Returns (null, true)
    /// when Salamat requires a second step, in which case the caller must call again with otpCode.
    /// </summary>
    public async Task<(User, bool)> CheckUserHasSalamatSettingAndGetDoctor(string username, string password, int? otpCode)
    {
        // Matches the stored DoctorUsername and DoctorPassword, projects to the doctor's User, and
        // yields null when no setting matches.
        var doc = await _context.SalamatDoctorSettings
            .AsNoTracking()
            .Include(x => x.Doctor)
            .ThenInclude(x => x.User)
            .ThenInclude(x => x.UserTypes)
            .Include(x => x.Doctor)
            .ThenInclude(x => x.User)
            .ThenInclude(x => x.UserRoles)
            .ThenInclude(x => x.Role)
            .Where(x => x.DoctorUsername == username && x.DoctorPassword == password)
            .Select(x=>  x.Doctor.User)
            .AsSplitQuery()
            .FirstOrDefaultAsync();
        
        // A match returns before any transaction or Salamat API call happens.
        if (doc is not null)
            return (doc, false);

        // Work done through _context from here on commits together. `await using` disposes the
        // transaction, and disposing without a commit rolls back, for example when a Salamat call
        // throws.
        await using var transaction = await _context.Database.BeginTransactionAsync();

        // Second step: an earlier call without an OTP stored the temporary record and returned
        // (null, true).
        if(otpCode is not null)
        {
            // The temporary record is found by the same credentials. Its Session from the first
            // step is the session the OTP is sent against.
            var doctorSalamatInfo = await _context.DoctorSalamatInfoTemps.FirstOrDefaultAsync(x => x.SalamatUsername == username && x.SalamatPassword == password);
            if (doctorSalamatInfo is null)
                throw new BadRequestException("اطلاعات پزشک بر اساس کد otp یافت نشد");

            // The session id returned here replaces the first-step session, and JsonData is
            // refreshed with the new info.
            var otpResult = await _salamatApiService.SendCPartyOtp(new()
            {
                cpartySessionId = doctorSalamatInfo.Session!,
                otp = otpCode.Value
            });

            doctorSalamatInfo.Session = otpResult.Info.SessionId;
            doctorSalamatInfo.JsonData = JsonConvert.SerializeObject(otpResult.Info);
            doctorSalamatInfo.IsOriginalSession = true;
            // When DefaultCityId is null, the first Cities row is used. FirstAsync throws if the
            // table is empty, and the same applies to Expertise below.
            int defaultCityId = _configuration.Setting.DefaultCityId ?? (await _context.Cities.FirstAsync()).Id;
            // Names come from splitting FullName on spaces. "Ali Reza Karimi" gives FirstName
            // "Ali" and LastName "Karimi". A single word fills both fields, and a null FullName
            // leaves both null.
            var doctor = await _doctorService.AddDoctorWithSalamatInfoAsync(new()
            {
                CityId = defaultCityId,
                DoctorInfo = new()
                {
                    User = new()
                    {
                        UserType = AppUserType.Doctor,
                        Mobile = doctorSalamatInfo.Mobile,
                        Gender = doctorSalamatInfo.Gender,
                        FirstName = doctorSalamatInfo?.FullName?.Split(" ").FirstOrDefault(),
                        LastName = doctorSalamatInfo?.FullName?.Split(" ").LastOrDefault(),
                        UserName = username,
                        Password = password,
                        PhoneNumber = doctorSalamatInfo.Mobile,
                        NationalCode = doctorSalamatInfo.NationalNumber,
                    },
                    Doctor = new()
                    {
                        SalamatPassword = password,
                        SalamatUsername = username,
                        ExpertiseId = (await _context.Expertise.FirstAsync()).Id,
                        MedicalSystemCode = doctorSalamatInfo.MedicalSystemCode,
                        PersentOfCooperation = 100,
                    }
                }
            },false);
            // The temporary record is tracked, so the link to the new doctor is saved by the
            // SaveChangesAsync below.
            doctorSalamatInfo.DoctorId = doctor.Id;
            // The session is refreshed only when a setting row exists for the new doctor.
            // SessionCreateDate holds today's date with no time part.
            var salamatDoctorSetting = await _context.SalamatDoctorSettings.FirstOrDefaultAsync(x=>x.DoctorId == doctor.Id);
            if (salamatDoctorSetting is not null)
            {
                salamatDoctorSetting.DoctorSession = otpResult.Info.SessionId;
                salamatDoctorSetting.SessionCreateDate = DateTime.Today;
            }
            await _context.SaveChangesAsync();
            
            // The commit comes before the reload. The reload fetches the user with types and roles
            // by doctor.UserId, and the `!` assumes the row is found.
            await transaction.CommitAsync();
            var user = await _context.Users.AsNoTracking()
                .Include(x => x.UserTypes)
                .Include(x => x.UserRoles)
                .ThenInclude(x => x.Role)
                .AsSplitQuery()
                .FirstOrDefaultAsync(x => x.Id == doctor.UserId);
            return (user!, false);
        }
        else
        {
            // First step: opens a Salamat session with the credentials. Any exception propagates
            // and the transaction rolls back.
            var session = await _salamatApiService.CreateCPartySession(new()
            {
                cpartyUsername = username,
                cpartyPassword = password
            });

            // A leftover temporary record for these credentials is deleted and saved first, so
            // this call does not add a second one for them.
            var doctorSalamatInfoTemp = await _context.DoctorSalamatInfoTemps
                .FirstOrDefaultAsync(x => x.SalamatUsername == username && x.SalamatPassword == password);
            
            if (doctorSalamatInfoTemp is not null)
            {
                _context.DoctorSalamatInfoTemps.Remove(doctorSalamatInfoTemp);
                await _context.SaveChangesAsync();
            }

            // For a two-step account, the temporary record is committed and the caller is told to
            // come back with the OTP.
            if (session.Info.IsTwoStep)
            {
                // Left-pads to ten characters: "12345" becomes "0000012345". A missing license
                // gives "0000000000", and longer codes are left as they are.
                var medicalSystemCode =
                    session?.Info?.ContractingPartyLicense?.FirstOrDefault()?.NoMedicalSystem ?? "0000000000";
                while (medicalSystemCode.Length < 10)
                {
                    medicalSystemCode = "0" + medicalSystemCode;
                }

                // When PartnerNN is null, NationalNumber is "0000" plus a random number from
                // 111111 to 999998. A cell phone without a leading zero gets one, so "9121234567"
                // becomes "09121234567". Gender is Female only when it starts with F in any case;
                // otherwise it is Male.
                var doctorSalamat = new DoctorSalamatInfoTemp()
                {
                    FullName = session?.Info?.FullName,
                    NationalNumber = (session?.Info?.PartnerNN) ?? "0000" + new Random().Next(111111, 999999),
                    SalamatUsername = username,
                    SalamatPassword = password,
                    JsonData = JsonConvert.SerializeObject(session.Info),
                    Session = session.Info.SessionId,
                    IsOriginalSession = true,
                    Mobile = (session?.Info?.CellPhone?.StartsWith("0") == false)
                        ? "0" + session?.Info?.CellPhone
                        : session?.Info?.CellPhone,
                    Gender = session?.Info?.Gender.StartsWith("F", StringComparison.OrdinalIgnoreCase) == true
                        ? Gender.Female
                        : Gender.Male,
                    MedicalSystemCode = medicalSystemCode,
                    CreateDate = DateTime.Now
                };

                await _context.DoctorSalamatInfoTemps.AddAsync(doctorSalamat);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
                return (null, true);
            }
            else
            {
                //call doctor service add from salamat
                var medicalSystemCode =
                    session?.Info?.ContractingPartyLicense?.FirstOrDefault()?.NoMedicalSystem ?? "0000000000";
                while (medicalSystemCode.Length < 10)
                {
                    medicalSystemCode = "0" + medicalSystemCode;
                }

                // Same record as the two-step branch, except that here it is kept and linked to
                // the doctor created below.
                var doctorSalamat = new DoctorSalamatInfoTemp()
                {
                    FullName = session?.Info?.FullName,
                    NationalNumber = session?.Info?.PartnerNN ?? "0000" + new Random().Next(111111, 999999),
                    SalamatUsername = username,
                    SalamatPassword = password,
                    JsonData = JsonConvert.SerializeObject(session.Info),
                    Session = session.Info.SessionId,
                    IsOriginalSession = true,
                    Mobile = (session?.Info?.CellPhone?.StartsWith('0') == false)
                        ? "0" + session?.Info?.CellPhone
                        : session?.Info?.CellPhone,
                    Gender = session?.Info?.Gender.StartsWith("F", StringComparison.OrdinalIgnoreCase) == true
                        ? Gender.Female
                        : Gender.Male,
                    MedicalSystemCode = medicalSystemCode,
                    CreateDate = DateTime.Now
                };


                await _context.DoctorSalamatInfoTemps.AddAsync(doctorSalamat);
                // Saved within the transaction, so the record rolls back if creating the doctor
                // fails.
                await _context.SaveChangesAsync();

                // Same city, name-split and expertise rules as the OTP branch.
                int defaultCityId = _configuration.Setting.DefaultCityId ?? (await _context.Cities.FirstAsync()).Id;
                var doctor = await _doctorService.AddDoctorWithSalamatInfoAsync(new()
                {
                    CityId = defaultCityId,
                    DoctorInfo = new()
                    {
                        User = new()
                        {
                            UserType = AppUserType.Doctor,
                            Mobile = doctorSalamat.Mobile,
                            Gender = doctorSalamat.Gender,
                            FirstName = doctorSalamat?.FullName?.Split(" ").FirstOrDefault(),
                            LastName = doctorSalamat?.FullName?.Split(" ").LastOrDefault(),
                            UserName = username,
                            Password = password,
                            PhoneNumber = doctorSalamat.Mobile,
                            NationalCode = doctorSalamat.NationalNumber,
                        },
                        Doctor = new()
                        {
                            SalamatPassword = password,
                            SalamatUsername = username,
                            ExpertiseId = (await _context.Expertise.FirstAsync()).Id,
                            MedicalSystemCode = doctorSalamat.MedicalSystemCode,
                            PersentOfCooperation = 100,
                        }
                    }
                }, false);
                
                doctorSalamat.DoctorId = doctor.Id;
                
                // As in the OTP branch, only an existing setting gets the new session id and
                // today's date.
                var salamatDoctorSetting = await _context.SalamatDoctorSettings.FirstOrDefaultAsync(x=>x.DoctorId == doctor.Id);
                if (salamatDoctorSetting is not null)
                {
                    salamatDoctorSetting.DoctorSession = session.Info.SessionId;
                    salamatDoctorSetting.SessionCreateDate = DateTime.Today;
                }
                await _context.SaveChangesAsync();
                // Everything saved since the transaction opened, including the deletion of the old
                // temporary record, commits here.
                await transaction.CommitAsync();
                // Reloaded after the commit, and the user is assumed present.
                var user = await _context.Users
                    .Include(x => x.UserTypes)
                    .Include(x => x.UserRoles)
                    .ThenInclude(x => x.Role)
                    .AsSplitQuery()
                    .AsNoTracking()
                    .FirstOrDefaultAsync(x => x.Id == doctor.UserId);
                return (user!, false);
            }
        }
    }
}
