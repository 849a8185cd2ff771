/*
 * Sends add requests for material groups, custom codes, insurance amounts, unit types, sale
 * factors, warehouses and warehouse releases, rotations and transfers to the accounting service,
 * and runs a browse-account report query. Every method follows the same sequence: null-check the
 * request with Ensure.ArgumentNotNull, build the address with UriBuilder from a relative path,
 * attach headers that GetHeaders builds from the request, and call the shared _client. It then
 * hands the raw result to CheckResponseStatusCode, deserializes the content and returns only the
 * Data of the wrapper. The add methods issue POSTs, while the report issues a GET with query
 * parameters. _client, UriBuilder, GetHeaders, CheckResponseStatusCode and Deserialize are members
 * used by every method here, so a change to any of them affects all of these calls at once.
 */
using System.Net.Http.Json;
using System.Collections.Specialized;
using System.Globalization;
using System.Net.Http.Headers;
using System.Text.Json;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountPlans;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountPlans.GeneralAccounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountPlans.GeneralAccounts.SubsidiaryAccounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountPlans.GeneralAccountGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountPlans.Nature;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountPlans.SubsidiaryGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountPlans.SubsidiaryGroups.SubsidiaryElements;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBalancePeriods;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBalanceSheets;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBankCashAccounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBankCashAccounts.AccountingBankCashAccountBalances;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBankCashAccounts.AccountingBankCashAccountBalanceOpenings;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBankCashAccounts.AccountingBankCashAccountBranches;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBankCashAccounts.AccountingBankCashAccountReceives;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBankCashAccounts.AccountingBankCashAccountReceives.AccountingTreasuryFormats;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBankCashAccounts.AccountingDocumentBalances;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCheckBooks;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCheckBooks.AccountingBankCheckFormats;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCheckBooks.AccountingBankCheque;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCheckBooks.AccountingChequeColorTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCostCenters;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCostCenters.AccountingCostCenterGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDailyBooks;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDailyBooks.AccountingDailyNotes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDailyBooks.AccountingDailyNotes.AccountingDailyNoteBalances;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDailyBooks.AccountingDailyNotes.AccountingDailyNoteBalances.AccountingDailyNoteBalanceDetails;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingFiscalYears;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingSanadPrintGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects.AccountingObjectCreditRatings;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects.AccountingObjectGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects.AccountingObjectsAddressStates;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects.AccountingObjectsAddressTowns;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects.AccountingObjectsAddressZones;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects.AccountingObjectsBanks;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects.AccountingObjectsBranches;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingObjects.AccountingObjectsGroupAccountings;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingOptionCategories;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingReportCategories;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingSaleDeliveries;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingSaleDeliveries.AccountingSaleDeliveryMethods;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingSanadTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingVouchers;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingVouchers.AccountingBankAccountDailyNotes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingVouchers.AccountingReceivePayments;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingVouchers.RirReceiptNotes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Banks;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.BaseAlbenorAccountingCreateAndUpdateDto;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups.MechanicalInventoryAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups.MechanicalSaleAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes.MechanicalInventoryAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes.MechanicalSaleAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AlbenorBranches;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Procedures;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.VoucherListSms;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.Helpers;
using VelraNo.Application.Helpers.WebApi;
using VelraNo.Application.WebFramework.Configuration;
using RestSharp;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting
{
    public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
    {
        /// <summary>
        /// Here the request is passed only to GetHeaders, not as a separate argument to PostAsync
        /// as in AddWareHouse and the other warehouse methods. Whatever part of the request reaches
        /// _client therefore travels through what GetHeaders builds. The generic argument is
        /// Dictionary&lt;string, string&gt;, but the result is still read below from res.Content
        /// rather than from a typed value.
        /// </summary>
        public async Task<AccountingAddMaterialGroupModel.Response> AddMaterialGroup(AccountingAddMaterialGroupModel.Request request)
        {
            // The null check comes first, so a null request stops the method before any headers
            // are built or any call goes out.
            Ensure.ArgumentNotNull(request, nameof(request));

            // "MaterialGroup" is a relative path that UriBuilder turns into the address. Each add
            // method differs from the others mainly in this string and in its model types.
            var res = await _client.PostAsync<Dictionary<string, string>>(UriBuilder("MaterialGroup"), GetHeaders(request));
            // This runs before deserialization. If it raises on an unsuccessful status, the body
            // is never parsed as a success wrapper.
            CheckResponseStatusCode(res);
            // Every response is wrapped in BaseAlbenorAccountingResponseDto, and only its Data
            // part is returned to the caller.
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialGroupModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Same sequence as AddMaterialGroup, using the "MaterialCustomCode" path and its own
        /// request and response models. Again, the request reaches _client only through GetHeaders.
        /// </summary>
        public async Task<AccountingAddMaterialCustomCodeModel.Response> AddMaterialCustomCode(AccountingAddMaterialCustomCodeModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var res = await _client.PostAsync<Dictionary<string, string>>(UriBuilder("MaterialCustomCode"), GetHeaders(request));
            CheckResponseStatusCode(res);
            // The wrapper's generic argument must match the response model, or Data will not be
            // filled with the expected shape.
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialCustomCodeModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Same sequence as AddMaterialGroup, using the "MaterialInsuranceAmount" path. The request
        /// is again handed only to GetHeaders.
        /// </summary>
        public async Task<AccountingAddMaterialInsuranceAmountModel.Response> AddMaterialInsuranceAmount(AccountingAddMaterialInsuranceAmountModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var res = await _client.PostAsync<Dictionary<string, string>>(UriBuilder("MaterialInsuranceAmount"), GetHeaders(request));
            CheckResponseStatusCode(res);
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialInsuranceAmountModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Same sequence as AddMaterialGroup, using the "MaterialUnitType" path. The request is
        /// handed only to GetHeaders, not as its own PostAsync argument.
        /// </summary>
        public async Task<AccountingAddMaterialUnitTypeModel.Response> AddMaterialUnitType(AccountingAddMaterialUnitTypeModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var res = await _client.PostAsync<Dictionary<string, string>>(UriBuilder("MaterialUnitType"), GetHeaders(request));
            CheckResponseStatusCode(res);
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialUnitTypeModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Same sequence as AddMaterialGroup, using the "SaleFactor" path and the sale factor
        /// models. The request goes only to GetHeaders.
        /// </summary>
        public async Task<AccountingAddSaleFactorModel.Response> AddSaleFactor(AccountingAddSaleFactorModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var res = await _client.PostAsync<Dictionary<string, string>>(UriBuilder("SaleFactor"), GetHeaders(request));
            CheckResponseStatusCode(res);
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddSaleFactorModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Unlike the five add methods above, this one passes the request to PostAsync as its own
        /// argument next to the headers, with the request type as the generic argument. The
        /// release, rotation and transfer methods below use the same form.
        /// </summary>
        public async Task<AccountingAddWareHouseModel.Response> AddWareHouse(AccountingAddWareHouseModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var res = await _client.PostAsync<AccountingAddWareHouseModel.Request>(UriBuilder("WareHouse"),request, GetHeaders(request));
            CheckResponseStatusCode(res);
            // Only Data is kept, so any other fields the wrapper carries are dropped before the
            // caller sees the result.
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddWareHouseModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Same form as AddWareHouse, using the "WareHouseRelease" path. The request is given to
        /// PostAsync both directly and through GetHeaders.
        /// </summary>
        public async Task<AccountingAddWareHouseReleaseModel.Response> AddWareHouseRelease(AccountingAddWareHouseReleaseModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var res = await _client.PostAsync<AccountingAddWareHouseReleaseModel.Request>(UriBuilder("WareHouseRelease"), request, GetHeaders(request));
            CheckResponseStatusCode(res);
            // The result comes from res.Content. The value PostAsync may produce for its generic
            // argument is not used.
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddWareHouseReleaseModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Same form as AddWareHouse, using the "WareHouseRotation" path and the rotation models.
        /// </summary>
        public async Task<AccountingAddWareHouseRotationModel.Response> AddWareHouseRotation(AccountingAddWareHouseRotationModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var res = await _client.PostAsync<AccountingAddWareHouseRotationModel.Request>(UriBuilder("WareHouseRotation"), request, GetHeaders(request));
            CheckResponseStatusCode(res);
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddWareHouseRotationModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Same form as AddWareHouse, using the "WareHouseTransfer" path and the transfer models.
        /// </summary>
        public async Task<AccountingAddWareHouseTransferModel.Response> AddWareHouseTransfer(AccountingAddWareHouseTransferModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var res = await _client.PostAsync<AccountingAddWareHouseTransferModel.Request>(UriBuilder("WareHouseTransfer"), request, GetHeaders(request));
            CheckResponseStatusCode(res);
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddWareHouseTransferModel.Response>>(res.Content).Data;
            return response;
        }

        /// <summary>
        /// Builds a GET to report/BrowseAccount. From, UpTo and Type are always sent. The four
        /// account filters are sent only when they are set.
        /// </summary>
        public async Task<AccountingBrowseAccountReportModel.Response> BrowseAccountReport(AccountingBrowseAccountReportModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            // From and UpTo are formatted with the invariant culture, so the query text does not
            // change with the current thread's culture. Type uses its plain ToString.
            var parameters = new NameValueCollection
            {
                { nameof(request.From),request.From.ToString(CultureInfo.InvariantCulture)  },
                { nameof(request.UpTo),request.UpTo.ToString(CultureInfo.InvariantCulture)     },
                { nameof(request.Type),request.Type.ToString()             }
            };

            // Each optional id is added only when it is non-null, so an unset filter leaves its
            // key out of the query instead of sending an empty value. For example, a request with
            // only GeneralAccountId set yields four entries: From, UpTo, Type and
            // GeneralAccountId. The keys come from nameof, so they follow the property names if
            // those are renamed.
            if (request.GeneralAccountGroupId != null) parameters.Add(nameof(request.GeneralAccountGroupId), request.GeneralAccountGroupId.ToString());
            if (request.GeneralAccountId != null)      parameters.Add(nameof(request.GeneralAccountId),      request.GeneralAccountId.ToString());
            if (request.SubsidiaryAccountId != null)   parameters.Add(nameof(request.SubsidiaryAccountId),   request.SubsidiaryAccountId.ToString());
            if (request.AccountingObjectId != null)    parameters.Add(nameof(request.AccountingObjectId),    request.AccountingObjectId.ToString());

            // Unlike the POSTs, GetAsync also receives the parameter collection. The filters
            // therefore travel separately from the headers that GetHeaders builds from the same
            // request.
            var res = await _client.GetAsync(UriBuilder("report/BrowseAccount"), parameters, GetHeaders(request));
            // As in the add methods, the status is checked before the body is read, so a failed
            // report call does not reach deserialization.
            CheckResponseStatusCode(res);
            // The report result is unwrapped the same way as the add results, and only the Data
            // part is returned.
            var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingBrowseAccountReportModel.Response>>(res.Content).Data;
            return response;
        }
    }
}
