/*
 * Tests an office's insurance contracts, its own service details and the approval of a reception's
 * medical record. Each test takes its services from a scope that acts as an admin of a freshly
 * saved office. NewTariff saves that office with one service priced 1000 in an active main tariff,
 * and Admin saves an admin user. Scope opens a request for both with a loopback caller address.
 * The checks read results back through the services or through the scope's DbContext.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.MedicalRecords;
using VelraNo.Application.DTOs.Requests.InsuranceContract;
using VelraNo.Application.DTOs.Responses.ServiceDetail;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// An office's insurance contracts (listing, ordering, the existence check and deletion) its own services, and the approval of a reception's medical record.
/// </summary>
[Collection("Clinics")]
public class ContractTests(ClinicsFixture fx)
{
    /// <summary>
    /// Each call saves a new office with a Guid in its title, so each test works in an office of
    /// its own.
    /// </summary>
    private async Task<(Office Office, CenterTariff Tariff, ServiceDetail Service)> NewTariff()
    {
        var office = await fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        var service = await fx.SaveAsync(new ServiceDetail { Title = "Visit" });
        var tariff = await fx.SaveAsync(new CenterTariff { Title = "Main", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true,
            Services = [new() { ServiceDetailId = service.Id, Price = 1000 }] });
        return (office, tariff, service);
    }

    /// <summary>
    /// An admin user with a fresh UniqueId; it is saved here but not tied to any office.
    /// </summary>
    private Task<User> Admin() => fx.SaveAsync(new User { FirstName = "Staff", UniqueId = Guid.NewGuid(), UserTypes = [new UserType { UserTypeId = AppUserType.Admin }] });

    /// <summary>
    /// A request of the office's admin, from this machine (the history log reads the caller's address).
    /// </summary>
    private IServiceScope Scope(int officeId, User admin)
    {
        // fx.Scope takes the user id first and the office id second.
        var scope = fx.Scope(admin.Id, officeId);
        // Expects fx.Scope to have set an HttpContext on the accessor already; only the caller's
        // address is added to it.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task An_offices_contracts_are_listed_by_activity_reordered_and_deleted()
    {
        var (office, tariff, detail) = await NewTariff();
        var admin = await Admin();
        using var scope = Scope(office.Id, admin);
        var service = scope.ServiceProvider.GetRequiredService<IInsuranceContractService>();
        // Builds a cash contract on the new tariff, started two years ago, marked active and
        // covering the tariff's service at 50%. Only the end date differs between the two
        // contracts.
        UpdateInsuranceContractDto Contract(string title, DateTime end) => new() { Title = title, ContractType = InsuranceContractType.Cash, MainCenterTariffId = tariff.Id,
            StartDate = DateTime.Today.AddYears(-2), EndDate = end, IsActive = true, Services = [new() { ServiceDetailId = detail.Id, InsurancePercent = 50 }] };
        var live = await service.AddInsuranceContractAsync(Contract("Live", DateTime.Today.AddYears(1)));
        // This contract ended a year ago, though IsActive is true.
        var expired = await service.AddInsuranceContractAsync(Contract("Expired", DateTime.Today.AddYears(-1)));

        // Both contracts are flagged active, so the split between the true and false listings
        // comes from the end dates: only the contract ending next year is listed as active.
        Assert.Equal([live.Id], (await service.GetInsuranceContractsAsync(new BaseCenterDto(null, office.Id) { IsActive = true })).Select(x => x.Id));
        Assert.Equal([expired.Id], (await service.GetInsuranceContractsAsync(new BaseCenterDto(null, office.Id) { IsActive = false })).Select(x => x.Id));
        // Order 3 is then read back from the unfiltered listing.
        await service.UpdateOrderAsync(new UpdateInsuranceContractOrderRequestDto { InsuranceContractId = live.Id, Order = 3 });
        Assert.Equal(3, (await service.GetInsuranceContractsAsync(new BaseCenterDto(null, office.Id))).Single(x => x.Id == live.Id).Order);

        // As this test asserts, IsInsuranceContractExist returns false while the contract is live
        // and true once it has been deleted.
        Assert.False(await service.IsInsuranceContractExist(live.Id));
        // The deletion runs through a service from a second scope, which has its own scoped
        // instances.
        using var next = Scope(office.Id, admin);
        service = next.ServiceProvider.GetRequiredService<IInsuranceContractService>();
        await service.DeleteInsuranceContractAsync(live.Id);
        Assert.True(await service.IsInsuranceContractExist(live.Id));
        // Deleting the same contract a second time throws BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteInsuranceContractAsync(live.Id));
    }

    [Fact]
    public async Task A_contract_whose_service_was_delivered_is_not_deleted()
    {
        var (office, tariff, detail) = await NewTariff();
        using var scope = Scope(office.Id, await Admin());
        var service = scope.ServiceProvider.GetRequiredService<IInsuranceContractService>();
        // The contract's one service carries no insurance percent.
        var contract = await service.AddInsuranceContractAsync(new UpdateInsuranceContractDto { Title = "Used", ContractType = InsuranceContractType.Cash,
            MainCenterTariffId = tariff.Id, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [new() { ServiceDetailId = detail.Id }] });
        var user = new User { FirstName = "P", UniqueId = Guid.NewGuid() };
        // Finds the center service row that the add created for the contract, so that a done
        // service can point at it.
        var row = fx.Context(scope).CenterServiceDetails.First(x => x.InsuranceContractId == contract.Id);
        // The delete below is expected to refuse because of this done service on the contract's
        // row. Its reception names no contract of its own.
        await fx.SaveAsync(new DoneService { CenterServiceDetailId = row.Id, Reception = new Reception { OfficeId = office.Id, Patient = new Patient { User = user }, Creator = user, ReceptionDate = DateTime.Now } });

        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteInsuranceContractAsync(contract.Id));
    }

    [Fact]
    public async Task An_office_adds_finds_edits_and_deletes_its_own_service_with_a_national_code_of_its_own()
    {
        var (office, _, _) = await NewTariff();
        var group = await fx.SaveAsync(new ServiceDetailGroup { Name = "Sono" });
        // Eight hex characters of a new Guid serve as the national code and as part of the titles.
        // This keeps the duplicate check and the name searches to this test's service.
        var tag = Guid.NewGuid().ToString("N")[..8];
        using var scope = Scope(office.Id, await Admin());
        var service = scope.ServiceProvider.GetRequiredService<IServiceDetailService>();
        // A group id that no group has is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddServiceDetailAsync(new AddServiceDetailDto { Title = "x", GroupId = int.MaxValue }));

        var added = await service.AddServiceDetailAsync(new AddServiceDetailDto { Title = "Sono " + tag, GroupId = group.Id, NationalCode = tag });
        // A second service with the same national code is refused, even under another title.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddServiceDetailAsync(new AddServiceDetailDto { Title = "Other", GroupId = group.Id, NationalCode = tag }));
        // The update renames the service and gives it the custom name Eko, which the searches
        // below match on.
        await service.UpdateServiceDetailAsync(new EditServiceDetailDto { Id = added.Id, Title = "Echo " + tag, GroupId = group.Id, CustomName = "Eko" });
        // Searching for Eko finds the service by its custom name and returns its new title.
        Assert.Equal([(added.Id, "Echo " + tag)], (await service.GetServicesWithoutPaginationAsync(new GetServiceDetailParams { Name = "Eko" })).Select(x => (x.Id, x.Title)));
        // The paged search gives the same single match on page 1.
        Assert.Equal([added.Id], (await service.GetServicesAsync(new GetServiceDetailParams { Name = "Eko", PageNumber = 1, PageSize = 10 })).List.Select(x => x.Id));

        await service.DeleteServiceDetailAsync(new DeleteCenterObject { Id = added.Id });
        // After the delete, a search on the tag, which is part of the title, finds nothing.
        Assert.Empty(await service.GetServicesWithoutPaginationAsync(new GetServiceDetailParams { Name = tag }));
    }

    [Fact]
    public async Task Approving_a_receptions_medical_record_logs_each_change_under_the_office()
    {
        var (office, _, detail) = await NewTariff();
        var user = new User { FirstName = "P", UniqueId = Guid.NewGuid() };
        // A reception with one done service on the office's Visit service; the patient's user is
        // saved along with it.
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, Patient = new Patient { User = user }, Creator = user, ReceptionDate = DateTime.Now, DoneServices = [new DoneService { CenterServiceDetail = new CenterServiceDetail { ServiceDetailId = detail.Id, OfficeId = office.Id } }] });
        using var scope = Scope(office.Id, await Admin());
        var service = scope.ServiceProvider.GetRequiredService<IMedicalRecordService>();
        // The approval covers that done service, with 700 as its approved insurance amount.
        var done = new ApprovedReceptionByMedicalReportDto.DoneServiceDetailDto { Id = reception.DoneServices.Single().Id, ApprovedInsuranceAmount = 700 };
        // A done service id that no done service has makes the approval throw BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.ApproveReceptionAsync(new() { ReceptionId = reception.Id, DoneServices = [new() { Id = int.MaxValue }] }));

        await service.ApproveReceptionAsync(new() { ReceptionId = reception.Id, IsApproved = true, DoneServices = [done] });
        // One approval of one done service is expected to leave exactly two change log entries for
        // the reception.
        Assert.Equal(2, (await service.GetChangeLogsAsync(reception.Id)).Count());
    }
}
