/*
 * Answers bank questions within a center: a name from an optional id, one bank with its sharing
 * account type (possibly null), existence checks by bank, doctor or assistant, and the accounts of
 * several doctors and assistants at once.
 */
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IBankRepository
{
    Task<string> GetBankName(int? id);
    Task<Bank?> GetBankWithBankAccountTypeSharing(int bankId, BaseCenterDto centerInfo);
    Task<bool> IsExist(int bankId, BaseCenterDto centerInfo);
    Task<bool> IsExistByDoctor(int doctorId, BaseCenterDto centerInfo);
    Task<bool> IsExistByAssistant(int assistantId, BaseCenterDto centerInfo);
    Task<List<Bank>> GetBankAccounts(List<int> doctorIds, List<int> assistantIds, BaseCenterDto centerInfo);
}
