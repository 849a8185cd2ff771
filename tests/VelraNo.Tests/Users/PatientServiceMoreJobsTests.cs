/*
 * Covers two IPatientService jobs on seeded rows: merging patients that share a national code in
 * clinic 25, and listing the bank transactions tied to a patient's receptions in the scope's
 * clinic. The merge test first makes sure clinic 25 exists and that the Postgres id sequence has
 * moved past it. It then checks that the surviving patient combines fields from both duplicates.
 * The history test checks that transactions on another clinic's reception stay out, and that a
 * clinic with no receptions yields an empty list.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

/// <summary>The patient jobs of PatientService.SmsExportAndMerge/.FinanceAndImport: merging duplicates and a patient's payments.</summary>
[Collection("Users")]
public class PatientServiceMoreJobsTests(UsersFixture fixture)
{
    [Fact]
    public async Task Duplicates_of_clinic_25_are_merged_into_one_patient_that_keeps_what_either_held()
    {
        // Clinic 25 is inserted only when missing, so a database that already holds it is reused.
        using (var setup = fixture.Scope())
            if (await fixture.Context(setup).Clinics.FindAsync(25) == null)
            {
                // The job works on clinic 25 only: made with that id, the id sequence then moved past it.
                fixture.Context(setup).Add(new Clinic { Id = 25, Name = "25", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } });
                await fixture.Context(setup).SaveChangesAsync();
                // setval moves the Clinics Id sequence to the highest Id; without it, a later
                // insert drawing from the sequence could get 25 again and hit a duplicate key.
                await fixture.Context(setup).Database.ExecuteSqlRawAsync("SELECT setval(pg_get_serial_sequence('\"Clinics\"', 'Id'), (SELECT MAX(\"Id\") FROM \"Clinics\"))");
            }
        // Ten hex characters of a new Guid give a fresh national code, so the query below picks up
        // only the two patients made here.
        var code = Guid.NewGuid().ToString("N")[..10];
        var first = await fixture.SaveAsync(new Patient { User = new User { NationalCode = code, FirstName = "Sara" }, Height = 170, DisableSmsNotifications = true });
        // The duplicates hold different fields: the first has first name, height and the SMS
        // opt-out, the second has last name and SMS phone.
        var second = await fixture.SaveAsync(new Patient { User = new User { NationalCode = code, LastName = "Karimi" }, SmsPhone = "09120000001" });
        foreach (var patient in new[] { first, second })
            await fixture.SaveAsync(new CenterPatient { PatientId = patient.Id, ClinicId = 25 });
        using var scope = fixture.Scope();

        // The job takes no arguments and must report true.
        Assert.True(await scope.ServiceProvider.GetRequiredService<IPatientService>().FixDupplicatePatientAsync());

        var saved = await fixture.Context(scope).Patients.AsNoTracking().Include(x => x.User).Where(x => x.User.NationalCode == code).ToListAsync();
        // Exactly one of the two stays undeleted; the other is soft-deleted together with its
        // user.
        var kept = Assert.Single(saved, x => !x.IsDelete);
        Assert.True(saved.Single(x => x.IsDelete).User.IsDelete);
        // The survivor holds height and first name from the first patient and SMS phone and last
        // name from the second, while the opt-out flag ends false though only the first set it.
        Assert.Equal((170d, "09120000001", "Sara", "Karimi", false), (kept.Height, kept.SmsPhone, kept.User.FirstName, kept.User.LastName, kept.DisableSmsNotifications));
    }

    [Fact]
    public async Task A_patients_financial_history_lists_the_bank_transactions_of_their_receptions_in_this_center()
    {
        var clinic = await fixture.ClinicAsync("history");
        var other = await fixture.ClinicAsync("history elsewhere");
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", ClinicId = clinic.Id });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Nima" } });
        // Local factory: one transaction of the given type and amount at the clinic's bank, tied
        // to a single reception.
        BankTransaction Paid(int receptionId, BankTransactionType type, long amount) => new() { BankId = bank.Id, Amount = amount, Type = type, ClinicId = clinic.Id, TransactionDate = DateTime.Today, ReceptionIds = [new BankTransactionReceptionId { ReceptionId = receptionId }] };
        var here = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id });
        var elsewhere = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = other.Id });
        // Deposit 300 and withdraw 50 on the reception here; deposit 900 on the reception in the
        // other clinic.
        foreach (var paid in new[] { Paid(here.Id, BankTransactionType.Deposit, 300), Paid(here.Id, BankTransactionType.Withdraw, 50), Paid(elsewhere.Id, BankTransactionType.Deposit, 900) })
            await fixture.SaveAsync(paid);
        using var scope = fixture.Scope(patient.UserId, clinic.Id);
        var history = scope.ServiceProvider.GetRequiredService<IPatientService>();

        var page = await history.GetPatientFinancialHistoryAsync(new GetPatientFinancialHistoryRequest { PatientId = patient.Id, PageNumber = 1, PageSize = 10 });

        // Only the two transactions of this clinic's reception appear and 900 stays out; Deposit
        // maps to Cash and Withdraw to Return, each with its own service title. Pay is a string,
        // so ordering by length puts "300" (3 chars) before "50" (2) whatever order the page uses.
        Assert.Equal([("300", "Cash", "Melli", "واریز"), ("50", "Return", "Melli", "برداشت")], page.List.Select(x => (x.Pay, x.VoucherType, x.BankTitle, x.ServiceTitle)).OrderByDescending(x => x.Item1.Length));
        using var emptyScope = fixture.Scope(patient.UserId, (await fixture.ClinicAsync("no receptions")).Id);
        // A clinic where the patient has no receptions yields no rows; '?? []' accepts a null List
        // as well as an empty one.
        Assert.Empty((await emptyScope.ServiceProvider.GetRequiredService<IPatientService>().GetPatientFinancialHistoryAsync(new GetPatientFinancialHistoryRequest { PatientId = patient.Id, PageNumber = 1, PageSize = 10 })).List ?? []);
    }
}
