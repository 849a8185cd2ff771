/*
 * Finds one warehouse stock row for a material in a given clinic and office, matched through its
 * warehouse's department, using the injected EF Core context.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class WareHouseMaterialRepository : IWareHouseMaterialRepository
{
    private readonly ApplicationDbContext _context;

    public WareHouseMaterialRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<WareHouseMaterials?> GetSpecificItem(int? materialId, int? officeId, int? clinicId) =>
        await _context.WareHouseMaterials
            .FirstOrDefaultAsync(x => x.MaterialId == materialId && x.Warehouse.Department.ClinicId == clinicId &&
                                      x.Warehouse.Department.OfficeId == officeId);
}
