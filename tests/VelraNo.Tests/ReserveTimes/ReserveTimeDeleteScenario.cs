using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ReserveTimes;

/// <summary>
/// An office and a second one, a patient, an assistant, a device and a service, for the reserve-time delete tests.
/// </summary>
public sealed class ReserveTimeDeleteScenario(ReserveTimesFixture fx, Office office, Office other, Patient patient, User assistant, ServiceDevice device, ServiceDetail service)
{
    public static readonly DateTime Day = new(2033, 3, 1);
    public Office Office => office;
    public Office Other => other;
    public User Assistant => assistant;
    public ServiceDevice Device => device;
    public ServiceDetail Service => service;

    private static Office NewOffice() => new() { Title = "Delete", SmsApiUsername = "u", SmsApiPassword = "p", City = new City { Name = "Sari", State = new State { Name = "Mazandaran", Organization = new Organization { Name = "Health" } } } };

    public static async Task<ReserveTimeDeleteScenario> SaveAsync(ReserveTimesFixture fx)
    {
        var office = await fx.SaveAsync(NewOffice());
        var other = await fx.SaveAsync(NewOffice());
        var patient = await fx.SaveAsync(new Patient { SmsPhone = "09125550000", User = new User { FirstName = "Leila", LastName = "Test", UniqueId = Guid.NewGuid() } });
        var assistant = await fx.SaveAsync(new User { FirstName = "Mina", LastName = "Aide", UniqueId = Guid.NewGuid() });
        var device = await fx.SaveAsync(new ServiceDevice { Name = "laser", OfficeId = office.Id, Department = new Department { Title = "physio", OfficeId = office.Id } });
        var service = await fx.SaveAsync(new ServiceDetail { Title = "sono" });
        return new(fx, office, other, patient, assistant, device, service);
    }

    /// <summary>A booking of the patient at 08:00 on Day, of the office unless another is given, of the kind the caller sets.</summary>
    public Task<DoctorReserveTime> ReserveAsync(Action<DoctorReserveTime> kind, Office of = null, Guid? group = null)
    {
        var reserve = new DoctorReserveTime { OfficeId = (of ?? office).Id, PatientId = patient.Id, Date = Day, Time = new TimeSpan(8, 0, 0), GroupId = group };
        kind(reserve);
        return fx.SaveAsync(reserve);
    }

    public void Assistants(DoctorReserveTime x) => x.AssistantId = assistant.Id;
    public void Devices(DoctorReserveTime x) => x.ServiceDeviceId = device.Id;
    public void Services(DoctorReserveTime x) => x.ServiceDetailId = service.Id;

    /// <summary>A reception made from the booking.</summary>
    public Task ReceiveAsync(DoctorReserveTime reserve) => fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, QueueId = reserve.Id });

    /// <summary>A treatment period of the patient, for bookings made by one.</summary>
    public async Task<int> PeriodAsync() => (await fx.SaveAsync(new TreatmentPeriod
    {
        OfficeId = office.Id, Title = "knee", PatientId = patient.Id,
        InsuranceContract = new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Base" }, StartDate = Day, EndDate = Day.AddYears(1) }
    })).Id;

    /// <summary>A request of the assistant in the office, on the fixture's start or on the given one.</summary>
    public IServiceScope Scope(WebApplicationFactory<Program> start = null)
    {
        var scope = fx.Scope(assistant.Id, office.Id);
        if (start != null)
        {
            var context = scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext;
            scope.Dispose();
            scope = start.Services.CreateScope();
            scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
        }
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    /// <summary>The ids of the given bookings still stored (and not soft-deleted).</summary>
    public Task<List<int>> LeftAsync(IServiceScope scope, params DoctorReserveTime[] reserves)
    {
        var ids = reserves.Select(x => x.Id).ToList();
        return fx.Context(scope).DoctorReserveTimes.AsNoTracking().Where(x => ids.Contains(x.Id) && !x.IsDelete).OrderBy(x => x.Id).Select(x => x.Id).ToListAsync();
    }

    public Task<bool> LoggedAsync(IServiceScope scope, PrilalorLogType type) =>
        fx.Context(scope).History.AnyAsync(x => x.OfficeId == office.Id && x.LogType == type);
}
