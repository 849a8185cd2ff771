using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode
{
    internal class BankDetailCodeFactory : IDetailCodeGeneratorFactory
    {
        #region Constructor

        private readonly ApplicationDbContext _context;

        public BankDetailCodeFactory(ApplicationDbContext context)
        {
            _context = context;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns at most one new, unsaved code; throws when the bank id is unknown.
        /// </summary>
        public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
        {

            // Only the name is selected because it is the only bank field the new code needs.
            var bank = await _context.Banks.Where(x => x.Id == id).Select(x => new { x.Name }).FirstOrDefaultAsync();
            if (bank == null)
            {
                throw new BadRequestException($"اطلاعات بانک  با کد {id} جهت ایجاد کد های حسابداری یافت نشد");
            }



            // Only auto-added codes for this bank in the same clinic and office count as existing;
            // manually added codes do not stop a new one.
            var perviouseCode = await _context.AccountingObjects.AnyAsync(x => x.BankId == (int?)id && x.AutoAdded == true && x.ClinicId == baseCenterDto.ClinicId && x.OfficeId == baseCenterDto.OfficeId);

            if (perviouseCode)
            {
                return new List<AccountingObject>();
            }


            return new List<AccountingObject>()
                    {
                            new AccountingObject()
                            {
                                // Unlike the assistant code, no subsidiary account is set here.
                                BankId = id,
                                ClinicId = baseCenterDto.ClinicId,
                                OfficeId = baseCenterDto.OfficeId,
                                AutoAdded = true,
                                Name = bank.Name
                            }
                    };

        }


        #endregion
    }
}
