/*
 * Reads insurance records for filtering and lookup and never writes to the context. Queries are
 * built as IQueryable and run once at the end, with optional name and id filters that combine with
 * AND. The select-list path gets the current center from ICenterService and costs two queries: one
 * for insurance ids from contracts and one for the insurances themselves.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    public class InsuranceService : IInsuranceService, IScopedDependency
    {
        private ApplicationDbContext _context;
        private ICenterService _centerService;
        private IMapper _mapper;

        public InsuranceService(ApplicationDbContext context,ICenterService centerService,IMapper mapper)
        {
            _context = context;
            _centerService = centerService;
            _mapper = mapper;
        }

        public async Task<IEnumerable<GetInsuranceListResponse>> GetInsurancesAsync(string name, int? id = null)
        {
            var query = _context.Insurances.AsNoTracking();
            // A null or empty name adds no filter; a name of "Ta" matches any insurance whose Name
            // contains "Ta" anywhere.
            if (!string.IsNullOrEmpty(name))
            {
                query = query.Where(x => x.Name.Contains(name));
            }

            if (id.HasValue)
            {
                query = query.Where(x => x.Id == id);
            }
            
            var data = _mapper.Map<IEnumerable<GetInsuranceListResponse>>(await query.ToListAsync());

            return data;
        }

        public async Task<int> GetIdByName(string name)
        {
            var query = _context.Insurances.Where(x => x.Name == name);
            // Count and FirstOrDefault run as two separate synchronous queries. When several
            // insurances share the name, the first returned row's Id is used; when none match, the
            // method returns 1.
            if (query.Count() > 0)
            {
                return query.FirstOrDefault().Id;
            }
            return 1;
        }

        public async Task<bool> IsInsuranceExists(int insuranceId)
        {
            return await _context.Insurances.AsNoTracking().AnyAsync(x => x.Id == insuranceId);

        }

        public async Task<IEnumerable<GetInsuranceListResponse>> GetSelectListAsync(string name, int? id = null)
        {
            var centerId = _centerService.GetCenterId();
            // Only contracts that have a non-null InsuranceId and are active and not deleted
            // count; Distinct keeps each insurance id once even when there are many contracts.
            var insuranceIds = await _context.InsuranceContracts.FilterCenter(centerId)
                .Where(x=>x.InsuranceId != null && x.IsDelete == false && x.IsActive == true)
                .Select(x=>x.InsuranceId.Value).Distinct()
                .ToListAsync();
            // The in-memory id list becomes a set filter in the query, so an empty list returns no
            // insurances.
            var query = _context.Insurances.Where(x=>insuranceIds.Contains(x.Id)).AsNoTracking();
            if (!string.IsNullOrEmpty(name))
            {
                query = query.Where(x => x.Name.Contains(name));
            }

            if (id.HasValue)
            {
                query = query.Where(x => x.Id == id);
            }

            var data = _mapper.Map<IEnumerable<GetInsuranceListResponse>>(await query.ToListAsync());

            return data;
        }
    }
}
