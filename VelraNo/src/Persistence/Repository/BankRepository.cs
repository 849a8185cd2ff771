/*
 * Answers bank-account queries, most of them narrowed by FilterCenter with the caller's
 * BaseCenterDto. It covers existence checks by bank, doctor or assistant, lookup of a sharing-type
 * bank, and lists of accounts for sets of doctors and assistants. GetBankName alone skips the
 * center filter.
 */
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Repository;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository
{
    public class BankRepository(ApplicationDbContext context) : IBankRepository
    {
        /// <summary>
        /// Returns null when no bank matches, including when id is null, since the Id column never
        /// equals null.
        /// </summary>
        public async Task<string> GetBankName(int? id)
        {
            return await context.Banks.AsNoTracking()
                .Where(x => x.Id == id)
                .Select(x => x.Name)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The result is tracked. It is also null when FilterCenter excludes the bank.
        /// </summary>
        public async Task<Bank> GetBankWithBankAccountTypeSharing(int bankId, BaseCenterDto centerInfo)
        {
            return await context.Banks
                .FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == bankId && x.AccountTypeId == BankAccountType.Sharing); //اگر نوع حساب سهامی نباشد نال برگردانده می شود
        }

        public async Task<bool> IsExist(int bankId, BaseCenterDto centerInfo)
        {
            return await context.Banks
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.Id == bankId);
        }

        public async Task<bool> IsExistByDoctor(int doctorId, BaseCenterDto centerInfo)
        {
            return await context.Banks
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.DoctorId == doctorId);
        }

        public async Task<bool> IsExistByAssistant(int assistantId, BaseCenterDto centerInfo)
        {
            return await context.Banks
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.AssistantId == assistantId);
        }

        /// <summary>
        /// A bank is kept when its DoctorId is in doctorIds or its AssistantId is in assistantIds.
        /// For example, doctorIds [3] with an empty assistantIds returns the center's banks owned
        /// by doctor 3. The returned entities are tracked.
        /// </summary>
        public async Task<List<Bank>> GetBankAccounts(List<int> doctorIds, List<int> assistantIds, BaseCenterDto centerInfo)
        {
            return await context.Banks
                .FilterCenter(centerInfo)
                .Where(x => doctorIds.Any(d => d == x.DoctorId)
                || assistantIds.Any(a => a == x.AssistantId))
                .ToListAsync();
        }
    }
}
