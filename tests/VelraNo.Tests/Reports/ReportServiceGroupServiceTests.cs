/*
 * Tests the report service group service end to end: adding a group of service details, reading it
 * back, renaming it, deleting it, and refusing groups that name an unknown service detail or
 * doctor. Every test saves its own clinic and service detail first, then runs each step in its own
 * DI scope opened for that clinic. A later step therefore reads what an earlier one saved, not
 * what that scope still had in memory.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ReportServiceGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Reports;

[Collection("Reports")]
public class ReportServiceGroupServiceTests(ReportsFixture fx)
{
    /// <summary>
    /// A clinic and a service detail saved first; returns their ids.
    /// </summary>
    private async Task<(int clinicId, int serviceId)> SaveAsync(string clinicName)
    {
        var clinic = ReportsFixture.NewClinic(clinicName);
        var service = new ServiceDetail { Title = "Sonography" };
        // The clinic and service are saved first so their ids exist when the group request refers
        // to them.
        await fx.SaveAsync(clinic, service);
        return (clinic.Id, service.Id);
    }

    private static IReportServiceGroupService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IReportServiceGroupService>();

    [Fact]
    public async Task An_added_group_is_listed_with_its_service_and_in_the_select_list()
    {
        var (clinicId, serviceId) = await SaveAsync("Group Add Clinic");
        using (var scope = fx.Scope(clinicId))
            await Service(scope).AddAsync(new AddReportServiceGroupRequestDto { Title = "Imaging", Services = [new() { ServiceDetailId = serviceId }] });

        using (var scope = fx.Scope(clinicId))
        {
            // GetAsync with null, scoped to this clinic, is expected to list this clinic's only
            // group, with its service detail's title.
            var group = Assert.Single(await Service(scope).GetAsync(null));
            Assert.Equal("Imaging", group.Title);
            Assert.Equal("Sonography", Assert.Single(group.Services).ServiceDetailName);
            Assert.Equal(group.Id, Assert.Single(await Service(scope).GetSelectListAsync()).Id);
        }
    }

    [Fact]
    public async Task An_updated_group_takes_the_new_title_and_a_deleted_one_is_gone()
    {
        var (clinicId, serviceId) = await SaveAsync("Group Update Clinic");
        using (var scope = fx.Scope(clinicId))
            await Service(scope).AddAsync(new AddReportServiceGroupRequestDto { Title = "Lab", Services = [new() { ServiceDetailId = serviceId }] });
        // The id is declared outside the scopes because the update, the check and the delete each
        // run in a separate scope.
        int id;
        using (var scope = fx.Scope(clinicId))
        {
            id = Assert.Single(await Service(scope).GetAsync(null)).Id;
            await Service(scope).UpdateAsync(new UpdateReportServiceGroupRequestDto { Id = id, Title = "Laboratory", Services = [new() { ServiceDetailId = serviceId }] });
        }
        using (var scope = fx.Scope(clinicId))
        {
            Assert.Equal("Laboratory", Assert.Single(await Service(scope).GetAsync(null)).Title);
            await Service(scope).DeleteAsync(id);
        }
        using (var scope = fx.Scope(clinicId))
            Assert.Empty(await Service(scope).GetAsync(null));
    }

    [Fact]
    public async Task A_group_with_an_unknown_service_or_doctor_is_refused()
    {
        var (clinicId, serviceId) = await SaveAsync("Group Refuse Clinic");
        using var scope = fx.Scope(clinicId);

        // A service detail id 1000 above the saved one is expected to be unknown.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).AddAsync(new AddReportServiceGroupRequestDto { Title = "X", Services = [new() { ServiceDetailId = serviceId + 1000 }] }));
        // Doctor id 999 is expected to be unknown, while the service detail is valid.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).AddAsync(new AddReportServiceGroupRequestDto { Title = "X", DoctorId = 999, Services = [new() { ServiceDetailId = serviceId }] }));
        // After both refusals, no group exists for the clinic, so a refused add saves nothing.
        Assert.Empty(await Service(scope).GetAsync(null));
    }
}
