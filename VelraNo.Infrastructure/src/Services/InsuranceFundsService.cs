/*
 * Creates, edits, deletes and lists insurance fund rows through the shared EF Core context.
 * AutoMapper turns request DTOs into InsuranceFunds entities and turns entities into response
 * DTOs. Each write method checks its input, changes tracked entities and commits with one
 * SaveChangesAsync call, so each call is its own unit of work. A new fund must reference an
 * existing insurance, and a delete the database rejects is reported as a BadRequestException.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.InsuranceFunds;
using VelraNo.Application.DTOs.Responses.InsuranceFunds;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Helpers;
namespace VelraNo.Infrastructure.Services
{
    public class InsuranceFundsService : IInsuranceFundsService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;

        public InsuranceFundsService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        public async Task<InsuranceFunds> AddAsync(AddInsuranceFundDto addInsuranceFundDto)
        {
            Ensure.ArgumentNotNull(addInsuranceFundDto, nameof(addInsuranceFundDto));
            // AllAsync is true when no insurance has the given id, which includes an empty table;
            // for example, ids {1, 2} with InsuranceId 3 lead to the exception.
            if (await _context.Insurances.AllAsync((x) => x.Id != addInsuranceFundDto.InsuranceId))
            {
                throw new BadRequestException("کد بیمه صحیح نمی باشد");
            }
            var data = _mapper.Map<InsuranceFunds>(addInsuranceFundDto);
            await _context.InsuranceFunds.AddAsync(data);
            await _context.SaveChangesAsync();
            // The returned object is the tracked entity, so after the save it carries any key the
            // database generated.
            return data;
        }

        public async Task UpdateAsync(UpdateInsuranceFundDto updateInsuranceFundDto)
        {
            Ensure.ArgumentNotNull(updateInsuranceFundDto, nameof(updateInsuranceFundDto));
            var existingEntity = await _context.InsuranceFunds.FindAsync(updateInsuranceFundDto.Id);
            if (existingEntity is null)
            {
                throw new BadRequestException("اطلاعات درخواستی جهت ویرایش یافت نشد");
            }
            // Copies the DTO onto the tracked entity in place, so SaveChangesAsync writes only the
            // properties that changed.
            _mapper.Map(updateInsuranceFundDto, existingEntity);
            await _context.SaveChangesAsync();
        }

        public async Task DeleteAsync(int id)
        {
            var existingEntity = await _context.InsuranceFunds.FindAsync(id);
            if (existingEntity is null)
            {
                throw new BadRequestException("اطلاعات درخواستی جهت ویرایش یافت نشد");
            }
            _context.InsuranceFunds.Remove(existingEntity);
            // Any failure while saving is turned into the same "in use" BadRequestException, and
            // the original exception is not passed on.
            try
            {
                await _context.SaveChangesAsync();
            }
            catch
            {
                throw new BadRequestException("اطلاعات این صندوق در برنامه استفاده شده است و قابل حذف نمی باشد");
            }

        }
        public async Task<IEnumerable<GetInsuranceFundsResponse>> GetAsync(int insuranceId)
        {
            // Include loads each fund's Insurance so the mapping can use it; an unknown
            // insuranceId yields an empty list.
            var data = _mapper.Map<IEnumerable<GetInsuranceFundsResponse>>(
            await _context.InsuranceFunds.Include(x => x.Insurance).Where(x => x.InsuranceId == insuranceId).ToListAsync());
            return data;
        }
        public async Task<bool> IsExistAsync(int insuranceFundsId)
        {
            return await _context.InsuranceFunds.AnyAsync(x => x.Id == insuranceFundsId);
        }
    }
}
