using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService
{
    /// <summary>
    /// Files a receipt, a payment or a document issuance as one account document and returns its ids.
    /// </summary>
    public async Task<AccountingAddReceiptAndPaymentModel.Response> AddReceiptAndPaymentDocumentAsync(
        AccountingAddReceiptAndPaymentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response = await _httpService.PostAsync(UriBuilder("AccountDocument/ReceiptAndPayment"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddReceiptAndPaymentModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Adds a phone number to an accounting person; the answer carries no body to read.
    /// </summary>
    public async Task CreateAccountingPersonPhoneAsync(int accountingPersonId, BaseAccountingPersonPhoneRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response = await _httpService.PostAsync(UriBuilder($"AccountingPerson/{accountingPersonId}/Phone"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// Adds an address to an accounting person; the answer carries no body to read.
    /// </summary>
    public async Task CreateAccountingPersonAddressAsync(int accountingPersonId, CreateAccountingPersonAddress.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response = await _httpService.PostAsync(UriBuilder($"AccountingPerson/{accountingPersonId}/Address"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// One page of the warehouses matching the filter; the page travels in the query, beside the
    /// filter body.
    /// </summary>
    public async Task<PagedList<AccountingGetWareHousesModel.Response>> GetWareHousesAsync(
        AccountingGetWareHousesModel.Request request, int pageNumber, int pageSize)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetPagedListAsync<AccountingGetWareHousesModel.Request, AccountingGetWareHousesModel.Response>(
            UriBuilder($"WareHouse/list?pageNumber={pageNumber}&pageSize={pageSize}"), request, GetHeaders(request));
    }
}
