/*
 * Sends one-time SMS codes to three kinds of panel users (external doctors, reporter doctors and
 * patients) and signs them in with those codes. Each send method first checks that the phone, and
 * for patients also the national code, matches a stored record, then hands off to SendOtpAsync.
 * SendOtpAsync turns sending failures and exceptions into a (false, message) pair. Each login
 * method checks the code through ISmsService, looks up the person's id, and collects the distinct
 * office and clinic pairs from that person's receptions. It then returns a ClaimsPrincipal built
 * from these claims. Every method creates and disposes its own context from the factory, so no
 * context is shared between calls.
 */
using System.Security.Claims;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using LicenseManager.Services.Services;
using VelraNo.Domain.Entities.RecentlyAdded;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace VelraNo.Infrastructure.Services;

public class PanelAuthService : IPanelAuthService, IScopedDependency
{
    #region Fields

    /// <summary>
    /// Source of short-lived contexts. Every public method and SendOtpAsync open their own context
    /// instead of holding one in a field.
    /// </summary>
    private IDbContextFactory<ApplicationDbContext> _contextFactory;
    private ISmsService _smsService;
    private ILogger<PanelAuthService> _logger;
    /// <summary>
    /// Read once from the options at construction. SendOtpAsync checks Setting.IsDedicated on each
    /// send.
    /// </summary>
    private readonly AppConfiguration appConfig;

    #endregion

    #region Constructors

    public PanelAuthService
    (
        IDbContextFactory<ApplicationDbContext> contextFactory,
        ISmsService smsService,
        IOptions<AppConfiguration> appConfiguration,
        ILogger<PanelAuthService> logger
    )
    {
        _contextFactory = contextFactory;
        _smsService = smsService;
        _logger = logger;
        appConfig = appConfiguration.Value;
    }
    #endregion



    #region SendOtpMethods

    public async Task<(bool, string)> SendExternalDoctorOtpAsync(string mobile)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        // AllAsync with != is true when no external doctor has this mobile, including when the
        // table is empty. So the code is sent only if at least one doctor matches.
        if (await context.ExternalDoctors.AllAsync(d => d.Mobile != mobile))
            return (false, "اطلاعات پزشک معالج یافت نشد");


        // The context declared with await using is still open here. When the dedicated setting is
        // on, SendOtpAsync opens a second context alongside it.
        return await SendOtpAsync(mobile);
    }

    public async Task<(bool, string)> SendReporterDoctorOtpAsync(string mobile)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();
        // Same check as for external doctors, but it matches the phone of the doctor's linked User
        // rather than a phone on the doctor row.
        if (await context.Doctors.AllAsync(d => d.User.Mobile != mobile))
            return (false, "اطلاعات پزشک مفسر یافت نشد");


        return await SendOtpAsync(mobile);
    }

    public async Task<(bool, string)> SendPatientOtpAsync(string mobile, string nationalCode)
    {
        await using var context = await _contextFactory.CreateDbContextAsync();

        // The patient must match on both SMS phone and national code before a code is sent.
        // Sign-in later looks up by both again, so the patient chosen there is this one even when
        // several patients share a phone.
        if (!await context.Patients.AnyAsync(x => x.SmsPhone == mobile && x.User.NationalCode == nationalCode))
        {
            return (false, "اطلاعات بیمار یافت نشد");
        }


        return await SendOtpAsync(mobile);
    }

    #endregion

    #region Login

    public async Task<(ClaimsPrincipal?, string)> LoginExternalDoctorWithOtpAsync(string mobile, string otpCode)
    {
        // This is a plain local rather than await using, so the finally block disposes it on every
        // exit, including the early error returns and thrown exceptions.
        var context = await _contextFactory.CreateDbContextAsync();

        try
        {
            PanelSignInType signInType = PanelSignInType.ExternalDoctor;
            // The code is checked before any database query, so a wrong code returns without
            // touching the database. A correct code for a phone with no matching doctor still
            // fails further down.
            if (!_smsService.VerifyAnonymousConfirmationCode(mobile, otpCode))
            {
                return (null, "کد وارد شده صحیح نمی باشد");
            }

            // The two claim types are the standard mobile-phone and authentication-method URIs.
            // signInType.ToString() gives the enum member's name, for example "ExternalDoctor".
            List<Claim> cl =
            [
                new("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/mobilephone", mobile),
                new("http://schemas.microsoft.com/ws/2008/06/identity/claims/authenticationmethod",
                    signInType.ToString())
            ];
            // Casting to int? makes FirstOrDefaultAsync return null rather than 0 when no row
            // matches. If several doctors share the mobile, the query has no ordering, so which id
            // is taken is not fixed.
            int? exDoctorId = await context.ExternalDoctors
                               .Where(d => d.Mobile == mobile)
                               .Select(x => (int?)x.Id).FirstOrDefaultAsync();
            if (!exDoctorId.HasValue)
            {
                return (null, "اطلاعات پزشک معالج یافت نشد");
            }

            // Distinct works on whole (OfficeId, ClinicId) pairs. For example, receptions (1,5),
            // (1,5) and (null,5) reduce to the two pairs (1,5) and (null,5).
            var details = await context.Receptions
                                       .Where(x => x.ExternalDoctorId != null &&
                                                   x.ExternalDoctorId == exDoctorId)
                                       .Select(x => new
                                       {
                                           x.OfficeId,
                                           x.ClinicId
                                       }).OrderBy(x => x.ClinicId).Distinct().ToListAsync();

            // Office and clinic claims come from the same pair list. For example, pairs (1,5) and
            // (2,5) give OfficeId claims 1 and 2, but ClinicId claim 5 twice, so readers of
            // ClinicId may see repeated values.
            foreach (var detail in details.Where(x => x.OfficeId is not null))
            {
                cl.Add(new Claim("OfficeId", detail.OfficeId.ToString()));
            }

            foreach (var detail in details.Where(x => x.ClinicId is not null))
            {
                cl.Add(new Claim("ClinicId", detail.ClinicId.ToString()));
            }

            // exDoctorId has a value at this point, so ToString() yields the plain number.
            cl.Add(new Claim("ExternalDoctorId", exDoctorId.ToString()));

            // A non-empty authentication type, here "Cookies", makes the identity report
            // IsAuthenticated as true.
            var claim = new ClaimsPrincipal(new ClaimsIdentity(cl, "Cookies"));
            return (claim, string.Empty);
        }
        finally
        {
            if (context is not null)
            {
                await context.DisposeAsync();
            }
        }
    }

    public async Task<(ClaimsPrincipal?, string)> LoginReporterDoctorWithOtpAsync(string mobile, string otpCode)
    {
        var context = await _contextFactory.CreateDbContextAsync();
        try
        {
            PanelSignInType signInType = PanelSignInType.Reporter;
            if (!_smsService.VerifyAnonymousConfirmationCode(mobile, otpCode))
            {
                return (null, "کد وارد شده صحیح نمی باشد");
            }

            List<Claim> cl =
            [
                new("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/mobilephone", mobile),
                new("http://schemas.microsoft.com/ws/2008/06/identity/claims/authenticationmethod",
                    signInType.ToString())
            ];

            // Reporter doctors are found through their User's mobile, the same path used by
            // SendReporterDoctorOtpAsync.
            int? reporterDoctorId = await context.Doctors
                                                 .Where(d => d.User.Mobile == mobile)
                                                 .Select(x => (int?)x.Id).FirstOrDefaultAsync();
            if (!reporterDoctorId.HasValue)
            {
                return (null, "اطلاعات پزشک مفسر یافت نشد");
            }

            // Receptions are matched on DoctorId. A reception with a null DoctorId never equals
            // the found id, so it is left out.
            var details = await context.Receptions
                                       .Where(x => x.DoctorId == reporterDoctorId)
                                       .Select(x => new
                                       {
                                           x.OfficeId,
                                           x.ClinicId
                                       }).OrderBy(x => x.ClinicId).Distinct().ToListAsync();

            foreach (var detail in details.Where(x => x.OfficeId is not null))
            {
                cl.Add(new Claim("OfficeId", detail.OfficeId.ToString()));
            }

            foreach (var detail in details.Where(x => x.ClinicId is not null))
            {
                cl.Add(new Claim("ClinicId", detail.ClinicId.ToString()));
            }

            // Only the id claim's type differs from the external-doctor flow. The office and
            // clinic claims are built the same way, with the same possible repeats.
            cl.Add(new Claim("ReporterDoctorId", reporterDoctorId.ToString()));

            var claim = new ClaimsPrincipal(new ClaimsIdentity(cl, "Cookies"));
            return (claim, string.Empty);
        }
        finally
        {
            if (context is not null)
            {
                await context.DisposeAsync();
            }
        }
    }

    public async Task<(ClaimsPrincipal?, string)> LoginPatientWithOtpAsync(string mobile, string nationalCode, string otpCode)
    {
        var context = await _contextFactory.CreateDbContextAsync();

        try
        {
            PanelSignInType signInType = PanelSignInType.Patient;
            // The code is checked against the mobile alone. The national code is applied only in
            // the patient lookup below, which uses the same two conditions as SendPatientOtpAsync.
            if (!_smsService.VerifyAnonymousConfirmationCode(mobile, otpCode))
            {
                return (null, "کد وارد شده صحیح نمی باشد");
            }

            List<Claim> cl =
            [
                new("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/mobilephone", mobile),
                new("http://schemas.microsoft.com/ws/2008/06/identity/claims/authenticationmethod",
                    signInType.ToString())
            ];
            // When several patients share both values, the first unordered match supplies
            // PatientId and all reception claims.
            int? patientId = await context.Patients
                               .Where(d => d.SmsPhone == mobile && d.User.NationalCode == nationalCode)
                               .Select(x => (int?)x.Id).FirstOrDefaultAsync();
            if (!patientId.HasValue)
            {
                return (null, "اطلاعات بیمار یافت نشد");
            }

            var details = await context.Receptions
                                       .Where(x => x.PatientId == patientId)
                                       .Select(x => new
                                       {
                                           x.OfficeId,
                                           x.ClinicId
                                       }).OrderBy(x => x.ClinicId).Distinct().ToListAsync();

            foreach (var detail in details.Where(x => x.OfficeId is not null))
            {
                cl.Add(new Claim("OfficeId", detail.OfficeId.ToString()));
            }

            foreach (var detail in details.Where(x => x.ClinicId is not null))
            {
                cl.Add(new Claim("ClinicId", detail.ClinicId.ToString()));
            }

            cl.Add(new Claim("PatientId", patientId.ToString()));

            var claim = new ClaimsPrincipal(new ClaimsIdentity(cl, "Cookies"));
            return (claim, string.Empty);
        }
        finally
        {
            if (context is not null)
            {
                await context.DisposeAsync();
            }
        }
    }

    #endregion

    #region Helpers
    private async Task<(bool, string)> SendOtpAsync(string mobile)
    {
        BaseCenterDto? centerInfo = null;

        // In dedicated mode, the first clinic row returned, with no ordering, becomes the center
        // passed to the SMS service. With no clinic rows, the code falls back to the overload
        // without a center, the same as non-dedicated mode.
        if (appConfig.Setting.IsDedicated)
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            var clinic = await context.Clinics.FirstOrDefaultAsync();
            if (clinic is not null)
            {
                centerInfo = new BaseCenterDto(clinic.Id, null);
            }
        }


        string errorMessage = string.Empty;

        try
        {
            if (centerInfo is not null)
            {
                // Only the first element of the service's result is read. On failure the caller
                // gets a fixed message rather than anything the service returned.
                if (!(await _smsService.SendAnonymousConfirmationCode(mobile, centerInfo)).Item1)
                {
                    return (false, "ارسال پیامک با خطا مواجه شد");
                }
            }
            else
            {
                if (!(await _smsService.SendAnonymousConfirmationCode(mobile)).Item1)
                {
                    return (false, "ارسال پیامک با خطا مواجه شد");
                }
            }

        }
        catch (BadRequestException e)
        {
            // Messages from BadRequestException and ValidationErrorException go back to the caller
            // unchanged.
            errorMessage = e.Message;
        }
        catch (ValidationErrorException e)
        {
            errorMessage = e.Message;
        }
        catch (Exception e)
        {
            // Any other exception is logged with its details, and the caller gets only a generic
            // message.
            _logger.LogError(e, "cannot send anonymous confirmation code");
            errorMessage = "خطایی رخ داده است";
        }

        // A non-blank message here means one of the catch blocks ran. Otherwise the send succeeded
        // and the result is (true, empty string).
        if (!string.IsNullOrWhiteSpace(errorMessage))
        {
            return (false, errorMessage);
        }

        return (true, string.Empty);
    }
    #endregion
}
