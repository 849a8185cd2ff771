/*
 * Records a user's daily financial confirmation of their own receptions and the banks involved,
 * then lets a second user add an accountant decision to it. Every query is scoped by the center id
 * taken from the center service, so a user never reads or changes another center's data. The
 * creator call checks that the user has no confirmation for that date yet, and that the banks and
 * receptions belong to the center. It also checks that every found reception is the user's own and
 * falls on the requested date, then saves one confirmation row. The detail and accountant calls
 * both find that row by creator id and date, so they need the creator call to have run first.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services
{
    public class ReceptionFinancialConfirmationService : IReceptionFinancialConfirmationService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IUserService _userService;
        private readonly ICenterService _centerService;
        private readonly IMapper _mapper;


        public ReceptionFinancialConfirmationService(ApplicationDbContext context, IUserService userService, ICenterService centerService, IMapper mapper)
        {
            _context = context;
            _userService = userService;
            _centerService = centerService;
            _mapper = mapper;
        }

        public async Task CreatorConfirmationAsync(ReceptionFinancialConfirmationByCreatorRequest request)
        {
            var centerDto = _centerService.GetCenterId();
            var currentUserId = _userService.CurrentUserId();

            // A user may hold only one confirmation per date in a center, so a second submission
            // for the same date is rejected before any other validation runs.
            var isAlreadyConfirmedInThisDate = await _context
                .ReceptionFinancialConfirmations
                .FilterCenter(centerDto)
                .AnyAsync(x => x.CreatorConfirmerId == currentUserId && x.ForDate == request.ForDate);

            if (isAlreadyConfirmedInThisDate)
                throw new BadRequestException("برای این تاریخ قبلا تاییدیه به ثبت رسیده است جهت ثبت مجدد اقدام به حذف آن نمایید");


            #region CheckAccounts

            // Distinct keeps the id list short. The Except below then reports each missing id only
            // once.
            var bankIds = request.Banks.Select(x => x.BankId).Distinct();

            var bankResult = await _context.Banks
                .FilterCenter(centerDto)
                .Where(x => bankIds.Contains(x.Id))
                .Select(x => x.Id)
                .ToListAsync();

            // Request ids with no matching bank in this center are reported together. For example,
            // a request for 3 and 5 where only 3 exists throws with 5.
            var invalidBankIds = bankIds.Except(bankResult).ToList();
            if (invalidBankIds.Any())
                throw new BadRequestException($"کد صندوق {string.Join(',', invalidBankIds)} صحیح نمی باشد");

            #endregion


            #region CheckReceptions

            var receptionIds = request.Receptions.Select(x => x.ReceptionId).Distinct();
            var receptionResult = await _context.Receptions
                .FilterCenter(centerDto)
                .Where(x => receptionIds.Contains(x.Id))
                .Select(x => new
                {
                    x.Id,
                    x.CreatorId,
                    x.ReceptionDate,

                })
                .ToListAsync();

            // Only receptions actually found in the center pass on to the checks below and into
            // the saved details.
            if (!receptionResult.Any())
                throw new BadRequestException("اطلاعات پذیرش ها یافت نشد");

            if (receptionResult.Any(x => x.CreatorId != currentUserId))
                throw new BadRequestException("تنها پذیرش هایی که توسط شما ثبت شده است قابل تایید می باشد");

            // The reception timestamp goes through ToDateOnly so it can be compared with the
            // requested DateOnly.
            if (receptionResult.Any(x => x.ReceptionDate.ToDateOnly() != request.ForDate))
                throw new BadRequestException("تنها پذیرش های تاریخ درخواستی قابل  تایید می باشند");

            #endregion


            // Bank entries are copied straight from the request, while reception details are built
            // from the ids found in the database.
            var entity = new ReceptionFinancialConfirmation()
            {
                ForDate = request.ForDate,
                Banks = request.Banks.ToList(),
                Receptions = receptionResult.Select(x => new CreatorReceptionConfirmationDetail()
                {
                    ReceptionId = x.Id
                }).ToList()
            };
            // The center must be stamped on the new row so that later center-filtered lookups can
            // find it.
            entity.SetCenter(centerDto);

            entity.CreatorConfirmerId = currentUserId;

            _context.ReceptionFinancialConfirmations.Add(entity);
            await _context.SaveChangesAsync();
        }







        /// <summary>
        /// Read-only lookup, so AsNoTracking is used. Receptions and Banks are included because the
        /// mapper fills the response from those collections.
        /// </summary>
        public async Task<GetReceptionFinancialConfirmationDetailResponse> GetConfirmationDetailsAsync(DateOnly forDate, int creatorId)
        {
            var centerDto = _centerService.GetCenterId();

            var entity = await _context.ReceptionFinancialConfirmations.AsNoTracking()
                .Include(x => x.Receptions)
                .Include(x => x.Banks)
                .FilterCenter(centerDto)
                .FirstOrDefaultAsync(x => x.CreatorConfirmerId == creatorId && x.ForDate == forDate);

            if (entity == null)
            {
                throw new BadRequestException("تاییدیه ای برای این تاریخ به ثبت نرسیده است");
            }

            var result = _mapper.Map<GetReceptionFinancialConfirmationDetailResponse>(entity);
            return result;
        }

        public async Task AccountantConfirmationAsync(ReceptionFinancialConfirmationByAccountantRequest request)
        {
            var centerDto = _centerService.GetCenterId();

            // The row is loaded with tracking so that the field assignments below are written by
            // SaveChangesAsync.
            var entity = await _context.ReceptionFinancialConfirmations
                .FilterCenter(centerDto)
                .FirstOrDefaultAsync(x => x.CreatorConfirmerId == request.CreatorId && x.ForDate == request.ForDate);

            if (entity == null)
            {
                throw new BadRequestException("تاییدیه ای برای این تاریخ به ثبت نرسیده است");
            }

            // The accountant is recorded as the calling user, not as a user id taken from the
            // request.
            entity.AccountantConfirmerId = _userService.CurrentUserId();
            // IsConfirmed and IsDeclined are copied from the request separately, and a later call
            // overwrites them along with the comment.
            entity.IsConfirmed = request.IsConfirmed;
            entity.IsDeclined = request.IsDeclined;
            entity.AccountantComment = request.AccountantComment;

            await _context.SaveChangesAsync();
        }
    }
}
