/*
 * Searches doctors with EF Core for reception lookups scoped to one clinic and office. IsExist
 * only checks whether a doctor id exists. GetDoctorsAsync builds a single query: a center filter,
 * then an optional text filter, then an ordered projection that is cut to five rows.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class DoctorRepository : IDoctorRepository
{
    private readonly ApplicationDbContext _context;

    public DoctorRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<bool> IsExist(int id)
    {
        var result = await _context.Doctors.AnyAsync(x => x.Id == id);
        return result;
    }

    public async Task<List<GetReceptionProviderModel>> GetDoctorsAsync(string query,BaseCenterDto centerInfo)
    {
        // A doctor qualifies only through a department link in this clinic and office whose
        // IsDelete is false.
        var q = _context.Doctors.Where(x => x.DoctorDepartments.Any(d => d.Department.ClinicId == centerInfo.ClinicId && d.Department.OfficeId == centerInfo.OfficeId && d.IsDelete == false));

        if (!string.IsNullOrWhiteSpace(query))
        {
            // The text matches part of the first or last name, or exactly equals the string form
            // of a custom id held for this same center.
            q = q.Where(x =>
                x.User.FirstName.Contains(query) || x.User.LastName.Contains(query) ||
                x.CustomDoctorIds.Any(c => c.ClinicId == centerInfo.ClinicId &&
                                           c.OfficeId == centerInfo.OfficeId &&
                                           c.CustomId.ToString() == query));
        }
        
        // Ordering by Id before Take(5) returns the same five doctors for the same data.
        return await q
            .OrderBy(x => x.Id)
            .Select(x => new GetReceptionProviderModel
                (
                    x.Id,
                    x.CustomDoctorIds.FirstOrDefault(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId)!.CustomId,
                    x.User.FirstName + " " + x.User.LastName,
                    'd'
                )
            )
            .Take(5).ToListAsync();
    }

}
