/*
 * Checks, through IOfficeService resolved from a plain fixture scope, that an office's English
 * name is stored on add and replaced on update, reading it back after each step.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Office;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Clinics;

[Collection("CenterTariffs")]
public class OfficeTests(CenterTariffsFixture fx)
{
    [Fact]
    public async Task An_office_keeps_the_english_name_it_is_added_and_edited_with()
    {
        // The city is saved with a new state and organization through its navigation properties,
        // so one save gives the office a valid CityId.
        var city = await fx.SaveAsync(new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } });
        using var scope = fx.Scope();
        var offices = scope.ServiceProvider.GetRequiredService<IOfficeService>();

        var office = await offices.AddAsync(new OfficeDto { Title = "Dr. Office", EnglishName = "Dr Office", CityId = city.Id });
        Assert.Equal("Dr Office", (await offices.GetOfficeAsync(office.Id)).EnglishName);
        await offices.UpdateAsync(new OfficeDto { Id = office.Id, Title = "Dr. Office", EnglishName = "Dr Clinic", CityId = city.Id });
        Assert.Equal("Dr Clinic", (await offices.GetOfficeAsync(office.Id)).EnglishName);
    }
}
