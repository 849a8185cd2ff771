/*
 * Checks the Salamat consumption sizes per drug format without and with a doctor id. Without one,
 * format "s" keeps its list order. With one, sizes that doctor prescribed under insurer 11 move to
 * the front of that format's list. The service is cast to SalamatParameterService to reach
 * GetConsummationSize.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The Salamat consumption sizes per drug format, a doctor's own sizes first.</summary>
[Collection("ExternalServices")]
public class SalamatConsummationSizeTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task A_doctors_sizes_under_salamat_come_first_in_their_format_and_others_keep_the_list_order()
    {
        var context = fx.Get<ApplicationDbContext>();
        foreach (var id in new[] { 7, 11 })
            if (await context.Insurances.FindAsync(id) == null)
                context.Add(new Insurance { Id = id, Name = $"insurer {id}", CenterCode = id.ToString() });
        var user = new User { FirstName = "Dr", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
        var doctor = new Doctor { User = user, MedicalSystemCode = "6", Expertise = new Expertise { Title = "e" } };
        var reception = new Reception
        {
            Doctor = doctor, Patient = new Patient { User = user }, Creator = user, ReceptionDate = DateTime.Now,
            Clinic = new Clinic { Name = "sizes", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } }
        };
        // One drug of format "s" under each insurer: "5 ml" under 11 and "10 ml" under 7.
        context.AddRange(new PrescribedDrug { Reception = reception, InsuranceId = 11, Format = "s", Consumption = "5 ml" },
            new PrescribedDrug { Reception = reception, InsuranceId = 7, Format = "s", Consumption = "10 ml" });
        await context.SaveChangesAsync();
        // Public job of the class, beside the contract's GetConsummationSizeV2.
        var salamat = (SalamatParameterService)fx.Get<ISalamatParameterService>();

        // Without a doctor id, format "s" starts with "1 ml".
        Assert.Equal("1 ml", (await salamat.GetConsummationSize()).Single(x => x.Key == "s").Value.First());
        var sizes = (await salamat.GetConsummationSize(doctor.Id)).Single(x => x.Key == "s").Value.ToList();
        // Traced ranking: "5 ml" from insurer 11 leads, then the list goes on with "1 ml" and "1.5
        // ml". "10 ml", prescribed under insurer 7, is not moved up.
        Assert.Equal(["5 ml", "1 ml", "1.5 ml"], sizes.Take(3));
    }
}
