/*
 * Seeds one doctor's prescriptions under two insurers. It then checks two things for the Salamat
 * and Tamin parameter services. Without a doctor id, each option list keeps its own order. With
 * the doctor's id, the options that doctor prescribed most come first, counting only prescriptions
 * under the list's own insurer. Entities are written through the ExternalServices fixture's
 * ApplicationDbContext, and the services come from the same fixture.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The insurers' option lists, ranked by what a doctor prescribed under that insurer.</summary>
[Collection("ExternalServices")]
public class ParameterServicesTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task A_doctors_most_used_options_come_first_counting_only_the_lists_own_insurer()
    {
        var context = fx.Get<ApplicationDbContext>();
        // Insurers 7 and 11 are added only when absent, because the collection shares one database
        // and another test seeds the same ids.
        foreach (var id in new[] { 7, 11 })
            if (await context.Insurances.FindAsync(id) == null)
                context.Add(new Insurance { Id = id, Name = $"insurer {id}", CenterCode = id.ToString() });
        // The national code is cut from a new Guid, so each run's user differs from rows other
        // tests left behind.
        var user = new User { FirstName = "Dr", LastName = "Nik", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
        var doctor = new Doctor { User = user, MedicalSystemCode = "5", Expertise = new Expertise { Title = "e" } };
        var reception = new Reception
        {
            Doctor = doctor, Patient = new Patient { User = user }, Creator = user, ReceptionDate = DateTime.Now,
            Clinic = new Clinic { Name = "rank", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } }
        };
        // Every drug hangs on the one reception, so all counts belong to this doctor.
        PrescribedDrug Drug(int insuranceId, string instruction, string consumption) =>
            new() { Reception = reception, InsuranceId = insuranceId, ConsumptionInstruction = instruction, Consumption = consumption };
        // Under insurer 11 the doctor has "Once a day" twice and "61"/"172" twice. Under insurer 7
        // the doctor has "62"/"171" once. Salamat therefore ranks "Once a day" first, while Tamin
        // ranks 62 and 171 first. The 61/172 entries lose despite two uses because they were made
        // under the other insurer.
        context.AddRange(Drug(11, "Once a day", null), Drug(11, "Once a day", null), Drug(7, "62", "171"), Drug(11, "61", "172"), Drug(11, "61", "172"));
        await context.SaveChangesAsync();

        var salamat = fx.Get<ISalamatParameterService>();
        Assert.Equal("Every two hours", (await salamat.GetConsummationInstructions()).First().Key);
        Assert.Equal("Once a day", (await salamat.GetConsummationInstructions(doctor.Id)).First().Key);
        // The size entry keyed "a" maps the given label to "0.5".
        Assert.Equal("0.5", salamat.GetConsummationSizeV2().Single(x => x.Key == "a").Value["نصف"]);
        // Para clinic type keys already come back in sorted order.
        Assert.Equal(salamat.GetParaClinicTypes().Select(x => x.Key).Order(), salamat.GetParaClinicTypes().Select(x => x.Key));

        var tamin = fx.Get<ITaminParameterService>();
        Assert.Equal(60, (await tamin.GetInstructions()).First().Key);
        Assert.Equal(62, (await tamin.GetInstructions(doctor.Id)).First().Key);
        Assert.Equal(170, (await tamin.GetNumberOfPeriods()).First().Key);
        Assert.Equal(171, (await tamin.GetNumberOfPeriods(doctor.Id)).First().Key);
        // Tamin's para clinic types begin with an entry whose key is empty.
        Assert.Equal(("", "همه"), (tamin.GetParaClinicTypes().First().Key, tamin.GetParaClinicTypes().First().Value));
        // Usages are not ranked: the doctor's id leaves the sequence unchanged.
        Assert.Equal(tamin.GetUsages(), tamin.GetUsages(doctor.Id));
    }
}
