using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.I17;

[Collection("I17")]
public class StaffTests(I17Fixture fixture)
{
    [Fact]
    public async Task A_pre_receptionist_and_an_employee_are_added_as_the_centers_staff_and_listed()
    {
        using var scope = fixture.ClinicScope((await fixture.ClinicAsync("employees")).Id);
        var service = scope.ServiceProvider.GetRequiredService<IEmployeeService>();

        foreach (var (type, code) in new[] { (AppUserType.PreReceptionist, "1700000011"), (AppUserType.Employee, "1700000012") })
            await service.AddAsync(new UserForCreateDto { UserName = "s2-" + code, NationalCode = code, FirstName = type.ToString(), Password = "p", UserType = type });

        Assert.Equal(["Employee", "PreReceptionist"], (await service.GetAsync()).Select(x => x.FirstName).Order());
        Assert.Equal([AppUserType.Secretary, AppUserType.PreReceptionist, AppUserType.Employee], service.GetEmployeeTypes().Select(x => (AppUserType)x.Id));
    }
}
