/*
 * Answers whether an external doctor with the given id exists among the rows left after
 * FilterCenter narrows the set by the caller's center info. No entity is loaded.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class ExternalDoctorRepository(ApplicationDbContext context) : IExternalDoctorRepository
{
    public async Task<bool> IsExist(int id, BaseCenterDto centerInfo)
    {
        return await context.ExternalDoctors.FilterCenter(centerInfo).AnyAsync(x => x.Id == id);
    }
}
