/*
 * Manages the subsidy rows that belong to an insurance fund. AutoMapper converts request DTOs to
 * InsuranceFundsSubsidies entities and entities to response DTOs, and each write ends in one
 * SaveChangesAsync on the shared context. A subsidy can only be added for a fund that exists, and
 * updates are applied onto the tracked row. A delete the database refuses is reported as a
 * BadRequestException instead of the raw save error.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.InsuranceFundsSubsidy;
using VelraNo.Application.DTOs.Responses.InsuranceFundsSubsidy;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Helpers;

namespace VelraNo.Infrastructure.Services
{
    public class InsuranceFundsSubsidyService : IInsuranceFundsSubsidyService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;

        public InsuranceFundsSubsidyService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        public async Task<InsuranceFundsSubsidies> AddAsync(AddInsuranceFundsSubsidyDto addInsuranceFundDto)
        {
            Ensure.ArgumentNotNull(addInsuranceFundDto, nameof(addInsuranceFundDto));
            // Throws when no fund has the given InsuranceFundsId, which also covers an empty
            // InsuranceFunds table.
            if (await _context.InsuranceFunds.AllAsync((x) => x.Id != addInsuranceFundDto.InsuranceFundsId)) 
            {
                throw new BadRequestException("کد صندوق صحیح نمی باشد");
            }
            var data = _mapper.Map<InsuranceFundsSubsidies>(addInsuranceFundDto);
            await _context.InsuranceFundsSubsidies.AddAsync(data);
            await _context.SaveChangesAsync();
            return data;
        }

        public async Task UpdateAsync(UpdateInsuranceFundsSubsidyDto updateInsuranceFunds)
        {
            Ensure.ArgumentNotNull(updateInsuranceFunds, nameof(updateInsuranceFunds));
            // FindAsync looks up by primary key and returns an instance the context already
            // tracks, if there is one; otherwise it queries the database.
            var existingEntity = await _context.InsuranceFundsSubsidies.FindAsync(updateInsuranceFunds.Id);
            if (existingEntity is null)
            {
                throw new BadRequestException("اطلاعات درخواستی جهت ویرایش یافت نشد");
            }
            _mapper.Map(updateInsuranceFunds, existingEntity);
            await _context.SaveChangesAsync();
        }

        public async Task DeleteAsync(int id)
        {
            var existingEntity = await _context.InsuranceFundsSubsidies.FindAsync(id);
            if (existingEntity is null)
            {
                throw new BadRequestException("اطلاعات درخواستی جهت ویرایش یافت نشد");
            }
            _context.InsuranceFundsSubsidies.Remove(existingEntity);
            // The catch takes every exception from the save, so an unreachable database is
            // reported with the same "in use" message as a refused delete.
            try
            {
                await _context.SaveChangesAsync();
            }
            catch 
            {
                throw new BadRequestException("اطلاعات این یارانه در برنامه استفاده شده است و قابل حذف نمی باشد");
            }
            
        }
        public async Task<IEnumerable<GetInsuranceFundsSubsidyResponse>> GetAsync(int insuranceFundId)
        {
            // Returns only the subsidies of the given fund, with no related data loaded; a fund
            // that has none gives an empty list.
            var data = _mapper.Map<IEnumerable<GetInsuranceFundsSubsidyResponse>>(
            await _context.InsuranceFundsSubsidies.Where(x => x.InsuranceFundsId == insuranceFundId).ToListAsync());
            return data;
        }
    }
}
