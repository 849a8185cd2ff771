/*
 * Reads a department's type by its id.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Persistence.Repository;


public class DepartmentRepository(ApplicationDbContext context) : IDepartmentRepository
{
    /// <summary>
    /// A missing row yields default(DepartmentType), which looks the same as a department whose
    /// type has that value.
    /// </summary>
    public async Task<DepartmentType> GryDepartmentType(int? id)
        => await context.Departments
            .Where(x => x.Id == id)
            .Select(x => x.Type)
            .FirstOrDefaultAsync();
}
