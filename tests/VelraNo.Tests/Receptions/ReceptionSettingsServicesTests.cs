/*
 * Exercises the reception settings services through the start's container. Each test seeds rows
 * directly through ApplicationDbContext in a scope, then calls the service and checks both its
 * results and the rows left in the database. The refusals it covers are a duplicate approver,
 * deleting a missing approver or payment type, and deleting a group that a reception uses. All of
 * them surface as BadRequestException.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ReceptionResultApprover;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// The reception's settings services (result approvers, reception groups, payment types and
/// the done-service statuses), through the start's container on the reception tests' own database.
/// </summary>
[Collection("Receptions")]
public class ReceptionSettingsServicesTests(ReceptionsFixture fixture)
{
    [Fact]
    public async Task A_doctor_becomes_a_result_approver_once_is_listed_by_name_and_is_removed()
    {
        var factory = fixture.Factory;
        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        // Saving the doctor also saves the expertise and user; the approver's FullName is expected
        // as the user's first and last names joined by a space.
        var doctor = new Doctor { MedicalSystemCode = "12345", Expertise = new Expertise { Title = "General", SpecializedModules = [] }, User = new User { FirstName = "Reza", LastName = "Amini", UniqueId = Guid.NewGuid() } };
        context.Doctors.Add(doctor);
        await context.SaveChangesAsync();

        var service = scope.ServiceProvider.GetRequiredService<IReceptionResultApproverService>();
        var approver = await service.CreateAsync(new CreateReceptionResultApproverDto { DoctorId = doctor.Id });

        Assert.Contains(await service.GetAsync(), x => x.Id == approver.Id && x.FullName == "Reza Amini");
        // A second approver for the same doctor is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new CreateReceptionResultApproverDto { DoctorId = doctor.Id }));

        await service.DeleteAsync(approver.Id);
        Assert.DoesNotContain(await service.GetAsync(), x => x.Id == approver.Id);
        // Deleting the same approver again is refused, so a delete of a row that is no longer
        // there does not pass silently.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(approver.Id));
    }

    [Fact]
    public async Task A_reception_group_is_toggled_and_one_in_use_is_not_deleted()
    {
        var factory = fixture.Factory;
        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var group = new ReceptionGroup { Name = "VIP", Color = "#fff", Icon = "star" };
        var user = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() };
        // The reception points at the group, so the group counts as in use. The same user is both
        // the patient's user and the creator.
        context.Receptions.Add(new Reception { Patient = new Patient { User = user }, Creator = user, Group = group });
        await context.SaveChangesAsync();

        // The service works in a scope of its own, where the group's receptions are not tracked.
        using var serviceScope = factory.Services.CreateScope();
        var service = serviceScope.ServiceProvider.GetRequiredService<IReceptionGroupService>();
        // Toggling sets IsDelete on the group, which still exists in the database.
        await service.ToggleAsync(group.Id);
        // AsNoTracking reads the row afresh, since the copy this context tracks was saved before
        // the toggle and would still show the old flag.
        Assert.True((await context.ReceptionGroups.AsNoTracking().SingleAsync(x => x.Id == group.Id)).IsDelete);

        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(group.Id));
        // The refusal is recognized by a fragment of its message text, not only by its type.
        Assert.Contains("استفاده شده", error.Message);
    }

    [Fact]
    public async Task A_payment_type_is_deleted_and_a_missing_one_is_refused()
    {
        var factory = fixture.Factory;
        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var paymentType = new PaymentType { Name = "Card" };
        context.PaymentTypes.Add(paymentType);
        await context.SaveChangesAsync();

        var service = scope.ServiceProvider.GetRequiredService<IPaymentTypeService>();
        await service.DeleteAsync(paymentType.Id);

        // Unlike the group toggle, this delete removes the row, so no row with that id is left.
        Assert.False(await context.PaymentTypes.AnyAsync(x => x.Id == paymentType.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(paymentType.Id));
    }

    [Fact]
    public void The_done_service_statuses_are_offered_with_their_colors()
    {
        var factory = fixture.Factory;
        using var scope = factory.Services.CreateScope();

        // The list comes back as a plain sequence, so ToList is applied directly without awaiting.
        var list = scope.ServiceProvider.GetRequiredService<IDoneServiceStatusService>().GetSelectListAsync().ToList();

        Assert.Contains(list, x => x.Id == (int)LabTestStatus.Answered && x.Color == "#ff9800");
        // No status id appears twice in the list.
        Assert.Equal(list.Count, list.Select(x => x.Id).Distinct().Count());
    }
}
