using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.I8;

[Collection("I8")]
public class PatientServiceTests(I8Fixture fixture)
{
    [Fact]
    public async Task A_new_patient_joins_the_center_once_with_a_custom_id_and_is_read_back_by_national_code()
    {
        var clinic = await fixture.ClinicAsync("patients");
        var insurance = await fixture.SaveAsync(new Insurance { Name = "free", CenterCode = "1" });
        var admin = await fixture.SaveAsync(new User { UserName = "ptadmin" });
        using var scope = fixture.Scope(admin.Id, clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();
        CreatePatientDto Request(int insuranceId) => new()
        {
            User = new UserForCreateDto { UserName = "pt1", NationalCode = "9990001111", FirstName = "Sara", Mobile = "0912", Password = "p" },
            Patient = new PatientForCreateDto { InsuranceId = insuranceId, ArchiveCode = "A-1" }
        };

        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Request(int.MaxValue)));
        var (patient, customId) = await service.AddAsync(Request(insurance.Id));

        Assert.True(customId > 0);
        var read = await service.GetByNationalCodeAsync("9990001111");
        Assert.Equal((patient.Id, "9990001111"), (read.Id, read.NationalCode));
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Request(insurance.Id)));
    }

    [Fact]
    public async Task Nothing_is_paid_to_a_patient_without_credit_and_an_unknown_patient_has_no_balance()
    {
        var patient = await fixture.SaveAsync(new Patient { User = new User { UserName = "pt2" } });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();

        Assert.Equal(0, await service.GetPatientBalanceAsync(new GetPatientBalanceDto { PatientId = patient.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.PayToPatientAsync(new PayToPatientDto { PatientId = patient.Id, TotalPaidAmount = 10, Payments = [] }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetPatientBalanceAsync(new GetPatientBalanceDto { PatientId = int.MaxValue }));
    }
}
