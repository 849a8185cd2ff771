/*
 * Checks that the doctor fee service keeps each share's paid amount in step with the fees that pay
 * it. A fee holds bank payments plus amounts paid against done services, and saving, editing,
 * refusing or deleting a fee changes the matching share rows' PaidToUserAmount. Each test makes
 * its own office and runs every service call in a scope of its own. The first test walks create, a
 * refused edit, an accepted edit, a read and a delete. The second moves a fee from one doctor to
 * another.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorFee;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Salary;

[Collection("SalaryEdits")]
public class DoctorFeeEditTests(SalaryEditsFixture fx)
{
    [Fact]
    public async Task A_fee_paying_two_services_is_saved_read_edited_and_deleted_with_the_shares_it_settled()
    {
        var office = await fx.NewOfficeAsync();
        var doctor = await fx.SaveAsync(new Doctor { User = SalaryEditsFixture.NewUser("Dr"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });
        var bank = await fx.SaveAsync(new Bank { Name = "Cash", OfficeId = office.Id });
        var card = await fx.SaveAsync(new PaymentType { Name = "Card", OfficeId = office.Id });
        // Two done services for the same doctor, with shares of 300,000 and 200,000 in that order.
        var done = new List<DoneService>();
        foreach (var share in new[] { 300_000L, 200_000L })
            done.Add(await fx.SaveAsync(new DoneService
            {
                Reception = new Reception { Patient = new Patient { User = SalaryEditsFixture.NewUser("Kaveh") }, Creator = SalaryEditsFixture.NewUser("Desk"), ReceptionDate = DateTime.Now, DoctorId = doctor.Id, OfficeId = office.Id },
                CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "visit" }, ServiceCost = 1_000_000, OfficeId = office.Id },
                ServiceCost = 1_000_000, Count = 1, DoneServiceUsers = [new DoneServiceUsers { DoctorId = doctor.Id, UserShareAmount = share }]
            }));
        // Pays first on the 300,000 share and 200,000 on the other, with one payment of their sum.
        // For first = 100,000 the payment is 300,000.
        UpdateDoctorFeeDto Fee(long first, string text) => new()
        {
            DoctorId = doctor.Id, Description = text, Payments = [new() { BankId = bank.Id, PaymentTypeId = card.Id, Amount = first + 200_000 }],
            DoneServices = [new() { DoneServiceId = done[0].Id, PaidAmount = first }, new() { DoneServiceId = done[1].Id, PaidAmount = 200_000 }]
        };

        IDoctorFeeService Service(IServiceScope s) => s.ServiceProvider.GetRequiredService<IDoctorFeeService>();
        DoctorFee fee;
        using (var first = fx.Scope(officeId: office.Id))
            fee = await Service(first).CreateAsync(Fee(100_000, "first"));
        // An edit paying more than the 300,000 share is refused and keeps the fee's settlements.
        using (var refused = fx.Scope(officeId: office.Id))
        {
            // 400,000 against the 300,000 share exceeds it, so the edit is refused.
            var edit = Fee(400_000, "refused");
            edit.Id = fee.Id;
            await Assert.ThrowsAsync<BadRequestException>(() => Service(refused).UpdateAsync(edit));
        }
        using (var second = fx.Scope(officeId: office.Id))
        {
            // Pays both shares in full: 300,000 plus 200,000 makes a single 500,000 payment.
            var edit = Fee(300_000, "second");
            edit.Id = fee.Id;
            await Service(second).UpdateAsync(edit);
        }

        using var scope = fx.Scope(officeId: office.Id);
        var service = Service(scope);
        var read = await service.GetByIdAsync(fee.Id);
        // The read fee shows the accepted edit's text and its total paid of 500,000; the refused
        // edit left no trace.
        Assert.Equal(("second", 500_000L), (read.Description, read.PaidAmount));
        // A single payment row remains, so the edit replaced the fee's payment instead of adding a
        // second one.
        Assert.Equal(500_000, (await fx.Context(scope).DoctorFeePayments.SingleAsync(x => x.DoctorFeeId == fee.Id)).Amount);
        // Paid amounts of the doctor's shares, ordered by share size so the 200,000 share comes
        // first.
        var paid = () => fx.Context(scope).DoneServiceUsers.AsNoTracking().Where(x => x.DoctorId == doctor.Id).OrderBy(x => x.UserShareAmount).Select(x => x.PaidToUserAmount).ToListAsync();
        // The 300,000 share reads 300,000, not 100,000 plus 300,000, so an edit first gives back
        // what the fee settled before.
        Assert.Equal([200_000L, 300_000L], await paid());

        using (var third = fx.Scope(officeId: office.Id))
            await Service(third).DeleteAsync(fee.Id);
        Assert.False(await fx.Context(scope).DoctorFees.AnyAsync(x => x.Id == fee.Id));
        // Deleting the fee returns both shares' paid amounts to zero.
        Assert.Equal([0L, 0L], await paid());
    }

    [Fact]
    public async Task A_fee_moved_to_another_doctor_gives_the_first_doctor_s_share_back()
    {
        var office = await fx.NewOfficeAsync();
        var (first, second) = (await fx.SaveAsync(new Doctor { User = SalaryEditsFixture.NewUser("DrA"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } }),
            await fx.SaveAsync(new Doctor { User = SalaryEditsFixture.NewUser("DrB"), MedicalSystemCode = "2", Expertise = new Expertise { Title = "e" } }));
        var done = await fx.SaveAsync(new DoneService
        {
            Reception = new Reception { Patient = new Patient { User = SalaryEditsFixture.NewUser("Kaveh") }, Creator = SalaryEditsFixture.NewUser("Desk"), ReceptionDate = DateTime.Now, DoctorId = first.Id, OfficeId = office.Id },
            CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "visit" }, ServiceCost = 1_000_000, OfficeId = office.Id },
            ServiceCost = 1_000_000, Count = 1, DoneServiceUsers = [new() { DoctorId = first.Id, UserShareAmount = 300_000 }, new() { DoctorId = second.Id, UserShareAmount = 200_000 }]
        });
        var (bank, card) = (await fx.SaveAsync(new Bank { Name = "Cash", OfficeId = office.Id }), await fx.SaveAsync(new PaymentType { Name = "Card", OfficeId = office.Id }));
        UpdateDoctorFeeDto Fee(int doctorId) => new() { DoctorId = doctorId, Payments = [new() { BankId = bank.Id, PaymentTypeId = card.Id, Amount = 100_000 }], DoneServices = [new() { DoneServiceId = done.Id, PaidAmount = 100_000 }] };

        using var scope = fx.Scope(officeId: office.Id);
        var edit = Fee(second.Id);
        // The fee is created for the first doctor, and the edit built above then names the second
        // doctor for the same fee Id.
        edit.Id = (await scope.ServiceProvider.GetRequiredService<IDoctorFeeService>().CreateAsync(Fee(first.Id))).Id;
        using (var other = fx.Scope(officeId: office.Id))
            await other.ServiceProvider.GetRequiredService<IDoctorFeeService>().UpdateAsync(edit);

        // Ordering by doctor Id puts the first-saved doctor first. Its paid amount is back to 0,
        // and the second doctor's share now holds the 100,000.
        Assert.Equal([0L, 100_000L], await fx.Context(scope).DoneServiceUsers.AsNoTracking().Where(x => x.DoneServiceId == done.Id).OrderBy(x => x.DoctorId).Select(x => x.PaidToUserAmount).ToListAsync());
    }
}
