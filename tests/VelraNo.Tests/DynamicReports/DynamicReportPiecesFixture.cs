using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.DynamicReports;

/// <summary>
/// The start on a database of its own for the tests of DynamicReportService's pieces SecondServiceSendToQuadruple, DoctorSalaryReport and DynamicSalary.
/// </summary>
public sealed class DynamicReportPiecesFixture() : GroupFixture("velrano_dynamic_report_pieces")
{
    /// <summary>
    /// The report service of a scope whose request is made at the given clinic.
    /// </summary>
    public IDynamicReportService Reports(int clinicId, out IServiceScope scope)
    {
        scope = Factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinicId.ToString())], "Bearer"))
        };
        return scope.ServiceProvider.GetRequiredService<IDynamicReportService>();
    }

    /// <summary>
    /// Saves the entities together with a context of its own.
    /// </summary>
    public async Task SaveAllAsync(params object[] entities)
    {
        using var scope = Factory.Services.CreateScope();
        var context = Context(scope);
        context.AddRange(entities);
        await context.SaveChangesAsync();
    }
}

[CollectionDefinition("DynamicReportPieces")]
public class DynamicReportPiecesCollection : ICollectionFixture<DynamicReportPiecesFixture>;
