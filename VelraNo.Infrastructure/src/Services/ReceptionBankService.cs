/*
 * Manages which of a center's banks appear at reception. ToggleAsync loads one bank by id within a
 * center, flips its ShowInReception flag and saves it. GetReceptionBankAsync reads the banks shown
 * at reception and maps them to response objects. Both narrow their bank queries with FilterCenter
 * and work through the injected ApplicationDbContext.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Responses.Bank;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services
{
    public class ReceptionBankService : IReceptionBankService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;
        private readonly ICenterService _centerService;

        public ReceptionBankService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
        {
            _context = context;
            _mapper = mapper;
            _centerService = centerService;
        }

        public async Task ToggleAsync(int bankId, BaseCenterDto centerDto = null)
        {
            // When no center is passed, the center is taken from ICenterService instead.
            var centerId = centerDto ?? _centerService.GetCenterId();
            var bank = await _context.Banks.FilterCenter(centerId)
                                    .FirstOrDefaultAsync(x => x.Id == bankId);
            // A bank id outside the resolved center is reported the same way as an unknown id.
            if (bank is null)
            {
                throw new BadRequestException("اطلاعات بانک یافت نشد");
            }

            // The query was tracked, so SaveChangesAsync writes this change; a second call
            // restores the original value.
            bank.ShowInReception = !bank.ShowInReception;

            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<ReceptionBankForResponse>> GetReceptionBankAsync(BaseCenterDto dto)
        {
            Ensure.ArgumentNotNull(dto, nameof(dto));

            var centerId = _centerService.GetCenterId();

            // Only banks shown at reception and tied to neither an assistant nor a doctor qualify.
            // Their PosDevices are loaded for the mapping, and tracking is off because nothing is
            // saved.
            var bankAccount = await _context.Banks.FilterCenter(centerId)
                                                  .Where(x => x.ShowInReception &&
                                                              x.AssistantId == null &&
                                                              x.DoctorId == null)
                                                  .Include(x => x.PosDevices)
                                                  .AsNoTracking()
                                                  .ToListAsync();

            var result = _mapper.Map<IEnumerable<ReceptionBankForResponse>>(bankAccount);
            return result;
        }
    }
}
