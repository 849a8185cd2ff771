/*
 * Checks the receipt of a reception saved straight to the database: its totals, the service ids on
 * its rows when they are asked for, and its refusal from a different office. The reception is
 * stored with fixed row costs and shares, so the receipt's sums can be checked against known
 * numbers.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>The printed receipt of a saved reception, read in its own office only.</summary>
[Collection("Receptions")]
public class ReceptionPrintInfoTests(ReceptionsFixture fixture)
{
    [Fact]
    public async Task The_receipt_totals_the_rows_as_stored_lists_service_ids_when_asked_and_is_refused_in_another_office()
    {
        // Builds a new office graph, down to its organization, on each call, so the two offices
        // share no rows.
        Office Office() => new() { Title = "Print", City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        var office = await fixture.SaveAsync(Office());
        var other = await fixture.SaveAsync(Office());
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var service = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Visit" }, ServiceCost = 300, OfficeId = office.Id });
        var department = await fixture.SaveAsync(new Department { Title = "General", Type = DepartmentType.General, OfficeId = office.Id });
        // Worked through: the rows store ServiceCost 300 (count 2) and 200, with insurance shares
        // 100 and 50. The receipt totals 500 and 150, which is the stored row values summed
        // without multiplying by Count (that would give 800). Its payable is the stored 500.
        var reception = await fixture.SaveAsync(new Reception
        {
            DepartmentId = department.Id, PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, PayAble = 500,
            DoneServices = [new DoneService { CenterServiceDetailId = service.Id, Count = 2, ServiceCost = 300, InsuranceShareAmount = 100 },
                            new DoneService { CenterServiceDetailId = service.Id, Count = 1, ServiceCost = 200, InsuranceShareAmount = 50 }]
        });

        using var scope = fixture.Scope(1, office.Id);
        // With true passed, each row is expected to carry the service detail id as its ServiceId,
        // as checked below.
        var receipt = await scope.ServiceProvider.GetRequiredService<IReceptionService>().GetReceiptDataAsync(reception.Id, true);

        Assert.Equal(("Sara Karimi", 500L, 150L, 500L), (receipt.Info.Patient.FullName, receipt.Info.TotalServiceCost, receipt.Info.TotalInsuranceShareAmount, receipt.Info.Payable));
        Assert.All(receipt.List, x => Assert.Equal(service.ServiceDetailId, x.ServiceId));
        // The same user in the other office is refused with a BadRequestException, because the
        // reception was saved in the first office.
        using var elsewhere = fixture.Scope(1, other.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => elsewhere.ServiceProvider.GetRequiredService<IReceptionService>().GetReceiptDataAsync(reception.Id, true));
    }
}
