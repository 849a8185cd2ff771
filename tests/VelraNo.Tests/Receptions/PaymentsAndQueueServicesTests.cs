/*
 * Exercises the reception-side services resolved from the test host's container against the
 * reception tests' database. These cover a reception's bank transactions, a doctor's waiting
 * queue, card devices and their connection tests, coupon settings, reception service groups, the
 * day's financial confirmations and installment receivers. Most tests open their own scope, seed
 * rows through its context and then call one service, so the seeded entities and the service share
 * that context. The Parsian test builds a second host whose request and response folders point
 * into a temporary directory, and plays the bridge by polling those folders.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Application.DTOs.Requests.PcPos;
using VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;
using VelraNo.Application.DTOs.Requests.WaitingVisit;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// The bank transactions of a reception, the waiting queue, the card devices, the coupon settings
/// and the reception service groups, through the start's container on the reception tests' own database.
/// </summary>
[Collection("Receptions")]
public class PaymentsAndQueueServicesTests(ReceptionsFixture fixture)
{
    /// <summary>
    /// Saves one reception whose patient and creator are the same new user, so later names and
    /// creator ids come from that user. SaveChangesAsync also flushes anything the caller added to
    /// the context beforehand.
    /// </summary>
    private async Task<Reception> SaveReceptionAsync(ApplicationDbContext context)
    {
        var user = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() };
        var reception = new Reception { Patient = new Patient { User = user }, Creator = user };
        context.Receptions.Add(reception);
        await context.SaveChangesAsync();
        return reception;
    }

    [Fact]
    public async Task A_receptions_deposit_and_revoke_withdrawal_are_listed_for_it_and_the_rollback_removes_them()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var bank = new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b" };
        context.Banks.Add(bank);
        // The bank added above gets its id only here, when SaveReceptionAsync saves the context.
        var reception = await SaveReceptionAsync(context);
        var service = scope.ServiceProvider.GetRequiredService<IBankTransactionService>();

        // A 1000 deposit and a 300 withdrawal are recorded against the same reception and bank.
        await service.DepositForReceptionAsync(new CreateBankTransactionForCreateReception { BankId = bank.Id, ReceptionId = reception.Id, Amount = 1000, TransactionDate = DateTime.Now }, true);
        await service.WithdrawForRevokeReceptionAsync(new CreateBankTransactionForRevokeReception { BankId = bank.Id, ReceptionId = reception.Id, Amount = 300, TransactionDate = DateTime.Now }, true);

        var page = await service.GetAsync(new GetBankTransactionListParams { ReceptionId = reception.Id, PageNumber = 1, PageSize = 10 });
        // Both amounts are listed as positive values. Ordering them keeps the check independent of
        // the page's sort.
        Assert.Equal([300L, 1000L], page.List.Select(x => x.Amount).Order());
        // The person's name is that of the reception's patient user, the one SaveReceptionAsync
        // created.
        Assert.All(page.List, x => Assert.Equal("Sara Karimi", x.PersonFullName));

        await service.RollBackReceptionTransactionAsync(reception.Id, saveNow: true);
        // The empty page after the rollback shows that both the deposit and the withdrawal were
        // removed.
        Assert.Empty((await service.GetAsync(new GetBankTransactionListParams { ReceptionId = reception.Id, PageNumber = 1, PageSize = 10 })).List);
    }

    [Fact]
    public async Task A_patient_waits_for_the_doctor_and_is_cleared_once_visited()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var reception = await SaveReceptionAsync(context);
        var doctor = new Doctor { MedicalSystemCode = "1", Expertise = new Expertise { Title = "General", SpecializedModules = [] }, User = new User { FirstName = "Reza", LastName = "Amini", UniqueId = Guid.NewGuid() } };
        context.Doctors.Add(doctor);
        await context.SaveChangesAsync();
        var service = scope.ServiceProvider.GetRequiredService<IWaitingVisitService>();

        // Add fills in the row's id, which the queue check below relies on.
        var waiting = new WaitingVisit { ReceptionId = reception.Id, PatientId = reception.PatientId, DoctorId = doctor.Id, QueueNumber = 1 };
        await service.Add(waiting);
        var queue = await service.GetWaitingVisitAsync(new WaitingVisitParams { DoctorId = doctor.Id });
        // A row not yet visited is listed with the patient's full name and the color #F5DEB3.
        Assert.Contains(queue, x => x.Id == waiting.Id && x.PatientName == "Sara Karimi" && x.Color == "#F5DEB3");

        // Clearing takes only the visited rows of the doctor's queue.
        await service.ClearWaitingVisitAsync(new WaitingVisitParams { DoctorId = doctor.Id });
        // Nothing has been visited yet, so the first clear leaves the row in place.
        Assert.Single(await service.GetWaitingVisitAsync(new WaitingVisitParams { DoctorId = doctor.Id }));
        // Marking the row visited through the same context is what lets the next clear remove it.
        waiting.VisitState = true;
        await context.SaveChangesAsync();
        await service.ClearWaitingVisitAsync(new WaitingVisitParams { DoctorId = doctor.Id });
        Assert.Empty(await service.GetWaitingVisitAsync(new WaitingVisitParams { DoctorId = doctor.Id }));

        // Clearing without a DoctorId is refused. Removing the row that was already cleared is
        // refused too.
        await Assert.ThrowsAsync<BadRequestException>(() => service.ClearWaitingVisitAsync(new WaitingVisitParams()));
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveFromWaitingVisitAsync(waiting.Id));

        // A reception's rows are all taken off the list with the caller's save.
        await service.Add(new WaitingVisit { ReceptionId = reception.Id, PatientId = reception.PatientId, DoctorId = doctor.Id, QueueNumber = 2 });
        await service.RemoveAllByReception(reception.Id);
        await context.SaveChangesAsync();
        // AnyAsync queries the database, so it sees the removal only once the save has run.
        Assert.False(await context.WaitingVisits.AnyAsync(x => x.ReceptionId == reception.Id));
    }

    [Fact]
    public async Task Only_the_index_device_type_is_offered_and_a_missing_device_is_refused()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<IPosDeviceService>();

        // GetDeviceTypes offers exactly one type, Index, even though the enum also has Parsian and
        // Sep.
        Assert.Equal([(int)PosDeviceType.Index], service.GetDeviceTypes().Select(x => x.Id));
        // No seeded device has id int.MaxValue, so the delete is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(int.MaxValue));
    }

    [Fact]
    public async Task A_coupon_setting_is_toggled_off_and_on()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var setting = new VelraNo.Domain.Entities.CustomerClub.CouponSetting { Title = "Gold", MinScore = 10, MaxScore = 20, CouponCount = 1, Enabled = true };
        context.CouponSettings.Add(setting);
        await context.SaveChangesAsync();
        var service = scope.ServiceProvider.GetRequiredService<ICouponSettingService>();

        // Each toggle flips Enabled. The projections read the stored value from the database after
        // each call.
        await service.ToggleAsync(setting.Id);
        Assert.False(await context.CouponSettings.Where(x => x.Id == setting.Id).Select(x => x.Enabled).SingleAsync());
        await service.ToggleAsync(setting.Id);
        Assert.True(await context.CouponSettings.Where(x => x.Id == setting.Id).Select(x => x.Enabled).SingleAsync());
    }

    [Fact]
    public async Task A_reception_service_group_of_an_unknown_department_is_refused()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<IReceptionServiceGroupService>();

        // No department has id int.MaxValue, so the group is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new CreateReceptionServiceGroupDto { DepartmentId = int.MaxValue }));
    }

    [Fact]
    public async Task A_parsian_payment_is_written_for_the_bridge_and_its_answer_read_back()
    {
        // Folders of this test's own, so no other run's files are read as this payment's.
        var folder = Directory.CreateTempSubdirectory("velrano-parsian-").FullName;
        // WithWebHostBuilder builds a second host whose settings override the two folder paths.
        // Disposing it at the end of the test shuts that host down.
        await using var factory = fixture.Factory.WithWebHostBuilder(b => b
            .UseSetting("Setting:ParsianPosRequestPath", Directory.CreateDirectory(Path.Combine(folder, "request")).FullName)
            .UseSetting("Setting:ParsianPosResponsePath", Directory.CreateDirectory(Path.Combine(folder, "response")).FullName));
        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var device = new PosDevice { Ip = "127.0.0.1", Port = 30015, TerminalId = "T1", DeviceType = PosDeviceType.Parsian, Bank = new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b" } };
        context.PosDevices.Add(device);
        await context.SaveChangesAsync();
        // The paths are read back from the new host's options, so the bridge watches exactly the
        // folders the service writes to.
        var setting = scope.ServiceProvider.GetRequiredService<IOptions<AppConfiguration>>().Value.Setting;
        // Several IPcPosService implementations are registered, and the Parsian one is picked by
        // type.
        var service = scope.ServiceProvider.GetServices<IPcPosService>().OfType<ParsianPcPosService>().Single();

        // The bridge's part: answer the request file with a reply file of the same name.
        var bridge = Task.Run(async () =>
        {
            while (true)
            {
                // Polls every 100 ms until the service has written its request file.
                var file = Directory.GetFiles(setting.ParsianPosRequestPath).FirstOrDefault();
                if (file is not null)
                {
                    // The reply keeps the request's file name. ResponseCode=00 is the code the
                    // service then reports as successful.
                    await File.WriteAllTextAsync(Path.Combine(setting.ParsianPosResponsePath, Path.GetFileName(file)), "ResponseCode=00");
                    // Returns the request's lines so the test can check what the service wrote.
                    return File.ReadAllLines(file);
                }
                await Task.Delay(100);
            }
        });

        // With WaitForResponse set, the call waits for the bridge's reply file before returning
        // its result.
        var result = await service.CreatePaymentAsync(new CreatePcPosPaymentRequestDto { PosDeviceId = device.Id, Amount = 25000, WaitForResponse = true });

        Assert.True(result.IsSuccessful);
        Assert.Equal("تراکنش موفق", result.Message);
        // The request file holds the device's IP and the amount as key=value lines. Awaiting the
        // finished task a second time returns the same lines.
        Assert.Contains("IP=127.0.0.1", await bridge);
        Assert.Contains("Amount=25000", await bridge);
        // An amount of 0 is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreatePaymentAsync(new CreatePcPosPaymentRequestDto { PosDeviceId = device.Id, Amount = 0 }));
        Directory.Delete(folder, true);
    }

    [Fact]
    public async Task A_creator_confirms_the_days_receptions_once_and_not_those_of_another_creator()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var bank = new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b" };
        context.Banks.Add(bank);
        var own = await SaveReceptionAsync(context);
        var other = await SaveReceptionAsync(context);
        // The current user is the creator of the own reception. Giving the identity an
        // authentication type makes it count as authenticated.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, own.CreatorId.ToString())], "Bearer"))
        };
        var service = scope.ServiceProvider.GetRequiredService<IReceptionFinancialConfirmationService>();
        // Builds a confirmation for the reception's own day, with one bank and that single
        // reception.
        ReceptionFinancialConfirmationByCreatorRequest Request(Reception reception) => new()
        {
            ForDate = DateOnly.FromDateTime(reception.ReceptionDate),
            Banks = [new CreatorReceptionConfirmationBank { BankId = bank.Id }],
            Receptions = [new CreatorReceptionConfirmationDetail { ReceptionId = reception.Id }]
        };

        // The other reception's creator differs from the current user, so confirming it is
        // refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreatorConfirmationAsync(Request(other)));
        await service.CreatorConfirmationAsync(Request(own));

        Assert.True(await context.ReceptionFinancialConfirmations.AnyAsync(x => x.CreatorConfirmerId == own.CreatorId && x.Receptions.Any(r => r.ReceptionId == own.Id)));
        // A second confirmation of the same day and reception is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreatorConfirmationAsync(Request(own)));

        // The accountant's review is kept on the day's confirmation and shown with its receptions.
        var day = DateOnly.FromDateTime(own.ReceptionDate);
        // The accountant is also the current user, so the recorded confirmer id is own.CreatorId.
        await service.AccountantConfirmationAsync(new ReceptionFinancialConfirmationByAccountantRequest { CreatorId = own.CreatorId, ForDate = day, IsDeclined = true, AccountantComment = "short" });
        var details = await service.GetConfirmationDetailsAsync(day, own.CreatorId);
        // Declining leaves IsConfirmed false.
        Assert.Equal((true, false, "short", (int?)own.CreatorId), (details.IsDeclined, details.IsConfirmed, details.AccountantComment, details.AccountantConfirmerId));
        Assert.Equal(own.Id, Assert.Single(details.Receptions).ReceptionId);
        // The next day has no confirmation, so its details are refused. Likewise, the other
        // creator has no confirmation for the day to review.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetConfirmationDetailsAsync(day.AddDays(1), own.CreatorId));
        await Assert.ThrowsAsync<BadRequestException>(() => service.AccountantConfirmationAsync(new ReceptionFinancialConfirmationByAccountantRequest { CreatorId = other.CreatorId, ForDate = day }));
    }

    [Fact]
    public async Task A_card_device_tests_as_reachable_only_while_its_port_listens_and_a_sep_device_is_tested_by_paying()
    {
        // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        using var scope = fixture.Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        // The IP is stored with spaces around it, and the tests below still connect.
        var device = new PosDevice { Ip = " 127.0.0.1 ", Port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port, TerminalId = "T2", Bank = new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b" } };
        context.PosDevices.Add(device);
        await context.SaveChangesAsync();
        var services = scope.ServiceProvider.GetServices<IPcPosService>().ToList();
        var behPardakht = services.OfType<BehPardakhtPcPosService>().Single();
        var parsian = services.OfType<ParsianPcPosService>().Single();

        // While the listener runs, both services report the device reachable. After Stop, both
        // report false.
        Assert.True(await behPardakht.TestConnectionAsync(device.Id));
        Assert.True(await parsian.TestConnectionAsync(device.Id));
        listener.Stop();
        Assert.False(await behPardakht.TestConnectionAsync(device.Id));
        Assert.False(await parsian.TestConnectionAsync(device.Id));

        // An id that no device has is refused, not reported as unreachable.
        await Assert.ThrowsAsync<BadRequestException>(() => behPardakht.TestConnectionAsync(device.Id + 100000));
        await Assert.ThrowsAsync<BadRequestException>(() => parsian.TestConnectionAsync(device.Id + 100000));
        // The Sep service refuses a connection test outright.
        await Assert.ThrowsAsync<BadRequestException>(() => services.OfType<SepPcPosService>().Single().TestConnectionAsync(device.Id));
        // For BehPardakht, a result lookup by id "1" still returns an object.
        Assert.NotNull(await behPardakht.GetPosPaymentResultAsync("1"));
    }

    [Fact]
    public async Task An_installments_receivers_are_the_centers_accounting_persons_with_a_valid_mobile_their_patients_phone_first()
    {
        var office = await fixture.SaveAsync(new Office { Title = "installments", City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } });
        // Builds a person with the given mobile and, when smsPhone is not null, one patient whose
        // SmsPhone is that number.
        User Person(string mobile, string smsPhone) => new() { FirstName = "Reza", LastName = "Kia", Mobile = mobile, UniqueId = Guid.NewGuid(), Patients = smsPhone == null ? [] : [new Patient { SmsPhone = smsPhone }] };
        // 901 has a valid patient phone, 902 has only an invalid one, and 903 has neither a valid
        // mobile nor a patient.
        await fixture.SaveAsync(new AccountingObject { OfficeId = office.Id, AccountingObjectId = 901, Name = "a", User = Person("09120000001", "09350000002") });
        await fixture.SaveAsync(new AccountingObject { OfficeId = office.Id, AccountingObjectId = 902, Name = "b", User = Person("09120000003", "123") });
        await fixture.SaveAsync(new AccountingObject { OfficeId = office.Id, AccountingObjectId = 903, Name = "c", User = Person("bad", null) });
        using var scope = fixture.Scope(officeId: office.Id);

        // The requested ids repeat 901 and include 904, which has no row.
        var receivers = await scope.ServiceProvider.GetRequiredService<InstallmentService>().GetAccountingObjectNameAsync([901, 902, 903, 901, 904]);

        // 901 is reached on its patient's phone rather than the user's mobile. 902 falls back to
        // the user's mobile because 123 is not a valid number.
        Assert.Equal(["09350000002", "09120000003"], new[] { receivers[901].Mobile, receivers[902].Mobile });
        // 903, with its bad mobile, and the unknown 904 are left out. The duplicate 901 gives a
        // single entry, leaving two.
        Assert.Equal(2, receivers.Count);
    }
}
