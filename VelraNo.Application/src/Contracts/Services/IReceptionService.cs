/*
 * Declares the reception contract: calculating amounts from a request or for an existing reception
 * id, creating, updating, revoking and approving receptions, recording their services, payments,
 * debts and dates, and reading them back as info, receipts and patient views. Every member returns
 * a Task, and those returning a plain Task can report only by completing or faulting.
 */
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Requests.CustomId;

namespace VelraNo.Application.Contracts.Services;

public interface IReceptionService
{
    /// <summary>
    /// Returns no value, so the check can signal an unpaid balance only through the task faulting.
    /// </summary>
    public Task EnsureNoUnpaidBalanceAsync(int userId);

    /// <summary>
    /// CalculateReceptionUsersShareAmount takes this same DTO but returns a list of per-user
    /// shares. GetReceptionAmountAsync returns this same response type for an existing reception
    /// id.
    /// </summary>
    public Task<CalculateReceptionResponse> CalculateReceptionAmountAsync(CalculateReceptionAmountDto request);

    /// <summary>
    /// Both flags default to true. The result type admits null, so callers should handle a null
    /// reception.
    /// </summary>
    public Task<Reception?> GetReceptionAsync(int receptionId, bool throwIfNull = true, bool loadDoneServiceUsers = true);
    
    public Task<SubmitReceptionResponse> CreateReceptionAsync(AddReceptionDto insertReceptionDto);
    
    public Task RevokeReceptionAsync(RevokeReceptionDto revokeReceptionDto);
    
    public Task<GetReceptionInfoResponse> GetReceptionInfoAsync(int receptionId);
    
    public Task<IEnumerable<ReceptionServiceForResponse>> GetReceptionServicesAsync(int receptionId, BaseCenterDto baseCenterDto);

    public Task<SubmitReceptionResponse> UpdateReceptionAsync(UpdateReceptionDto updateReceptionDto);
    
    public Task UpdateReasonForReferenceCodeAsync(UpdateReasonForReferenceCodeDto updateReasonForReferenceCodeDto);
    
    public Task DeliverReceptionServicesAsync(UpdateIsVisitedStatusDto request);
    
    /// <summary>
    /// Returns the same response type as GetReceptionInfoAsync, but looks the reception up by
    /// custom id parameters instead of the numeric receptionId.
    /// </summary>
    public Task<GetReceptionInfoResponse> GetReceptionInfoByCustomIdAsync(GetByCustomIdParams getByCustomIdParams);  

    public Task<IEnumerable<GetPatientReceptionResponse>> GetPatientReceptionsAsync();
    
    public Task<GetPatientReceptionDetailsResponse> GetPatientReceptionDetailsAsync(string shortUrl);
    
    public Task UpdateReceptionTrackingAsync(UpdateReceptionTrackingCodeDto trackingCodeDto);
    
    /// <summary>
    /// The result is a named tuple: InsertDoneServices maps int keys to lists of ints, and
    /// EditDoneServices is a flat list of ints. editMode defaults to false and must be passed
    /// explicitly to switch modes.
    /// </summary>
    public Task<(Dictionary<int, List<int>> InsertDoneServices, List<int> EditDoneServices)> AddReceptionServices(List<ReceptionServiceDto> doneServices,
        int receptionId, bool editMode = false);
        
    public Task DebtSettlementAsync(DebtSettlementDto debtSettlementDto);
    
    public Task UpdateReagentAsync(UpdateReceptionReagentDto updateReceptionReagent);
    
    public Task<PagedList<PatienDebtorstListResponse>> GetFinancialMismatchReceptionsAsync(SearchDebtorPatientDto searchPatient);
    
    public Task<MemoryStream> GetFinancialMismatchReceptionsToExcelAsync(SearchDebtorPatientDto searchPatient);
    
    /// <summary>
    /// GetService is a nullable bool defaulting to false, so callers can also pass null as a third
    /// value. The receipt itself may come back null.
    /// </summary>
    public Task<GetReceptionReceiptDto?> GetReceiptDataAsync(int id, bool? GetService = false);
    
    public Task ApproveAsync(int receptionId);
    
    public Task UpdateReceptionUsersAsync(UpdateReceptionUsersRequestDto request);

    public Task CreateReceptionPaymentAsync(CreateReceptionPaymentDto request);
    
    public Task UpdateCommentAsync(UpdateReceptionCommentRequestDto request);
    
    public Task UpdateReceptionDateAsync(UpdateReceptionDateDto request);
    
    public Task<IReadOnlyCollection<GetReceptionProvidersDto>> GetReceptionProvidersAsync(GetReceptionProvidersParams request);
    
    public Task<IEnumerable<GetCommonCenterServicesResponse>> GetCommonCenterServicesAsync(GetCommonCenterRequestParams request);

    public Task<CalculateReceptionResponse> GetReceptionAmountAsync(int receptionId);

    public Task<List<CalculateReceptionUsersShareAmountResponse>> CalculateReceptionUsersShareAmount(CalculateReceptionAmountDto request);

    /// <summary>
    /// Members from here on omit the public modifier. Interface members are public by default, so
    /// they are exposed the same as those above.
    /// </summary>
    Task<GetReceptionReceiptMetaDataResponse> GetReceptionReceiptMetaDataAsync();

    Task<GetPhysioFactorResponse> GetPhysioReceiptMetaDataAsync(GetPhysioFactorRequestDto request);

    Task UpdateReceptionPaymentsAsync(UpdateReceptionPaymentDto request);

    Task UpdateDitasInfoAsync(UpdateDitasInfo request);
        
    Task SetNextVisitDateAsync(SetNextVisitDateRequest request);

    Task IncreasePrintCountAsync(UpdateReceptionPrintCountRequest request);

    Task UpdateDoctorShareAmountAsync(int attendanceId);
}
