/*
 * Looks up insurance contracts by id, either loading the entity or only checking whether a row
 * exists.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class InsuranceContractsRepository(ApplicationDbContext context) : IInsuranceContractsRepository
{
    public async Task<InsuranceContract> FindById(int id)
    {
        // FindAsync returns an entity already tracked by this context without querying, and null
        // when no row has the id.
        return await context.InsuranceContracts.FindAsync(id);
    }

    public async Task<bool> IsExist(int id)
    {
        return await context.InsuranceContracts.AnyAsync(x => x.Id == id);
    }
}
