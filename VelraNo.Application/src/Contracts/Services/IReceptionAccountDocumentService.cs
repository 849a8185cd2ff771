/*
 * Declares creating, re-creating, revoking and deleting accounting documents for receptions,
 * either one reception at a time or consolidated over a list.
 */
using VelraNo.Application.DTOs.Requests.ReceptionAccountDocument;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IReceptionAccountDocumentService
{
    Task CreateConsolidatedAccountDocumentAsync(CreateConsolidatedReceptionAccountDocumentDto request);

    Task<int> AddAccountDocumentAsync(Reception reception);

    /// <summary>
    /// The three dates and financialYearId all default to null. Like the single-reception overload,
    /// it returns an int.
    /// </summary>
    Task<int> AddAccountDocumentAsync(List<Reception> receptions, string description, DateTime? from = default, DateTime? upTo = default, DateTime? registerDate = default, int? financialYearId = default);

    Task DeleteReceptionAccountDocumentsAsync(int accountDocumentId);
    Task RevokeNoneConsolidatedReceptionAsync(Reception reception, int? bankId);
    
    Task ReCreateConsolidatedAccountDocumentAsync(Reception reception);
}
