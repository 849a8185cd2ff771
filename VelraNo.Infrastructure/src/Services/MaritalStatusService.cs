/*
 * Answers whether a marital status id exists, using a single read-only existence query against the
 * database.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    public class MaritalStatusService : IMaritalStatusService, ITransientDependency
    {
        private readonly ApplicationDbContext _context;
        public MaritalStatusService(ApplicationDbContext context)
        {
            _context = context;
        }
        /// <summary>
        /// AsNoTracking keeps the change tracker out of the read, and AnyAsync runs an existence
        /// query without loading the row.
        /// </summary>
        public async Task<bool> IsExistAsync(int maritalStatusId)
        {
            return await _context.MaritalStatus.AsNoTracking().AnyAsync(x => x.Id == maritalStatusId);
        }
    }
}
