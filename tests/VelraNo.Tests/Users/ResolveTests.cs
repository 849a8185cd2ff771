/*
 * Builds the application's own service container through WebApplicationFactory<Program>, shared by
 * every case of the class, and checks that each listed service contract resolves from it.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Tests.Users;

public class ResolveTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// Each InlineData runs the test once with that interface as the contract.
    /// </summary>
    [Theory]
    [InlineData(typeof(IDoctorNotAllowedCenterService))]
    [InlineData(typeof(IPatientDiseaseService))]
    [InlineData(typeof(IPatientInterestsService))]
    [InlineData(typeof(IRoleGroupService))]
    [InlineData(typeof(IRoleService))]
    [InlineData(typeof(ISecretaryDepartmentService))]
    [InlineData(typeof(IDoctorAssistantService))]
    [InlineData(typeof(IDoctorDepartmentService))]
    [InlineData(typeof(IDoctorMedicalTestPatientService))]
    [InlineData(typeof(IDoctorMedicalTestService))]
    [InlineData(typeof(IDoctorSecretaryService))]
    [InlineData(typeof(IPatientGroupService))]
    [InlineData(typeof(IPanelAuthService))]
    [InlineData(typeof(IPatientRecordService))]
    [InlineData(typeof(ICustomIdService))]
    [InlineData(typeof(IAssistantDepartmentService))]
    [InlineData(typeof(IUserService))]
    [InlineData(typeof(IEmployeeService))]
    [InlineData(typeof(IPatientReminderService))]
    [InlineData(typeof(ICenterPatientService))]
    [InlineData(typeof(IDoctorBankService))]
    [InlineData(typeof(IDoctorSettingService))]
    [InlineData(typeof(IExternalDoctorService))]
    [InlineData(typeof(IFamilyService))]
    [InlineData(typeof(IPatientRecordSettingService))]
    [InlineData(typeof(IUserRoleService))]
    [InlineData(typeof(ISecretaryService))]
    [InlineData(typeof(IAssistantService))]
    [InlineData(typeof(IDoctorCenterService))]
    [InlineData(typeof(IDoctorService))]
    [InlineData(typeof(IPatientService))]
    [InlineData(typeof(IAssistantCenterServiceService))]
    [InlineData(typeof(IAccountService))]
    [InlineData(typeof(IAssistantBankService))]
    [InlineData(typeof(IIxlaLixService))]
    public void The_service_resolves_from_the_start_container(Type contract)
    {
        // A scope is created per case, so scoped registrations resolve as they would within one
        // request and are disposed with it.
        using var scope = factory.Services.CreateScope();

        // GetRequiredService throws when the contract is unregistered or one of its dependencies
        // cannot be built, so such a failure surfaces here as an exception; NotNull adds a check
        // on the returned instance.
        Assert.NotNull(scope.ServiceProvider.GetRequiredService(contract));
    }
}
