using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Bank;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Bank;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Exceptions;
using VelraNo.Services.Dto.Requests;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// Bank CRUD scoped to the caller's center, plus option lists built from the bank enums. Every
    /// read and write of existing banks goes through FilterCenter with the center from
    /// ICenterService, so a bank outside the current center is treated as not found.
    /// </summary>
    public class BankService : IBankService, IScopedDependency
    {
        private ApplicationDbContext _context;
        private IMapper _mapper;
        public BankService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
        {
            _context = context;
            _mapper = mapper;
			_centerService = centerService;
		}

		private readonly ICenterService _centerService;


		/// <summary>
		/// When useTransaction is false, no transaction is opened here and the insert relies on
		/// whatever transaction the caller already holds on the same context.
		/// </summary>
		public async Task<Bank> AddAsync(BankDto creBankDto, bool useTransaction = true)
        {
            Ensure.ArgumentNotNull(creBankDto, nameof(creBankDto));
            var centerInfo = _centerService.GetCenterId();
            // Validation checks OwnerId against the owner type sent in the DTO, but the stored
            // OwnerType is replaced below by a value derived from the center.
            await ValidateBank(creBankDto);

            Bank bank = _mapper.Map<Bank>(creBankDto);
			bank.SetCenter(centerInfo);
			// A center with a ClinicId yields ClinicBanks; any other center yields OfficineBanks,
			// whatever the DTO asked for.
			bank.OwnerType = centerInfo.ClinicId.HasValue ? BankOwnerType.ClinicBanks : BankOwnerType.OfficineBanks;
            Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction transaction = null;
            if (useTransaction)
            {
                transaction = await _context.Database.BeginTransactionAsync();
            }
            // Keeps at most one online-payment bank per scope: every bank in this center with the
            // same clinic, office, organization, state and city ids has its flag cleared. The new
            // bank is not added yet, so it is not in this query. These tracked changes are written
            // by the same SaveChangesAsync as the insert.
            if (creBankDto.IsOnlinePayment)
            {
                (await _context.Banks.FilterCenter(centerInfo).Where(x => x.ClinicId == creBankDto.ClinicId && x.OfficeId == creBankDto.OfficeId &&
                x.OrganizationId == creBankDto.OrganizationId && x.StateId == creBankDto.StateId && x.CityId == creBankDto.CityId)
                    .ToListAsync()).ForEach(item => item.IsOnlinePayment = false);
            }


            await _context.Banks.AddAsync(bank);
            await _context.SaveChangesAsync();
            // Commit only happens for a transaction opened here; a caller-owned transaction is
            // left to the caller.
            if (transaction != null)
            {
                await transaction.CommitAsync();
                await transaction.DisposeAsync();
            }
            return bank;
        }
        public async Task UpdateAsync(BankDto editBankDto)
        {
            Ensure.ArgumentNotNull(editBankDto, nameof(editBankDto));
            // Validation runs before the lookup, so a bad owner id is reported even when the bank
            // id does not exist.
            await ValidateBank(editBankDto);

            var centerInfo = _centerService.GetCenterId();
			Bank bank = await _context.Banks.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == editBankDto.Id);
            if (bank == null)
            {
                throw new BadRequestException("اطلاعات بانک یافت نشد");
            }
			if (editBankDto.IsOnlinePayment)
			{
				(await _context.Banks.FilterCenter(centerInfo).Where(x => x.ClinicId == editBankDto.ClinicId && x.OfficeId == editBankDto.OfficeId &&
				x.OrganizationId == editBankDto.OrganizationId && x.StateId == editBankDto.StateId && x.CityId == editBankDto.CityId &&
				x.Id != editBankDto.Id)
					.ToListAsync()).ForEach(item => item.IsOnlinePayment = false);
			}

			// Maps onto the tracked entity, so SaveChangesAsync issues an update rather than an
			// insert.
			_mapper.Map(editBankDto, bank);
			// SetCenter and the owner type are applied after mapping, so these are the last
			// assignments made to the entity before saving.
			bank.SetCenter(centerInfo);
			bank.OwnerType = centerInfo.ClinicId.HasValue ? BankOwnerType.ClinicBanks : BankOwnerType.OfficineBanks;

            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<BankForResponse>> GetBanksAsync(string name)
        {
            var centerInfo=  _centerService.GetCenterId();
            // Banks linked to an assistant or a doctor are left out of this list.
            var result = _context.Banks.FilterCenter(centerInfo)
                .Where(x => x.AssistantId == null && x.DoctorId == null)
                .AsQueryable();
            // A null or blank name means no name filter; otherwise banks whose name contains the
            // text are returned.
            if (!string.IsNullOrWhiteSpace(name))
            {
                result = result.Where(x => x.Name.Contains(name));
            }
            // AsNoTracking because the entities are only mapped to responses and never saved.
            return _mapper.Map<IEnumerable<BankForResponse>>(await result.AsNoTracking().ToListAsync());
        }

        public async Task<SingleBankForResponse> GetBankAsync(int id)
        {
			var centerInfo = _centerService.GetCenterId();
			Bank bank = await _context.Banks.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);
            if (bank == null)
            {
                throw new BadRequestException("اطلاعات بانک یافت نشد");
            }
            return _mapper.Map<SingleBankForResponse>(bank);
        }

        public async Task DeleteAsync(int id)
        {
			var centerInfo = _centerService.GetCenterId();
			Bank bank = await _context.Banks.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);
            if (bank == null)
            {
                throw new BadRequestException("اطلاعات بانک یافت نشد");
            }
            // Any exception thrown while removing or saving is replaced by a BadRequestException,
            // so the original cause is not passed on to the caller.
            try
            {
                _context.Banks.Remove(bank);
				await _context.SaveChangesAsync();
			}
            catch
            {
                throw new BadRequestException("اطلاعات این حساب در برنامه استفاده شده است و قابل حذف نمی باشد");
            }
        }

        /// <summary>
        /// Builds one entry per BankOwnerType value, with the numeric value as Id and its display
        /// name as Title. Cast&lt;int&gt; requires the enum to have an int underlying type.
        /// </summary>
        public IEnumerable<SelectListResponseDto> GetBanOwnerTypes()
        {
            return Enum.GetValues(typeof(BankOwnerType))
                .Cast<int>()
                .Select(p => new SelectListResponseDto
                {
                    Id = p,
                    Title = ((BankOwnerType)p).GetDisplayName()
                })
                .ToList();
        }
        public IEnumerable<SelectListResponseDto> GetAccountClassification()
        {
            return Enum.GetValues(typeof(BankAccountClassification))
                .Cast<int>()
                .Select(p => new SelectListResponseDto
                {
                    Id = p,
                    Title = ((BankAccountClassification)p).GetDisplayName()
                })
                .ToList();
        }
        /// <summary>
        /// Same pattern as the other enum lists, but returns SelectListItemDto instead of
        /// SelectListResponseDto.
        /// </summary>
        public IEnumerable<SelectListItemDto> GetAccountTypes()
        {
            return Enum.GetValues(typeof(BankAccountType))
                .Cast<int>()
                .Select(p => new SelectListItemDto
                {
                    Id = p,
                    Title = ((BankAccountType)p).GetDisplayName()
                })
                .ToList();
        }
        /// <summary>
        /// Checks that OwnerId exists in the table matching the owner type. Owner types without a
        /// case pass with no check.
        /// </summary>
        private async Task ValidateBank(BankDto bankDto)
        {
            switch (bankDto.OwnerType)
            {
                case BankOwnerType.ArganBanks:
                    if (!await _context.Organizations.AnyAsync(x => x.Id == bankDto.OwnerId))
                        throw new BadRequestException("کد ارگان وارد شده صحیح نمی باشد");

                    break;
                case BankOwnerType.StateBanks:
                    if (!await _context.States.AnyAsync(x => x.Id == bankDto.OwnerId))
                        throw new BadRequestException("کد استان وارد شده صحیح نمی باشد");

                    break;
                case BankOwnerType.CityBanks:
                    if (!await _context.Cities.AnyAsync(x => x.Id == bankDto.OwnerId))
                        throw new BadRequestException("کد شهر وارد شده صحیح نمی باشد");

                    break;
                case BankOwnerType.ClinicBanks:
                    if (!await _context.Clinics.AnyAsync(x => x.Id == bankDto.OwnerId))
                        throw new BadRequestException("کد کلینیک وارد شده صحیح نمی باشد");

                    break;
                case BankOwnerType.OfficineBanks :
                    if (!await _context.Offices.AnyAsync(x => x.Id == bankDto.OwnerId))
                        throw new BadRequestException("کد مطب وارد شده صحیح نمی باشد");

                    break;

            }
        }
    }
}
