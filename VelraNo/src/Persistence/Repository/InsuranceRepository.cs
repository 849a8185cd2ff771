/*
 * Checks whether an insurance with the given id exists. The check runs as a single existence query
 * and loads no row.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class InsuranceRepository(ApplicationDbContext context) : IInsuranceRepository
{
    public async Task<bool> IsExist(int id)
    {
        return await context.Insurances.AnyAsync(x=>x.Id == id);
    }
}
