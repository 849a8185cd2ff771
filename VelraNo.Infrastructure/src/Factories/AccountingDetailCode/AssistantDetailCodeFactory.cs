using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode
{
    internal class AssistantDetailCodeFactory : IDetailCodeGeneratorFactory
    {
        #region Constructor

        private readonly ApplicationDbContext _context;

        public AssistantDetailCodeFactory(ApplicationDbContext context)
        {
            _context = context;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns at most one new, unsaved code for the assistant in the given clinic and office.
        /// </summary>
        public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
        {

            // Only users holding the assistant user type match; a user id that exists without that
            // type is treated as missing and throws.
            var user = await _context.Users.Where(x => x.Id == id && x.UserTypes.Any(t => (int)t.UserTypeId == (int)AppUserType.Assistant))
                .Select(x => new { x.FirstName, x.LastName }).FirstOrDefaultAsync();
            if (user == null)
            {
                throw new BadRequestException($"اطلاعات دستیار با کد {id} جهت ایجاد کد های حسابداری یافت نشد");
            }

            // The duplicate check matches user, clinic and office together, and only auto-added
            // rows count, so a manually created code for the same assistant does not block a new
            // one.
            var perviouseCode = await _context.AccountingObjects.AnyAsync(x => x.UserId == (int?)id && x.AutoAdded == true && x.ClinicId == baseCenterDto.ClinicId && x.OfficeId == baseCenterDto.OfficeId);

            if (perviouseCode)
            {
                // An empty list, not null, means nothing needs adding, so callers can iterate the
                // result without a null check.
                return new List<AccountingObject>();
            }

            return new List<AccountingObject>()
                    {
                            new AccountingObject()
                            {
                                UserId = id,
                                ClinicId = baseCenterDto.ClinicId,
                                OfficeId = baseCenterDto.OfficeId,
                                AutoAdded = true,
                                Name = user.FirstName + " " + user.LastName,
                                SubsidiaryAccounts = new int[] { AccountingHelper.GetAccountingObjectDefaultSubsidiaryId(AccountingObjectType.Assistant) }
                            }
                    };

        }


        #endregion
    }
}
