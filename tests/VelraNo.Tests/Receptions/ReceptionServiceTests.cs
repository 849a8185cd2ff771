/*
 * Drives the reception service through the application's container against the shared reception
 * fixture. The tests create, price, pay, settle, revoke, approve and edit receptions, and read
 * their info, receipts, shares and reports. Each test saves a new center, so custom ids, queues
 * and any-reception checks see only its own rows. Calls run as user 1 in that office unless a test
 * needs the patient's user or no office. Results are checked by reading the database without
 * tracking or by reading back through the service.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.PatientRentalDevice;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// The reception's jobs through the start's container on the reception tests' own database, each test in an
/// office of its own (its own center setting, department, service and bank).
/// </summary>
[Collection("Receptions")]
public class ReceptionServiceTests(ReceptionsFixture fixture)
{
    /// <summary>
    /// Saves a new office with its center setting, department, service, bank and patient. The
    /// assertions below expect one unit of the service to be priced at 1000.
    /// </summary>
    private Task<ReceptionCenter> SaveCenterAsync() => ReceptionCenter.SaveAsync(fixture);

    /// <summary>
    /// An amount of zero leaves the payments empty instead of adding a payment of 0, so that
    /// reception owes its whole price.
    /// </summary>
    private static AddReceptionDto Request(ReceptionCenter center, long paid) => new()
    {
        ReceptionInfo = new ReceptionDto { PatientId = center.Patient.Id, DepartmentId = center.Department.Id },
        DoneServices = [new ReceptionServiceDto { CenterServiceDetailId = center.Service.Id, Count = 1 }],
        Payments = paid > 0 ? [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = paid }] : []
    };

    private IReceptionService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IReceptionService>();

    /// <summary>A request of user 1 in the office, from a known address (the reception log records it).</summary>
    private IServiceScope Scope(Office office)
    {
        // A null office gives a scope with no office. Later tests use it to check that calls from
        // outside the reception's center are refused.
        var scope = fixture.Scope(1, office?.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task A_reception_is_priced_saved_with_its_service_and_payment_and_owes_the_rest()
    {
        // Worked through: the service costs 1000 and 400 is paid, so the reception stores PayAble
        // 1000, Paid 400 and Balance 600, and its debt works out to 600. Custom ids start at 1 in
        // the new office, and the next reception takes 2.
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);

        var response = await Service(scope).CreateReceptionAsync(Request(center, 400));
        var next = await Service(scope).CreateReceptionAsync(Request(center, 0));

        Assert.Equal((1, 2), (response.CustomId, next.CustomId));
        var saved = await fixture.Context(scope).Receptions.AsNoTracking().Include(x => x.DoneServices).Include(x => x.ReceptionPayments)
            .SingleAsync(x => x.Id == response.ReceptionId);
        Assert.Equal((1000L, 400L, 600L), (saved.PayAble, saved.Paid, saved.Balance));
        Assert.Equal(center.Service.Id, Assert.Single(saved.DoneServices).CenterServiceDetailId);
        Assert.Equal(400, Assert.Single(saved.ReceptionPayments).Amount);
        Assert.Equal((600, 1), (saved.CalculatePatientDebt(), saved.CustomId));
    }

    [Fact]
    public async Task The_first_reception_of_a_rooms_doctor_opens_the_queue_at_1_and_the_next_takes_2()
    {
        // Both receptions name the same room and doctor and put the doctor on their service. The
        // waiting queue numbers them 1 and then 2, in order of creation.
        var center = await SaveCenterAsync();
        var room = await fixture.SaveAsync(new Room { Name = "r1", DepartmentId = center.Department.Id });
        var doctor = await SaveDoctorAsync();
        using var scope = Scope(center.Office);
        var ids = new List<int>();

        // Runs twice, and the loop values themselves are not used.
        foreach (var _ in new[] { 1, 2 })
        {
            var request = Request(center, 0);
            (request.ReceptionInfo.RoomId, request.ReceptionInfo.DoctorId, request.DoneServices[0].DoctorIds) = (room.Id, doctor.Id, [doctor.Id]);
            ids.Add((await Service(scope).CreateReceptionAsync(request)).ReceptionId);
        }

        // Filtered to this test's receptions and ordered by queue number.
        var queue = await fixture.Context(scope).WaitingVisits.AsNoTracking().Where(x => ids.Contains(x.ReceptionId)).OrderBy(x => x.QueueNumber).ToListAsync();
        Assert.Equal([(ids[0], 1), (ids[1], 2)], queue.Select(x => (x.ReceptionId, x.QueueNumber)));
    }

    [Fact]
    public async Task A_reception_without_a_service_or_with_a_bankless_payment_is_refused_and_nothing_is_kept()
    {
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);
        // Two requests, each broken in one way: one has no done services, the other a payment with
        // no bank.
        var noService = Request(center, 0);
        noService.DoneServices = [];
        var bankless = Request(center, 400);
        bankless.Payments[0].BankId = null;

        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateReceptionAsync(noService));
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateReceptionAsync(bankless));
        // The office is new, so finding no reception in it at all shows that neither refused
        // request left a row.
        Assert.False(await fixture.Context(scope).Receptions.AnyAsync(x => x.OfficeId == center.Office.Id));
    }

    [Fact]
    public async Task Paying_the_rest_settles_the_debt_and_the_reception_is_revoked_with_its_reason()
    {
        // Worked through: 400 paid at creation plus a later 600 makes Paid 1000 and Balance 0 over
        // two payment rows. Revoking then marks the reception deleted and keeps its reason, with
        // user 1 as the revoker.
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
        // A second revoke of the same reception is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).RevokeReceptionAsync(new RevokeReceptionDto { ReceptionId = id }));
    }

    [Fact]
    public async Task A_visited_reception_is_not_revoked_and_one_needing_approval_is_approved_once()
    {
        // The reception is saved already visited and needing approval. The visit blocks the
        // revoke, the approval records user 1, and a second approval is refused. The refused
        // revoke leaves IsDelete false.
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
        // A fixed date lets the saved value, and the next visit seven days later, be compared
        // exactly.
        var date = new DateTime(2026, 3, 1);

        await Service(scope).UpdateCommentAsync(new UpdateReceptionCommentRequestDto { ReceptionId = reception.Id, Comment = "fasting" });
        await Service(scope).UpdateReceptionDateAsync(new UpdateReceptionDateDto { ReceptionId = reception.Id, ReceptionDate = date });
        await Service(scope).SetNextVisitDateAsync(new SetNextVisitDateRequest { ReceptionId = reception.Id, NextVisitDate = date.AddDays(7), NextVisitDateComment = "control" });
        // One increase on a new reception gives a print count of 1.
        await Service(scope).IncreasePrintCountAsync(new UpdateReceptionPrintCountRequest { ReceptionId = reception.Id });

        var saved = await fixture.Context(scope).Receptions.AsNoTracking().SingleAsync(x => x.Id == reception.Id);
        Assert.Equal(("fasting", date, date.AddDays(7), "control", 1), (saved.Comment, saved.ReceptionDate, saved.NextVisitDate, saved.NextVisitDateComment, saved.PrintCount));
        // Without an office, the same call is refused.
        using var other = Scope(null);
        await Assert.ThrowsAsync<BadRequestException>(() => Service(other).IncreasePrintCountAsync(new UpdateReceptionPrintCountRequest { ReceptionId = reception.Id }));
    }

    [Fact]
    public async Task The_receptions_info_shows_its_patient_service_and_payment_and_an_edit_replaces_the_payment()
    {
        // Worked through: the reception is created paying 400, then updated with the same patient
        // and service but a payment of 1000. The edit replaces the payment instead of adding to
        // it, so Paid is 1000 (not 1400) and Balance is 0, with one payment and one service.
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
        // Worked through: the reception starts owing 1000 with nothing paid. Settling 300 leaves
        // 700, so settling a further 800 is refused. The one payment is flagged as a settlement
        // with a settlement group set, and delivery marks the reception visited and every done
        // service delivered by user 1.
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

        // Pricing the request saves nothing, as the empty office afterwards shows.
        var price = await Service(scope).CalculateReceptionAmountAsync(request);
        Assert.Equal((1000L, 1000L), (price.PatientPayable, price.ServicePrice.Cost));
        Assert.False(await fixture.Context(scope).Receptions.AnyAsync(x => x.OfficeId == center.Office.Id));
        // The same request is then saved, and its receipt shows payable 1000 and paid 400 with the
        // one service.
        var id = (await Service(scope).CreateReceptionAsync(request)).ReceptionId;

        var receipt = await Service(scope).GetReceiptDataAsync(id);
        Assert.Equal(("Sara Karimi", 1000L, 400L), (receipt.Info.Patient.FullName, receipt.Info.Payable, receipt.Info.Paid));
        Assert.Equal("Visit", Assert.Single(receipt.List).ServiceName);

        // Each rented device is priced for its period, less its discount.
        request.RentalDevices = [new ReceptionRentalDeviceDto { RentalDeviceId = 1, Price = 300, RentalPeriod = 2, Discount = 100 }, new ReceptionRentalDeviceDto { RentalDeviceId = 2, Price = 50, RentalPeriod = 1 }];
        // Worked through: device 1 is 300 for 2 periods = 600, less 100 = 500, and device 2 is 50
        // for 1 period = 50. The patient pays 1000 + 500 + 50 = 1550.
        var rented = await Service(scope).CalculateReceptionAmountAsync(request);
        Assert.Equal([(1, 600L, 500L), (2, 50L, 50L)], rented.RentalDeviceDetails.Select(x => (x.RentalDeviceId, x.TotalPrice, x.PatientShareAmount)));
        Assert.Equal(1550L, rented.PatientPayable);
    }

    /// <summary>
    /// Ties a reception built in the test to the center's patient and office, with the patient's
    /// user as creator, then saves it directly without going through the reception service.
    /// </summary>
    private Task<Reception> SaveReceptionAsync(ReceptionCenter center, Reception reception)
    {
        (reception.PatientId, reception.CreatorId, reception.OfficeId) = (center.Patient.Id, center.Patient.UserId, center.Office.Id);
        return fixture.SaveAsync(reception);
    }

    /// <summary>
    /// Saves a new doctor, with a user and expertise of its own, on each call.
    /// </summary>
    private Task<Doctor> SaveDoctorAsync() =>
        fixture.SaveAsync(new Doctor { MedicalSystemCode = "7", User = new User { FirstName = "Reza", LastName = "Amini", UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "General" } });

    [Fact]
    public async Task The_receptions_reference_reason_tracking_codes_reagent_ditas_ids_and_users_are_recorded_in_its_center_only()
    {
        // Each update sets one group of the reception's fields in this office, and the saved row
        // then holds all of them. From a scope with no office, the users and reagent updates are
        // refused.
        var center = await SaveCenterAsync();
        var reception = await SaveReceptionAsync(center, new Reception());
        var reason = await fixture.SaveAsync(new ReasonForReference { Title = "Pain", OfficeId = center.Office.Id });
        var reagent = await fixture.SaveAsync(new Reagent { FirstName = "Ali", LastName = "Nouri", OfficeId = center.Office.Id });
        var doctor = await SaveDoctorAsync();
        using var scope = Scope(center.Office);

        await Service(scope).UpdateReasonForReferenceCodeAsync(new UpdateReasonForReferenceCodeDto { ReceptionId = reception.Id, ReasonForReferenceId = reason.Id });
        await Service(scope).UpdateReceptionTrackingAsync(new UpdateReceptionTrackingCodeDto { ReceptionId = reception.Id, TaminTrackingCode = "T1", SalamatTrackingCode = "S1" });
        await Service(scope).UpdateReagentAsync(new UpdateReceptionReagentDto { ReceptionId = reception.Id, ReagentId = reagent.Id });
        await Service(scope).UpdateDitasInfoAsync(new UpdateDitasInfo { ReceptionId = reception.Id, DitasCompositionId = "c1", DitasPatientId = "p1" });
        // The assistant is given the patient's user id, which is simply a user that exists.
        await Service(scope).UpdateReceptionUsersAsync(new UpdateReceptionUsersRequestDto { ReceptionId = reception.Id, DoctorId = doctor.Id, AssistantId = center.Patient.UserId });

        var saved = await fixture.Context(scope).Receptions.AsNoTracking().SingleAsync(x => x.Id == reception.Id);
        Assert.Equal(((int?)reason.Id, "T1", "S1", (int?)reagent.Id), (saved.ReasonForReferenceId, saved.TaminTrackingCode, saved.SalamatTrackingCode, saved.ReagentId));
        Assert.Equal(("c1", "p1", (int?)doctor.Id, (int?)center.Patient.UserId), (saved.DitasCompositionId, saved.DitasPatientId, saved.DoctorId, saved.AssistantId));
        using var other = Scope(null);
        await Assert.ThrowsAsync<BadRequestException>(() => Service(other).UpdateReceptionUsersAsync(new UpdateReceptionUsersRequestDto { ReceptionId = reception.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => Service(other).UpdateReagentAsync(new UpdateReceptionReagentDto { ReceptionId = reception.Id }));
    }

    [Fact]
    public async Task A_patient_who_owes_is_refused_and_finds_own_receptions_by_user_short_code_and_custom_id()
    {
        // The reception is saved owing 500, with a random eight-character code and custom id 31.
        var center = await SaveCenterAsync();
        var code = Guid.NewGuid().ToString("N")[..8];
        var reception = await SaveReceptionAsync(center, new Reception { PayAble = 500, Balance = 500, UniqueId = code, CustomId = 31 });
        // This scope acts as the patient's own user in the office.
        using var scope = fixture.Scope(center.Patient.UserId, center.Office.Id);

        // The patient's user owes 500, so the check is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).EnsureNoUnpaidBalanceAsync(center.Patient.UserId));
        await Service(scope).EnsureNoUnpaidBalanceAsync(center.Bank.Id + 100000);
        // The patient's own reception list holds just this one, with its payable of 500.
        var mine = Assert.Single(await Service(scope).GetPatientReceptionsAsync());
        Assert.Equal((reception.Id, 500L), (mine.Id, mine.PayAble));
        Assert.Equal(reception.Id, (await Service(scope).GetPatientReceptionDetailsAsync(code)).Id);
        // An unknown code, and below it an unused custom id, are both refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).GetPatientReceptionDetailsAsync("unknown"));
        Assert.Equal(reception.Id, (await Service(scope).GetReceptionInfoByCustomIdAsync(new GetByCustomIdParams { CustomId = 31 })).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).GetReceptionInfoByCustomIdAsync(new GetByCustomIdParams { CustomId = 32 }));
    }

    [Fact]
    public async Task A_doctors_share_is_worked_out_and_the_saved_receptions_services_providers_common_services_and_amounts_are_read()
    {
        // Worked through: the doctor's setting gives 20% of the 1000 service, a share of 200.
        // After creation, the service, its provider and the doctor's common service (used once)
        // are read back.
        var center = await SaveCenterAsync();
        var doctor = await SaveDoctorAsync();
        await fixture.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ServiceDetailId = center.Service.ServiceDetailId, DoctorFinancialPercent = 20, OfficeId = center.Office.Id });
        using var scope = Scope(center.Office);
        var request = Request(center, 400);
        request.DoneServices[0].DoctorIds = [doctor.Id];

        // The share is worked out from the request alone, before the reception exists.
        var share = Assert.Single(await Service(scope).CalculateReceptionUsersShareAmount(request));
        Assert.Equal(((int?)doctor.Id, "Reza Amini", 200L), (share.DoctorId, share.FullName, share.ShareAmount));
        var id = (await Service(scope).CreateReceptionAsync(request)).ReceptionId;

        Assert.Equal("Visit", Assert.Single(await Service(scope).GetReceptionServicesAsync(id, new(null, center.Office.Id))).ServiceName);
        var provider = Assert.Single(await Service(scope).GetReceptionProvidersAsync(new GetReceptionProvidersParams { ReceptionId = id }));
        Assert.Equal(((int?)doctor.Id, "Reza Amini"), (provider.DoctorId, provider.FullName));
        var common = Assert.Single(await Service(scope).GetCommonCenterServicesAsync(new GetCommonCenterRequestParams { DoctorId = doctor.Id }));
        Assert.Equal((center.Service.Id, "Visit", 1), (common.CenterServiceDetailId, common.Title, common.UsageCount));
        // Writes the material amounts straight to the database, outside the change tracker, and
        // reads them in a new scope so nothing loaded earlier is reused. The amount shows 90, 30
        // and 60 as stored, while the patient payable stays at the service's 1000.
        await fixture.Context(scope).Receptions.Where(x => x.Id == id).ExecuteUpdateAsync(x => x.SetProperty(r => r.UsedMaterialCost, 90).SetProperty(r => r.UsedMaterialPatientShareAmount, 30).SetProperty(r => r.UsedMaterialInsuranceShareAmount, 60));
        using var readScope = Scope(center.Office);
        var amount = await Service(readScope).GetReceptionAmountAsync(id);
        Assert.Equal((1000L, 1000L), (amount.PatientPayable, amount.ServicePrice.Cost));
        Assert.Equal((90L, 30L, 60L), (amount.MaterialPrice.Cost, amount.MaterialPrice.PatientShareAmount, amount.MaterialPrice.InsuranceShareAmount));
    }

    [Fact]
    public async Task The_doctors_shares_of_an_attendances_receptions_are_worked_out_again_from_the_setting()
    {
        // Worked through: the setting gives the doctor 30% of the stored 1000, so recalculating
        // sets the doctor's share to 300, the center's to 700 and the percent to 30.
        var center = await SaveCenterAsync();
        var doctor = await SaveDoctorAsync();
        await fixture.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ServiceDetailId = center.Service.ServiceDetailId, DoctorFinancialPercent = 30, OfficeId = center.Office.Id });
        var attendance = await fixture.SaveAsync(new Attendance { UserId = doctor.UserId, OfficeId = center.Office.Id, StartDateTime = DateTime.Now });
        // The reception is saved on the attendance with one done service for the doctor and no
        // shares set yet.
        var reception = await SaveReceptionAsync(center, new Reception
        {
            AttendanceId = attendance.Id,
            DoneServices = [new DoneService { CenterServiceDetailId = center.Service.Id, Count = 1, ServiceCost = 1000, DoneServiceUsers = [new DoneServiceUsers { DoctorId = doctor.Id }] }]
        });
        using var scope = Scope(center.Office);

        await Service(scope).UpdateDoctorShareAmountAsync(attendance.Id);

        // Finds this reception's single done-service user row through its done service.
        var user = await fixture.Context(scope).DoneServiceUsers.AsNoTracking().SingleAsync(x => x.DoneService.ReceptionId == reception.Id);
        Assert.Equal(((long?)300, (long?)700, (decimal?)30), (user.UserShareAmount, user.CenterShareAmount, user.UserPercent));
    }

    [Fact]
    public async Task A_receptions_payments_are_replaced_but_its_settlements_kept_and_its_receipt_header_and_physio_factor_read()
    {
        // Worked through: 400 is paid at creation and 100 settled later. Replacing the payments
        // with 700 drops the 400 but keeps the settlement, so Paid is 800, Balance 200, and the
        // rows are 100 and 700.
        var center = await SaveCenterAsync();
        using var scope = Scope(center.Office);
        var id = (await Service(scope).CreateReceptionAsync(Request(center, 400))).ReceptionId;
        await Service(scope).DebtSettlementAsync(new DebtSettlementDto { ReceptionId = id, Payments = [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 100 }] });

        using (var edit = Scope(center.Office))
            await Service(edit).UpdateReceptionPaymentsAsync(new UpdateReceptionPaymentDto { ReceptionId = id, Payments = [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 700 }] });

        var saved = await fixture.Context(scope).Receptions.AsNoTracking().Include(x => x.ReceptionPayments).SingleAsync(x => x.Id == id);
        Assert.Equal((800L, 200L), (saved.Paid, saved.Balance));
        Assert.Equal([100L, 700L], saved.ReceptionPayments.Select(x => x.Amount).Order());
        // The receipt header carries the center's name, and the physio factor of a reception with
        // no rented devices lists none. Without an office, the factor is refused.
        Assert.Equal("Clinic", (await Service(scope).GetReceptionReceiptMetaDataAsync()).ReceiptMetaData.CenterInfo.Name);
        var factor = await Service(scope).GetPhysioReceiptMetaDataAsync(new GetPhysioFactorRequestDto { ReceptionId = id });
        Assert.Equal(("Sara Karimi", 0), (factor.PatientFullName, factor.Devices.Count));
        using var other = Scope(null);
        await Assert.ThrowsAsync<BadRequestException>(() => Service(other).GetPhysioReceiptMetaDataAsync(new GetPhysioFactorRequestDto { ReceptionId = id }));
    }

    [Fact]
    public async Task Receptions_whose_cost_differs_from_their_shares_and_discounts_are_listed_and_exported()
    {
        // Worked through: a cost of 1000 against a patient share of 600 and no insurance share
        // leaves 400 unaccounted for, so that reception is listed with a difference of 400. 500
        // against 300 + 200 balances and is not listed.
        var center = await SaveCenterAsync();
        var mismatch = await SaveReceptionAsync(center, new Reception { ServicesCost = 1000, PatientShare = 600 });
        await SaveReceptionAsync(center, new Reception { ServicesCost = 500, PatientShare = 300, InsuranceShare = 200 });
        using var scope = Scope(center.Office);

        // First page of ten rows, with no other filter.
        var page = await Service(scope).GetFinancialMismatchReceptionsAsync(new SearchDebtorPatientDto { PageNumber = 1, PageSize = 10 });

        var row = Assert.Single(page.List);
        Assert.Equal((mismatch.Id, 400L), (row.ReceptionId, row.Difference));
        // The export with an empty filter is opened as a workbook, and its first sheet must
        // contain the patient's full name.
        using var package = new OfficeOpenXml.ExcelPackage(await Service(scope).GetFinancialMismatchReceptionsToExcelAsync(new SearchDebtorPatientDto()));
        Assert.Contains(package.Workbook.Worksheets.First().Cells, x => x.Text == "Sara Karimi");
    }

    [Fact]
    public async Task A_receptions_rented_devices_are_listed_by_recipient_and_shown_on_its_physio_factor()
    {
        // Two rentals of the same device differ only in price, period and recipient mobile.
        // Filtering by the first mobile returns only the 300 rental, while the physio factor lists
        // both.
        var center = await SaveCenterAsync();
        var device = await fixture.SaveAsync(new ServiceDevice { Name = "Brace", DepartmentId = center.Department.Id, OfficeId = center.Office.Id });
        var reception = await SaveReceptionAsync(center, new Reception
        {
            RentalDevices =
            [
                new ReceptionRentalDevice { DeviceId = device.Id, Price = 300, RentalPeriod = 2, RecipientMobile = "09120000001" },
                new ReceptionRentalDevice { DeviceId = device.Id, Price = 500, RentalPeriod = 1, RecipientMobile = "09120000002" }
            ]
        });
        using var scope = Scope(center.Office);

        // Rentals are searched by office and recipient mobile.
        var page = await scope.ServiceProvider.GetRequiredService<IPatientRentalDeviceService>().GetPatientRentalDeviceAsync(new GetPatientRentalDeviceParams
        {
            OfficeId = center.Office.Id, RecipientMobile = "09120000001", PageNumber = 1, PageSize = 10
        });

        var row = Assert.Single(page.List);
        Assert.Equal((reception.Id, 300L, "Sara Karimi", "Brace"), (row.ReceptionId, row.Price, row.PatientFullName, row.DeviceName));
        var factor = await Service(scope).GetPhysioReceiptMetaDataAsync(new GetPhysioFactorRequestDto { ReceptionId = reception.Id });
        Assert.Equal(["Brace", "Brace"], factor.Devices.Select(x => x.DeviceName));
    }
}
