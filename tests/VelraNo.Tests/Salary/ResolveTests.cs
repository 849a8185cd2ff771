/*
 * Boots the real application through WebApplicationFactory and checks that each listed salary and
 * payroll class is found by name in the VelraNo.Infrastructure.Services namespace of Program's
 * assembly. It then checks that every contract interface of those classes resolves from a scope to
 * exactly that class. Failures are collected, so one run reports all of them.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Tests.Salary;

public class ResolveTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    // The salary and payroll services in the build, by class name.
    private static readonly string[] Services =
    [
        "AssistantSalarySettingService", "AttendanceService", "DeductionService", "DoctorFeeService", "DoctorSalarySettingService", "EmployeeSalaryService",
        "SalaryCalculatorService", "SalaryService", "SecretarySalaryService", "ShiftTimeService", "SurplusageService"
    ];

    [Fact]
    public void Every_listed_service_resolves_from_the_start_through_its_contract()
    {
        var types = typeof(Program).Assembly.GetTypes()
            .Where(t => t.Namespace == "VelraNo.Infrastructure.Services" && Services.Contains(t.Name)).ToList();
        // The count check fails when a listed name matches no class, for example after a rename.
        Assert.Equal(Services.Length, types.Count);

        using var scope = factory.Services.CreateScope();
        var failed = new List<string>();
        foreach (var type in types)
        foreach (var contract in type.GetInterfaces().Where(i => i != typeof(IScopedDependency) && i != typeof(ISingletonDependency) && i != typeof(ITransientDependency)))
        {
            // A resolution error or a different implementation type is recorded with its innermost
            // exception message instead of stopping the loop.
            try { Assert.IsType(type, scope.ServiceProvider.GetRequiredService(contract)); }
            catch (Exception e) { failed.Add($"{contract.Name}: {e.GetBaseException().Message}"); }
        }

        Assert.Empty(failed);
    }
}
