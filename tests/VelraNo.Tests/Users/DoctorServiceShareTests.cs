/*
 * Checks that a doctor's per-service shares survive a round trip through IDoctorCenterService. Two
 * center services are seeded for a new clinic, both are assigned to one doctor in a single add
 * call, and the listing is read back from the same clinic-bound scope. All seeding is saved
 * through the fixture before the scope opens, so the service reads rows that are already
 * committed.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("ClinicStaff")]
public class DoctorServiceShareTests(ClinicStaffFixture fixture)
{
    [Fact]
    public async Task A_doctors_services_keep_their_shift_shares_and_calculation_basis()
    {
        var clinic = await fixture.ClinicAsync("doctor shares");
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "s2-1", User = new User(), Expertise = new Expertise { Title = "e" } });
        var visit = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 1_000, ServiceDetail = new ServiceDetail { Title = "visit", ClinicId = clinic.Id } });
        var xray = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 900, ServiceDetail = new ServiceDetail { Title = "x-ray", ClinicId = clinic.Id } });
        using var scope = fixture.ClinicScope(clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorCenterService>();

        // The visit is paid by percentage, with morning and holiday shares, and the x-ray by
        // amount, with a night amount. Only the x-ray is sent without a calculation basis.
        await service.AddDoctorCenterServiceAsync(new AddDoctorCenterServiceDto
        {
            ClinicId = clinic.Id, DoctorId = doctor.Id, CenterServices =
            [
                new() { ServiceDetailId = visit.ServiceDetailId, PaymentMethod = CenterServicePaymentMethodForProvider.Percentage, DoctorFinancialPercent = 40, MorningDoctorFinancialPercent = 50, HolidayDoctorFinancialPercent = 60, CalculationBasisPercent = 80 },
                new() { ServiceDetailId = xray.ServiceDetailId, PaymentMethod = CenterServicePaymentMethodForProvider.Amount, DoctorFinancialAmount = 300, NightDoctorFinancialAmount = 350 }
            ]
        });

        var listed = (await service.GetDoctorCenterServicesAsync(new GetDoctorCenterServicesParams { DoctorId = doctor.Id })).OrderBy(x => x.ServiceDetailShortName);
        // Ordering by short name puts visit before x-ray. The x-ray row was sent without a basis
        // and is expected to read back 100, while the shares that a row's payment method does not
        // use stay null.
        Assert.Equal([("visit", (int?)50, (int?)60, (long?)null, 80m), ("x-ray", null, null, 350, 100m)],
            listed.Select(x => (x.ServiceDetailShortName, x.DrCenterServiceDetailMorningFinancialPercent, x.DrCenterServiceDetailHolidayFinancialPercent, x.DrCenterServiceDetailNightFinancialAmount, x.CalculationBasisPercent)));
    }
}
