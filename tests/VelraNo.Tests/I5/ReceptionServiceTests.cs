using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.I5;

/// <summary>
/// The reception's jobs through the start's container on I5's own database, each test in an
/// office of its own (its own center setting, department, service and bank).
/// </summary>
[Collection("I5")]
public class ReceptionServiceTests(I5Fixture fixture)
{
    private record Center(Office Office, Patient Patient, Department Department, CenterServiceDetail Service, Bank Bank);

    private async Task<Center> SaveCenterAsync()
    {
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        await fixture.SaveAsync(new CenterSetting { OfficeId = office.Id, Accounting = new AccountingSetting() });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var department = await fixture.SaveAsync(new Department { Title = "General", Type = DepartmentType.General, OfficeId = office.Id });
        var contract = await fixture.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Free" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), OfficeId = office.Id });
        var service = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Visit" }, ServiceCost = 1000, InsuranceContractId = contract.Id, OfficeId = office.Id });
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = office.Id });
        return new Center(office, patient, department, service, bank);
    }

    private static AddReceptionDto Request(Center center, long paid) => new()
    {
        ReceptionInfo = new ReceptionDto { PatientId = center.Patient.Id, DepartmentId = center.Department.Id },
        DoneServices = [new ReceptionServiceDto { CenterServiceDetailId = center.Service.Id, Count = 1 }],
        Payments = paid > 0 ? [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = paid }] : []
    };

    private IReceptionService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IReceptionService>();

    /// <summary>A request of user 1 in the office, from a known address (the reception log records it).</summary>
    private IServiceScope Scope(Office office)
    {
        var scope = fixture.Scope(1, office?.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task A_reception_is_priced_saved_with_its_service_and_payment_and_owes_the_rest()
    {
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);

        var response = await Service(scope).CreateReceptionAsync(Request(center, 400));

        var saved = await fixture.Context(scope).Receptions.AsNoTracking().Include(x => x.DoneServices).Include(x => x.ReceptionPayments)
            .SingleAsync(x => x.Id == response.ReceptionId);
        Assert.Equal((1000L, 400L, 600L), (saved.PayAble, saved.Paid, saved.Balance));
        Assert.Equal(center.Service.Id, Assert.Single(saved.DoneServices).CenterServiceDetailId);
        Assert.Equal(400, Assert.Single(saved.ReceptionPayments).Amount);
        Assert.Equal(600, saved.CalculatePatientDebt());
    }

    [Fact]
    public async Task A_reception_without_a_service_or_with_a_bankless_payment_is_refused_and_nothing_is_kept()
    {
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);
        var noService = Request(center, 0);
        noService.DoneServices = [];
        var bankless = Request(center, 400);
        bankless.Payments[0].BankId = null;

        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateReceptionAsync(noService));
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateReceptionAsync(bankless));
        Assert.False(await fixture.Context(scope).Receptions.AnyAsync(x => x.OfficeId == center.Office.Id));
    }

    [Fact]
    public async Task Paying_the_rest_settles_the_debt_and_the_reception_is_revoked_with_its_reason()
    {
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);
        var id = (await Service(scope).CreateReceptionAsync(Request(center, 400))).ReceptionId;

        await Service(scope).CreateReceptionPaymentAsync(new CreateReceptionPaymentDto { ReceptionId = id, BankId = center.Bank.Id, Amount = 600 });
        await Service(scope).RevokeReceptionAsync(new RevokeReceptionDto { ReceptionId = id, Description = "duplicate" });

        var saved = await fixture.Context(scope).Receptions.AsNoTracking().Include(x => x.ReceptionPayments).SingleAsync(x => x.Id == id);
        Assert.Equal((1000L, 0L), (saved.Paid, saved.Balance));
        Assert.Equal(2, saved.ReceptionPayments.Count);
        Assert.True(saved.IsDelete);
        Assert.Equal(("duplicate", (int?)1), (saved.RevokeDescription, saved.RevokerId));
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).RevokeReceptionAsync(new RevokeReceptionDto { ReceptionId = id }));
    }

    [Fact]
    public async Task A_visited_reception_is_not_revoked_and_one_needing_approval_is_approved_once()
    {
        var center = await SaveCenterAsync();
        var visited = await fixture.SaveAsync(new Reception { PatientId = center.Patient.Id, CreatorId = center.Patient.UserId, OfficeId = center.Office.Id, IsVisited = true, NeedApproval = true });
        using var scope = Scope(center.Office);

        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).RevokeReceptionAsync(new RevokeReceptionDto { ReceptionId = visited.Id }));
        await Service(scope).ApproveAsync(visited.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).ApproveAsync(visited.Id));

        var saved = await fixture.Context(scope).Receptions.AsNoTracking().SingleAsync(x => x.Id == visited.Id);
        Assert.Equal(1, saved.ApproverId);
        Assert.False(saved.IsDelete);
    }

    [Fact]
    public async Task The_receptions_comment_date_next_visit_and_print_count_are_updated_in_its_center_only()
    {
        var center = await SaveCenterAsync();
        var reception = await fixture.SaveAsync(new Reception { PatientId = center.Patient.Id, CreatorId = center.Patient.UserId, OfficeId = center.Office.Id });
        using var scope = Scope(center.Office);
        var date = new DateTime(2026, 3, 1);

        await Service(scope).UpdateCommentAsync(new UpdateReceptionCommentRequestDto { ReceptionId = reception.Id, Comment = "fasting" });
        await Service(scope).UpdateReceptionDateAsync(new UpdateReceptionDateDto { ReceptionId = reception.Id, ReceptionDate = date });
        await Service(scope).SetNextVisitDateAsync(new SetNextVisitDateRequest { ReceptionId = reception.Id, NextVisitDate = date.AddDays(7), NextVisitDateComment = "control" });
        await Service(scope).IncreasePrintCountAsync(new UpdateReceptionPrintCountRequest { ReceptionId = reception.Id });

        var saved = await fixture.Context(scope).Receptions.AsNoTracking().SingleAsync(x => x.Id == reception.Id);
        Assert.Equal(("fasting", date, date.AddDays(7), "control", 1), (saved.Comment, saved.ReceptionDate, saved.NextVisitDate, saved.NextVisitDateComment, saved.PrintCount));
        using var other = Scope(null);
        await Assert.ThrowsAsync<BadRequestException>(() => Service(other).IncreasePrintCountAsync(new UpdateReceptionPrintCountRequest { ReceptionId = reception.Id }));
    }

    [Fact]
    public async Task The_receptions_info_shows_its_patient_service_and_payment_and_an_edit_replaces_the_payment()
    {
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);
        var id = (await Service(scope).CreateReceptionAsync(Request(center, 400))).ReceptionId;
        var edit = Request(center, 1000);

        var info = await Service(scope).GetReceptionInfoAsync(id);
        Assert.Equal(("Sara Karimi", 400L, 1), (info.PatientFullName, info.Paid, info.Services.Count));
        await Service(scope).UpdateReceptionAsync(new UpdateReceptionDto { ReceptionId = id, ReceptionInfo = edit.ReceptionInfo, DoneServices = edit.DoneServices, Payments = edit.Payments });

        info = await Service(scope).GetReceptionInfoAsync(id);
        Assert.Equal((1000L, 0L, 1000L), (info.Paid, info.Balance, Assert.Single(info.Payments).Amount));
        Assert.Single(info.Services);
    }

    [Fact]
    public async Task A_debt_is_settled_in_part_more_than_the_debt_is_refused_and_delivery_marks_the_reception_visited()
    {
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);
        var id = (await Service(scope).CreateReceptionAsync(Request(center, 0))).ReceptionId;

        await Service(scope).DebtSettlementAsync(new DebtSettlementDto { ReceptionId = id, Payments = [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 300 }] });
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).DebtSettlementAsync(new DebtSettlementDto { ReceptionId = id, Payments = [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 800 }] }));
        await Service(scope).DeliverReceptionServicesAsync(new UpdateIsVisitedStatusDto { ReceptionIds = [id] });

        var saved = await fixture.Context(scope).Receptions.AsNoTracking().Include(x => x.DoneServices).Include(x => x.ReceptionPayments).SingleAsync(x => x.Id == id);
        Assert.Equal((300L, 700L, true), (saved.Paid, saved.Balance, saved.IsVisited));
        Assert.True(Assert.Single(saved.ReceptionPayments).DebtSettlement);
        Assert.NotNull(saved.DebtSettlementGroup);
        Assert.All(saved.DoneServices, x => Assert.Equal(1, x.DeliveredBy));
    }

    [Fact]
    public async Task A_price_is_worked_out_without_a_reception_and_a_saved_ones_receipt_lists_its_patient_and_service()
    {
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);
        var request = Request(center, 400);

        var price = await Service(scope).CalculateReceptionAmountAsync(request);
        Assert.Equal((1000L, 1000L), (price.PatientPayable, price.ServicePrice.Cost));
        Assert.False(await fixture.Context(scope).Receptions.AnyAsync(x => x.OfficeId == center.Office.Id));
        var id = (await Service(scope).CreateReceptionAsync(request)).ReceptionId;

        var receipt = await Service(scope).GetReceiptDataAsync(id);
        Assert.Equal(("Sara Karimi", 1000L, 400L), (receipt.Info.Patient.FullName, receipt.Info.Payable, receipt.Info.Paid));
        Assert.Equal("Visit", Assert.Single(receipt.List).ServiceName);
    }
}
