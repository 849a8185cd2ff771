/*
 * Exercises the patient reminder service against the database of the shared Users fixture,
 * resolving the service from a fixture scope that carries a clinic id and, in one test, a user id.
 * Each test creates its own clinic and patient through PatientInClinicAsync. It then drives
 * reminders and their trackings through add, edit, finalize, toggle and soft delete, and checks
 * the outcome with GetRemindersAsync and GetReminderTrackingsAsync. The clinic in the scope
 * decides which reminders a call can see or change, so a scope for another clinic gets an empty
 * list or a BadRequestException.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.PatientReminder;
using VelraNo.Application.DTOs.Requests.PatientReminderTracking;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Infrastructure.Services;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.Users;

/// <summary>
/// Tests in one xUnit collection share its fixture and run one after another, and each test here
/// passes its own clinic name to keep its rows apart.
/// </summary>
[Collection("Users")]
public class PatientReminderServiceTests(UsersFixture fixture)
{
    /// <summary>
    /// The patient's first name is set to the same name as the clinic, which is why listings later
    /// report PatientFirstName equal to it; no link between patient and clinic is saved, so the
    /// reminder gets its clinic from the scope.
    /// </summary>
    private async Task<(Patient patient, int clinicId)> PatientInClinicAsync(string name)
    {
        var clinic = await fixture.ClinicAsync(name);
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = name, LastName = "p" } });
        return (patient, clinic.Id);
    }

    [Fact]
    public async Task A_reminder_is_added_in_the_callers_center_edited_finalized_toggled_and_soft_deleted()
    {
        var (patient, clinicId) = await PatientInClinicAsync("reminders");
        using var scope = fixture.Scope(clinicId: clinicId);
        var service = scope.ServiceProvider.GetRequiredService<IPatientReminderService>();

        var reminder = await service.AddReminderAsync(new AddPatientReminderDto { PatientId = patient.Id, Description = "call" });
        // The DTO carries no clinic, so the reminder's ClinicId must come from the scope's clinic.
        Assert.Equal(clinicId, reminder.ClinicId);
        await service.UpdateReminderAsync(new EditPatientReminderDto { Id = reminder.Id, PatientId = patient.Id, Description = "call again", DueDate = DateTime.Today });
        var listed = Assert.Single(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id }));
        // Exactly one reminder comes back, with the edited text, the helper's first name
        // "reminders" and IsFinal still false.
        Assert.Equal(("call again", "reminders", false), (listed.Description, listed.PatientFirstName, listed.IsFinal));

        await service.FinalizePatientReminderAsync(reminder.Id);
        // Finalizing an already final reminder does not throw, and the next assertion shows it is
        // still listed once and final.
        await service.FinalizePatientReminderAsync(reminder.Id);
        Assert.True(Assert.Single(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id })).IsFinal);
        // ToggleFinalAsync flips the flag back to not final, so a listing with ShowFinals false
        // includes the reminder again.
        await service.ToggleFinalAsync(reminder.Id);
        Assert.Single(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id, ShowFinals = false }));
        // FinalizePatientReminder is called on the concrete PatientReminderService type; it makes
        // the reminder final again, so ShowFinals false now yields nothing.
        await ((PatientReminderService)service).FinalizePatientReminder(reminder.Id);
        Assert.Empty(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id, ShowFinals = false }));

        // Deletion is soft: the default listing and ShowFinals true both hide the row, ShowDeleted
        // true lists it, and the row itself stays with IsDelete set, read with AsNoTracking so the
        // value comes from the database rather than the scope's tracked entity.
        await service.DeleteReminderAsync(reminder.Id);
        Assert.Empty(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id }));
        Assert.Empty(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id, ShowFinals = true }));
        Assert.Single(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id, ShowDeleted = true }));
        Assert.True((await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().PatientReminders.AsNoTracking().SingleAsync(x => x.Id == reminder.Id)).IsDelete);
    }

    [Fact]
    public async Task A_reminder_of_another_center_is_not_found_by_any_job()
    {
        var (patient, clinicId) = await PatientInClinicAsync("reminder-own");
        var other = await fixture.ClinicAsync("reminder-other");
        // The reminder is made in a scope of its own clinic, and that scope is disposed before the
        // other clinic's scope is opened.
        int id;
        using (var own = fixture.Scope(clinicId: clinicId))
            id = (await own.ServiceProvider.GetRequiredService<IPatientReminderService>().AddReminderAsync(new AddPatientReminderDto { PatientId = patient.Id, Description = "x" })).Id;
        using var scope = fixture.Scope(clinicId: other.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPatientReminderService>();

        // From the other clinic the patient's list is empty, and each call that changes the
        // reminder or adds a tracking to it throws BadRequestException for the same id.
        Assert.Empty(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateReminderAsync(new EditPatientReminderDto { Id = id, PatientId = patient.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteReminderAsync(id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.ToggleFinalAsync(id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.FinalizePatientReminderAsync(id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddReminderTrackingAsync(new AddPatientReminderTrackingDto { PatientReminderId = id, Description = "t" }));
    }

    [Fact]
    public async Task Reminders_with_and_without_a_due_date_are_told_apart_by_always_show()
    {
        var (patient, clinicId) = await PatientInClinicAsync("reminder-due");
        using var scope = fixture.Scope(clinicId: clinicId);
        var service = scope.ServiceProvider.GetRequiredService<IPatientReminderService>();
        // The first reminder has no DueDate and the second is due today.
        await service.AddReminderAsync(new AddPatientReminderDto { PatientId = patient.Id, Description = "always" });
        await service.AddReminderAsync(new AddPatientReminderDto { PatientId = patient.Id, Description = "dated", DueDate = DateTime.Today });

        // AlwaysShow true selects only the reminder without a due date, false only the dated one,
        // and leaving it unset returns both.
        Assert.Equal("always", Assert.Single(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id, AlwaysShow = true })).Description);
        Assert.Equal("dated", Assert.Single(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id, AlwaysShow = false })).Description);
        Assert.Equal(2, (await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id })).Count());
    }

    [Fact]
    public async Task A_tracking_is_written_by_the_caller_edited_listed_and_deleted_and_a_final_one_finalizes_its_reminder()
    {
        var (patient, clinicId) = await PatientInClinicAsync("trackings");
        // A separate user is placed in the scope so the tracking's TrackingUserId can be compared
        // with it.
        var user = await fixture.SaveAsync(new User { FirstName = "tracker" });
        using var scope = fixture.Scope(user.Id, clinicId);
        var service = scope.ServiceProvider.GetRequiredService<IPatientReminderService>();
        var reminder = await service.AddReminderAsync(new AddPatientReminderDto { PatientId = patient.Id, Description = "r" });

        var tracking = await service.AddReminderTrackingAsync(new AddPatientReminderTrackingDto { PatientReminderId = reminder.Id, Description = "called" });
        Assert.Equal(user.Id, tracking.TrackingUserId);
        // A tracking that is not final leaves its reminder open.
        Assert.False(Assert.Single(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id })).IsFinal);
        // Editing the tracking to IsFinal true is what finalizes the reminder, as the listing
        // after it shows.
        await service.UpdateReminderTrackingAsync(new EditPatientReminderTrackingDto { Id = tracking.Id, PatientReminderId = reminder.Id, Description = "no answer", IsFinal = true });

        var listed = Assert.Single(await service.GetReminderTrackingsAsync(new GetPatientReminderTrakingsParams { PatientReminderId = reminder.Id, PatientId = patient.Id }));
        Assert.Equal((tracking.Id, "no answer"), (listed.Id, listed.Description));
        Assert.True(Assert.Single(await service.GetRemindersAsync(new GetPatientRemindersParams { PatientId = patient.Id })).IsFinal);

        // Deleting a tracking is soft too: the default listing hides it and only ShowDeleted true
        // returns it.
        await service.DeleteTrackingAsync(tracking.Id);
        Assert.Empty(await service.GetReminderTrackingsAsync(new GetPatientReminderTrakingsParams { PatientReminderId = reminder.Id }));
        Assert.Single(await service.GetReminderTrackingsAsync(new GetPatientReminderTrakingsParams { PatientReminderId = reminder.Id, ShowDeleted = true }));
        // An edit naming a reminder id that has no row, and a delete of a tracking id that has no
        // row, both throw BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateReminderTrackingAsync(new EditPatientReminderTrackingDto { Id = tracking.Id, PatientReminderId = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteTrackingAsync(int.MaxValue));
    }
}
