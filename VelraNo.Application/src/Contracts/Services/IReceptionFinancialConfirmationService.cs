/*
 * Declares separate creator and accountant confirmations for reception finances, plus reading
 * confirmation details for one creator on one date.
 */
using VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;

namespace VelraNo.Application.Contracts.Services;

public interface IReceptionFinancialConfirmationService
{
    Task CreatorConfirmationAsync(ReceptionFinancialConfirmationByCreatorRequest request);

    Task<GetReceptionFinancialConfirmationDetailResponse> GetConfirmationDetailsAsync(DateOnly forDate, int creatorId);

    Task AccountantConfirmationAsync(ReceptionFinancialConfirmationByAccountantRequest request);
}
