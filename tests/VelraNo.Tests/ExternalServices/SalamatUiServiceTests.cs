/*
 * Exercises the Salamat UI service, which keeps a doctor's Salamat session in
 * SalamatDoctorSetting. It calls the external API only when that session is not from today, when a
 * refresh is forced, or when a patient's session or samad code is still missing. Each test builds
 * its own clinic, doctor, setting, patient and reception with ClinicOfTodayAsync. It then makes
 * the request come from that clinic with InClinic and resolves the service. fx.Api.Answer sets the
 * fake API's reply and fx.Api.Calls records the requests made, so counting calls shows which steps
 * reused stored values.
 */
using VelraNo.Shared.Common;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.SalamatUi;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The doctor's Salamat session, kept for the day in the doctor's setting.</summary>
[Collection("ExternalServices")]
public class SalamatUiServiceTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task A_session_of_today_is_reused_and_a_forced_two_step_login_keeps_its_session_without_the_date()
    {
        var context = fx.Get<ApplicationDbContext>();
        var clinic = new Clinic { Name = "salamat", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        var doctor = new Doctor { MedicalSystemCode = "91", User = new User(), Expertise = new Expertise { Title = "e" } };
        // The stored session "old" is dated today, which is what lets the first request reuse it.
        var setting = new SalamatDoctorSetting { Clinic = clinic, Doctor = doctor, DoctorUsername = "dr", DoctorPassword = "pw", DoctorSession = "old", SessionCreateDate = DateTime.Today };
        context.Add(setting);
        await context.SaveChangesAsync();
        // The request carries a center token naming the clinic and a user claim with the clinic's
        // id, the same pair InClinic sets in the other tests.
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-9", ClinicId = clinic.Id }).Token);
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinic.Id.ToString())]));
        var service = fx.Get<ISalamatUiService>();
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"isTwoStep":true,"sessionId":"s-2"}}}""");

        // With today's session present, the stored value comes back and no API call is made.
        Assert.Equal("old", (await service.GetDoctorSessionAsync(new GetDoctorSessionDto(), doctor.Id)).Session);
        Assert.Empty(fx.Api.Calls);

        // ForceUpdate skips the stored session and logs in again. The answer marks the login as
        // two-step, so the result carries the new session s-2 with IsTwoStep set, and the login
        // body holds the setting's username.
        var forced = await service.GetDoctorSessionAsync(new GetDoctorSessionDto { ForceUpdate = true }, doctor.Id);

        Assert.Equal(("s-2", true), (forced.Session, forced.IsTwoStep));
        Assert.Contains("\"cpartyUsername\":\"dr\"", fx.Api.Calls.Single().Body);
    }

    /// <summary>A clinic whose doctor has today's Salamat session, a patient and a reception of them, with the request made in that clinic.</summary>
    private async Task<(Doctor Doctor, Patient Patient, Reception Reception, SalamatDoctorSetting Setting)> ClinicOfTodayAsync(string session = "cp")
    {
        var context = fx.Get<ApplicationDbContext>();
        var clinic = new Clinic { Name = "salamat", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        // Each call makes a new clinic, doctor, patient and users with fresh unique ids, so one
        // test can hold two independent clinics.
        var doctor = new Doctor { MedicalSystemCode = "92", User = new User { UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "e" } };
        var setting = new SalamatDoctorSetting { Clinic = clinic, Doctor = doctor, DoctorUsername = "dr", DoctorPassword = "pw", DoctorSession = session, SessionCreateDate = DateTime.Today };
        // This fixed national code is what the patient session request is expected to send.
        var patient = new Patient { User = new User { NationalCode = "0012345678", UniqueId = Guid.NewGuid() } };
        var reception = new Reception { Clinic = clinic, Doctor = doctor, Patient = patient, Creator = doctor.User, ReceptionDate = DateTime.Now };
        // Saving the setting and the reception also inserts the clinic, doctor, patient and users
        // they reach through their navigations.
        context.AddRange(setting, reception);
        await context.SaveChangesAsync();
        return (doctor, patient, reception, setting);
    }

    /// <summary>The rest of the test runs as a request made in this clinic (not async, so the request stays set for the caller).</summary>
    private void InClinic(int clinicId)
    {
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-9", ClinicId = clinicId }).Token);
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinicId.ToString())]));
    }

    [Fact]
    public async Task A_patients_session_and_samad_code_are_made_once_a_day_and_a_reception_of_another_patient_is_refused()
    {
        var (doctor, patient, reception, setting) = await ClinicOfTodayAsync();
        InClinic(setting.ClinicId!.Value);
        var service = fx.Get<ISalamatUiService>();
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"citizenSessionId":"cit-1","isCovered":true,"samadCode":"S-1"}}}""");

        // First request: there is no citizen session yet, so the API is called with the patient's
        // national number and cit-1 comes back.
        Assert.Equal("cit-1", (await service.GetPatientSessionAsync(new GetPatientSessionDto { PatientId = patient.Id }, doctor.Id)).Session);
        Assert.Contains("\"nationalNumber\":\"0012345678\"", fx.Api.Calls.Single().Body);
        // The repeat, and the request with CreateIHIO false, both return cit-1 with no further
        // call.
        Assert.Equal("cit-1", (await service.GetPatientSessionAsync(new GetPatientSessionDto { PatientId = patient.Id }, doctor.Id)).Session);
        Assert.Equal("cit-1", (await service.GetPatientSessionAsync(new GetPatientSessionDto { PatientId = patient.Id, CreateIHIO = false }, doctor.Id)).Session);
        Assert.Single(fx.Api.Calls);

        // The samad code comes from the same answer, is stored on the reception and costs the
        // second API call.
        Assert.Equal("S-1", (await service.GetPatientSamadCodeAsync(new GetPatientSamadCodeDto { PatientId = patient.Id, ReceptionId = reception.Id }, doctor.Id)).SamadCode);
        Assert.Equal("S-1", (await fx.Get<ApplicationDbContext>().Receptions.FindAsync(reception.Id))!.SamadCode);
        Assert.Equal(2, fx.Api.Calls.Count);
        // Asking again reads the code stored on the reception, so the count stays at two.
        await service.GetPatientSamadCodeAsync(new GetPatientSamadCodeDto { PatientId = patient.Id, ReceptionId = reception.Id }, doctor.Id);
        Assert.Equal(2, fx.Api.Calls.Count);

        // A second clinic brings a reception of another patient. Asking for this patient's samad
        // code against that reception is refused.
        var other = await ClinicOfTodayAsync();
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetPatientSamadCodeAsync(new GetPatientSamadCodeDto { PatientId = patient.Id, ReceptionId = other.Reception.Id }, doctor.Id));
    }

    [Fact]
    public async Task The_instructions_stop_at_a_two_step_doctor_and_a_samad_code_needs_a_reception()
    {
        var (doctor, patient, _, setting) = await ClinicOfTodayAsync();
        InClinic(setting.ClinicId!.Value);
        var service = fx.Get<ISalamatUiService>();
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"citizenSessionId":"cit-2","isCovered":true,"sessionId":"s-otp"}}}""");

        // With today's doctor session, the aggregate returns the stored "cp" and a freshly fetched
        // citizen session.
        var sessions = await service.AggregationOfInstructions(new SalamatPrimitiveInstructionDto { DoctorId = doctor.Id, PatientId = patient.Id });
        Assert.Equal(("cp", "cit-2"), (sessions.CpartySession, sessions.CitizenSession));
        // Asking for a samad code while giving no ReceptionId fails.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AggregationOfInstructions(new SalamatPrimitiveInstructionDto { DoctorId = doctor.Id, PatientId = patient.Id, CreateSamadCode = true }));

        // An OTP code with no patient logs the doctor in with it. The result is the answer's
        // sessionId, and the last request body carries the code.
        Assert.Equal("s-otp", (await service.AggregationOfInstructions(new SalamatPrimitiveInstructionDto { DoctorId = doctor.Id, OtpCode = 1234 })).CpartySession);
        Assert.Contains("\"otp\":1234", fx.Api.Calls.Last().Body);

        var stale = await ClinicOfTodayAsync();
        var context = fx.Get<ApplicationDbContext>();
        // Attach brings the setting under this context's tracking, so moving its date to yesterday
        // is saved and the stored session becomes stale.
        context.Attach(stale.Setting).Entity.SessionCreateDate = DateTime.Today.AddDays(-1);
        await context.SaveChangesAsync();
        InClinic(stale.Setting.ClinicId!.Value);
        // The fresh login is answered as two-step, so the aggregate reports IsTwoStep for the
        // stale doctor.
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"isTwoStep":true,"sessionId":"s-3"}}}""");
        Assert.True((await service.AggregationOfInstructions(new SalamatPrimitiveInstructionDto { DoctorId = stale.Doctor.Id, PatientId = stale.Patient.Id })).IsTwoStep);
    }

    [Fact]
    public async Task An_order_is_saved_with_its_check_codes_and_a_price_without_a_tracking_code_gives_only_the_visit()
    {
        var (_, _, reception, setting) = await ClinicOfTodayAsync();
        InClinic(setting.ClinicId!.Value);
        var service = fx.Get<ISalamatUiService>();
        // One answer serves both calls: the order save reads trackingCode and the snack message,
        // and the price call reads price.
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"trackingCode":"T-9","message":{"snackMessage":[{"text":"saved"}]},"citizenSessionId":"cit-3","price":70000}}}""");

        // One drug line and one laboratory line, each with its check code, go into the order.
        var saved = await service.SaveSalamatOrderAsync(new SaveSalamatOrderDto { SamadCode = "S-1", PrescribedDrugs = [new() { CheckCode = "d-1" }], PrescribedLaboratories = [new() { CheckCode = "l-1" }] });
        Assert.Equal(("T-9", "saved"), (saved.TrackingCode, saved.Messages.Single()));
        Assert.Contains("\"checkCode\":\"l-1\"", fx.Api.Calls.Single().Body);

        // The reception was just created and holds no tracking code. Only the visit price 70000
        // from the answer comes back, and the services price list stays empty.
        var price = await service.CalculateOnlinePriceAsync(new CalculateServicesPriceDto { ReceptionId = reception.Id });
        Assert.Equal(70000, price.VisitPrice);
        Assert.Empty(price.ServicesPrice);
        // int.MaxValue names no reception, so the price request fails.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CalculateOnlinePriceAsync(new CalculateServicesPriceDto { ReceptionId = int.MaxValue }));
    }

    [Fact]
    public async Task A_two_step_login_sends_the_code_with_the_session_and_keeps_the_new_session_for_today()
    {
        // The stored session "pending" is the one the two-step request names.
        var (doctor, _, _, setting) = await ClinicOfTodayAsync("pending");
        InClinic(setting.ClinicId!.Value);
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"sessionId":"s-9"}}}""");

        var result = await fx.Get<ISalamatUiService>().GetDoctorSessionWithTwoStepAsync(new GetDoctorSessionTwoStepDto { SessionId = "pending", OtpCode = 4321 }, doctor.Id);

        Assert.Equal("s-9", result.Session);
        // The code goes to the SendCPartyOtp operation, with the otp in the body.
        Assert.Equal("/api/Salamat/SendCPartyOtp", fx.Api.Calls.Single().Path);
        Assert.Contains("\"otp\":4321", fx.Api.Calls.Single().Body);
        var saved = await fx.Get<ApplicationDbContext>().SalamatDoctorSettings.FindAsync(setting.Id);
        // The new session replaces the stored one and is dated today, so later requests that day
        // reuse it.
        Assert.Equal(("s-9", DateTime.Today), (saved!.DoctorSession, saved.SessionCreateDate));
    }
}
