/*
 * Declares toggling a bank by id and listing reception banks for a center.
 */
using VelraNo.Application.DTOs.Responses.Bank;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IReceptionBankService
{
    /// <summary>
    /// centerDto defaults to null.
    /// </summary>
    Task ToggleAsync(int bankId, BaseCenterDto? centerDto = null);

    Task<IEnumerable<ReceptionBankForResponse>> GetReceptionBankAsync(BaseCenterDto dto);
}
