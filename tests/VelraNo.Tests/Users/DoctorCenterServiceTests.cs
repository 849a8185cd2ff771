/*
 * Checks how doctors' shares of clinic services are stored and listed. The tests add a share
 * within the service's cost, copy shares to several doctors, update and delete them, and mark some
 * for automatic addition at reception. They also list a doctor's services for a reception under
 * one insurance contract, with child services nested under their parent. Helpers build doctors and
 * fixed-amount share DTOs. Each test seeds a clinic and CenterServiceDetail rows, opens a scope
 * given the clinic id, and reads the stored DoctorCenterServices rows back without tracking.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class DoctorCenterServiceTests(UsersFixture fixture)
{
    /// <summary>
    /// Saves a doctor together with a new user and a new expertise in one call. The code argument
    /// gives each doctor its own medical system code.
    /// </summary>
    private Task<Doctor> DoctorAsync(string code) => fixture.SaveAsync(new Doctor { MedicalSystemCode = code, User = new User(), Expertise = new Expertise { Title = "e" } });

    /// <summary>
    /// A share paid as a fixed amount, keyed by the ServiceDetailId of the clinic service, not by
    /// the CenterServiceDetail row's id.
    /// </summary>
    private static DoctorCenterServiceDto Amount(int serviceDetailId, long amount) =>
        new() { ServiceDetailId = serviceDetailId, PaymentMethod = CenterServicePaymentMethodForProvider.Amount, DoctorFinancialAmount = amount };

    [Fact]
    public async Task A_doctors_share_of_a_center_service_is_added_once_within_its_cost_and_listed_with_its_auto_add_flag()
    {
        var clinic = await fixture.ClinicAsync("doctor services");
        var doctor = await DoctorAsync("dcs1");
        // ServiceCost 500_000 is the ceiling for a doctor's share of this service.
        var detail = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 500_000, ServiceDetail = new ServiceDetail { Title = "visit", ClinicId = clinic.Id } });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorCenterService>();
        AddDoctorCenterServiceDto Add(long amount) => new() { ClinicId = clinic.Id, DoctorId = doctor.Id, CenterServices = [Amount(detail.ServiceDetailId, amount)] };

        await Assert.ThrowsAsync<BadRequestException>(() => service.AddDoctorCenterServiceAsync(Add(500_001)));
        // An unknown doctor is refused even when there are no services to add.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddDoctorCenterServiceAsync(new AddDoctorCenterServiceDto { ClinicId = clinic.Id, DoctorId = int.MaxValue, CenterServices = [] }));
        await service.AddDoctorCenterServiceAsync(Add(500_000));
        // A second share for the same doctor and service is refused even at a small amount, which
        // leaves the single row read next.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddDoctorCenterServiceAsync(Add(100)));
        var row = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().DoctorCenterServices.AsNoTracking().SingleAsync(x => x.DoctorId == doctor.Id);
        // The row's id marks that share for automatic addition to receptions. The listing below
        // reports this as IsDoctorAutoAddCenterService.
        await service.UpdateReceptionAutoAddServices(new UpdateReceptionAutoAddServicesDto { ClinicId = clinic.Id, DoctorId = doctor.Id, DoctorCenterServices = [row.Id] });

        var listed = Assert.Single(await service.GetDoctorCenterServicesAsync(new GetDoctorCenterServicesParams { DoctorId = doctor.Id }));
        // One tuple checks the service title, its cost, the doctor's share, the auto-add flag and
        // the clinic's name.
        Assert.Equal(("visit", 500_000L, (long?)500_000, true, clinic.Name), (listed.ServiceDetailShortName, listed.ServiceDetailAmount, listed.DrCenterServiceDetailFinancialAmount, listed.IsDoctorAutoAddCenterService, listed.ClinicName));
    }

    [Fact]
    public async Task Shares_are_copied_to_other_doctors_who_keep_their_own_then_updated_and_deleted()
    {
        var clinic = await fixture.ClinicAsync("copied services");
        var (from, to) = (await DoctorAsync("dcs2"), await DoctorAsync("dcs3"));
        var detail = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 900, ServiceDetail = new ServiceDetail { Title = "x-ray", ClinicId = clinic.Id } });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorCenterService>();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        await service.AddDoctorCenterServiceAsync(new AddDoctorCenterServiceDto { ClinicId = clinic.Id, DoctorId = to.Id, CenterServices = [Amount(detail.ServiceDetailId, 300)] });

        // The target list names `to` twice, and `to` already holds a share of 300.
        await service.CopyDoctorCenterServicesAsync(new CopyDoctorServiceDto { ClinicId = clinic.Id, DoctorIds = [from.Id, to.Id, to.Id], DoctorServicesDto = [Amount(detail.ServiceDetailId, 700)] });

        // ToDictionaryAsync would throw on a repeated DoctorId, so this also proves there is one
        // row per doctor.
        var rows = await context.DoctorCenterServices.AsNoTracking().Where(x => x.ServiceDetailId == detail.ServiceDetailId).ToDictionaryAsync(x => x.DoctorId);
        // Result: two rows only. `from` gets the copied 700 with a calculation basis of 100, while
        // `to` keeps its own 300.
        Assert.Equal((2, 700L, 300L, 100m), (rows.Count, rows[from.Id].DoctorFinancialAmount.Value, rows[to.Id].DoctorFinancialAmount.Value, rows[from.Id].CalculationBasisPercent));
        await service.UpdateDoctorCenterServiceAsync(new UpdateDoctorCenterServiceRequestDto { Id = rows[to.Id].Id, PaymentMethod = CenterServicePaymentMethodForProvider.Amount, DoctorFinancialAmount = 400 });
        // After `to` is updated to 400 and `from`'s row is deleted, only `to`'s row with 400
        // remains.
        await service.DeleteDoctorCenterServiceAsync(new DeleteDoctorCenterServiceRequestDto { Ids = [rows[from.Id].Id] });
        var left = await context.DoctorCenterServices.AsNoTracking().SingleAsync(x => x.ServiceDetailId == detail.ServiceDetailId);
        Assert.Equal((to.Id, 400L), (left.DoctorId, left.DoctorFinancialAmount.Value));
        // Deleting an id that was already deleted is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteDoctorCenterServiceAsync(new DeleteDoctorCenterServiceRequestDto { Ids = [rows[from.Id].Id] }));
    }

    [Fact]
    public async Task A_reception_lists_the_doctors_center_services_of_the_contract_and_refuses_unknown_keys()
    {
        var clinic = await fixture.ClinicAsync("reception services");
        var doctor = await DoctorAsync("dcs4");
        // A local factory makes two contracts for the same clinic. Only the first one is attached
        // to the service detail.
        InsuranceContract Contract() => new() { MainCenterTariff = new CenterTariff { Title = "t" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), ClinicId = clinic.Id };
        var contract = await fixture.SaveAsync(Contract());
        var other = await fixture.SaveAsync(Contract());
        var detail = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 800, InsuranceContractId = contract.Id, ServiceDetail = new ServiceDetail { Title = "dressing", ClinicId = clinic.Id } });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorCenterService>();
        await service.AddDoctorCenterServiceAsync(new AddDoctorCenterServiceDto { ClinicId = clinic.Id, DoctorId = doctor.Id, CenterServices = [Amount(detail.ServiceDetailId, 100)] });

        var listed = Assert.Single(await service.GetDoctorCenterServicesForReceptionAsync(new GetDoctorCenterServicesParameters { DoctorId = doctor.Id, InsuranceContractId = contract.Id }));
        Assert.Equal(detail.ServiceDetailId, listed.ServiceDetailId);
        // The same doctor's service is not listed under a contract the detail is not attached to.
        Assert.Empty(await service.GetDoctorCenterServicesForReceptionAsync(new GetDoctorCenterServicesParameters { DoctorId = doctor.Id, InsuranceContractId = other.Id }));
        // Parameters with an InsuranceId but no InsuranceContractId are refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoctorCenterServicesForReceptionAsync(new GetDoctorCenterServicesParameters { DoctorId = doctor.Id, InsuranceId = 1 }));
        // Unknown contract and unknown doctor ids are both refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoctorCenterServicesForReceptionAsync(new GetDoctorCenterServicesParameters { DoctorId = doctor.Id, InsuranceContractId = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoctorCenterServicesForReceptionAsync(new GetDoctorCenterServicesParameters { DoctorId = int.MaxValue, InsuranceContractId = contract.Id }));
    }

    [Fact]
    public async Task A_reception_lists_a_doctors_service_with_its_child_services_of_the_contract()
    {
        var clinic = await fixture.ClinicAsync("reception child services");
        var doctor = await DoctorAsync("dcs5");
        var contract = await fixture.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "t" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), ClinicId = clinic.Id });
        var parent = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 900, InsuranceContractId = contract.Id, ServiceDetail = new ServiceDetail { Title = "panel", ClinicId = clinic.Id } });
        // The child's ServiceDetail points through ParentId to the parent's ServiceDetailId.
        var child = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 300, InsuranceContractId = contract.Id, ServiceDetail = new ServiceDetail { Title = "sugar", ClinicId = clinic.Id, ParentId = parent.ServiceDetailId } });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorCenterService>();
        // The doctor gets a share for the parent only.
        await service.AddDoctorCenterServiceAsync(new AddDoctorCenterServiceDto { ClinicId = clinic.Id, DoctorId = doctor.Id, CenterServices = [Amount(parent.ServiceDetailId, 100)] });

        var listed = Assert.Single(await service.GetDoctorCenterServicesForReceptionAsync(new GetDoctorCenterServicesParameters { DoctorId = doctor.Id, InsuranceContractId = contract.Id }));

        Assert.Equal(parent.ServiceDetailId, listed.ServiceDetailId);
        // The child appears nested in Child under the single top-level entry, even though the
        // doctor has no share of its own for it.
        Assert.Equal(child.ServiceDetailId, Assert.Single(listed.Child).ServiceDetailId);
    }
}
