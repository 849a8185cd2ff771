/*
 * Enters a lab test result through IDoneServiceService for two receptions that differ only in
 * balance, one paid and one still owing, built on a new office, patient and lab service. The paid
 * reception's test must be saved as answered and abnormal, with the scoped user as its submitter
 * and exactly one status log. The owing one must be refused with BadRequestException.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>A lab test's result, entered only once its reception is paid, in an office of its own.</summary>
[Collection("Receptions")]
public class DoneServiceServiceTests(ReceptionsFixture fixture)
{
    [Fact]
    public async Task A_paid_receptions_test_gets_its_result_and_a_status_log_and_an_unpaid_ones_is_refused()
    {
        var office = await fixture.SaveAsync(new Office { Title = "Lab", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var service = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "CBC" }, OfficeId = office.Id });
        // Builds a reception with one done service of the CBC line. Only the balance varies: 0 for
        // the paid reception and 100 for the unpaid one.
        Reception Reception(long balance) => new()
        {
            PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, Balance = balance,
            DoneServices = [new DoneService { CenterServiceDetailId = service.Id, Count = 1 }]
        };
        var paid = (await fixture.SaveAsync(Reception(0))).DoneServices.Single();
        var unpaid = (await fixture.SaveAsync(Reception(100))).DoneServices.Single();
        // The scope carries the patient's user id and the office id, so the saved result's
        // submitter is expected to be that same user.
        using var scope = fixture.Scope(patient.UserId, office.Id);
        var doneServices = scope.ServiceProvider.GetRequiredService<IDoneServiceService>();

        await doneServices.UpdateResultForPaid(paid.Id, true, true);
        await Assert.ThrowsAsync<BadRequestException>(() => doneServices.UpdateResultForPaid(unpaid.Id, true, false));

        // Reads without tracking, so the values come from the database and not from an entity the
        // service left in memory.
        var saved = await fixture.Context(scope).DoneServices.AsNoTracking().SingleAsync(x => x.Id == paid.Id);
        Assert.Equal(((LabTestStatus?)LabTestStatus.Answered, true, (int?)patient.UserId), (saved.StatusId, saved.IsAbnormal, saved.ResultSubmitterUserId));
        // SingleAsync also proves that only one log row was written for the paid test.
        Assert.Equal(LabTestStatus.Answered, (await fixture.Context(scope).DoneServiceStatusLogs.AsNoTracking().SingleAsync(x => x.DoneServiceId == paid.Id)).Status);
    }
}
