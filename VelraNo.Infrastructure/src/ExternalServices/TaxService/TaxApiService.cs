/*
 * Fetches a page of product tax identifiers from the tax service. GetProductsAsync turns the
 * request model into name/value pairs, always with paging and with each optional filter only when
 * it holds a value. It sends them with a GET through IHttpService, checks the RestResponse with
 * CheckResponseStatusCode and unwraps the Data of the BaseTaxApiResponse envelope. The base URL is
 * read once in the constructor.
 */
using Newtonsoft.Json;
using Microsoft.Extensions.Options;
using RestSharp;
using System.Collections.Specialized;

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.TaxService;
using VelraNo.Shared.Common;
using VelraNo.Application.Exceptions;
using GetTaxApiProductsModel = VelraNo.Application.ExternalServices.TaxService.DTOs.GetTaxApiProductsModel;
using VelraNo.Services.Responses.PagedList;
using System.Net;

namespace VelraNo.Infrastructure.ExternalServices.TaxService;

public class TaxApiService : ISingletonDependency, ITaxApiService
{
    private IHttpService _httpService;
    private readonly string _baseUrl;

    public TaxApiService(IHttpService httpService, IOptions<AppConfiguration> options)
    {
        _httpService = httpService;
        // Only null throws here, so an empty string is accepted as the base URL.
        _baseUrl = options.Value.Setting.TaxServiceBaseUrl ?? throw new BadRequestException("آدرس سرویس مالیاتی تنظیم نشده است");
    }

    /// <summary>
    /// دریافت لیست شناسه های کالا ها
    /// </summary>
    public async Task<PagedList<GetTaxApiProductsModel.Response>> GetProductsAsync(GetTaxApiProductsModel.Request request)
    {
        // A null request fails before any HTTP call is made.
        ArgumentNullException.ThrowIfNull(request);

        // Paging is sent on every call, so PageNumber 2 and PageSize 20 go out as "2" and "20".
        NameValueCollection input = new NameValueCollection
        {
            { "PageNumber", request.PageNumber.ToString() },
            { "PageSize", request.PageSize.ToString() }
        };

        // Nullable numbers are added only when they have a value and strings only when they are
        // not blank, so unset filters never reach the service. For example, TaxId null and Type
        // "x" adds only Type.
        if (request.TaxId.HasValue)
            input.Add("TaxId", request.TaxId.ToString());
        if (!string.IsNullOrWhiteSpace(request.DescriptionOfID))
            input.Add("DescriptionOfID", request.DescriptionOfID);
        if (request.Vat.HasValue)
            input.Add("Vat", request.Vat.ToString());
        if (!string.IsNullOrWhiteSpace(request.Taxable))
            input.Add("Taxable", request.Taxable);
        if (!string.IsNullOrWhiteSpace(request.RunDate))
            input.Add("RunDate", request.RunDate);
        if (!string.IsNullOrWhiteSpace(request.ExpirationDate))
            input.Add("ExpirationDate", request.ExpirationDate);
        if (!string.IsNullOrWhiteSpace(request.PricingDescription))
            input.Add("PricingDescription", request.PricingDescription);
        if (!string.IsNullOrWhiteSpace(request.Type))
            input.Add("Type", request.Type);
        if (!string.IsNullOrWhiteSpace(request.LastEditDate))
            input.Add("LastEditDate", request.LastEditDate);
        if (!string.IsNullOrWhiteSpace(request.CreateDate))
            input.Add("CreateDate", request.CreateDate);

        var response = await _httpService.GetAsync($"{_baseUrl}/api/Product/TAX_API_KEY_PLACEHOLDER", input);
        CheckResponseStatusCode(response);

        // The body is read as an envelope whose Data holds the paged list, and only Data is
        // returned.
        var result = JsonConvert.DeserializeObject<BaseTaxApiResponse<PagedList<GetTaxApiProductsModel.Response>>>(response.Content);
        return result.Data;
    }

    /// <summary>
    /// Follows the same order as the ESB check: no response (status 0), 401, 500 and 404 throw, and
    /// any other status falls through to the body check.
    /// </summary>
    protected void CheckResponseStatusCode(RestResponse response)
    {
        switch (response.StatusCode)
        {
            case 0:
                throw new BadRequestException("سرویس مالیاتی در دسترس نمی باشد به پشتیبانی مراجعه کنید");
            case HttpStatusCode.Unauthorized:
                throw new BadRequestException("احراز هویت در سرور سرویس مالیاتی انجام نشد");
            case HttpStatusCode.InternalServerError:
                throw new BadRequestException("خطایی در سرور سرویس مالیاتی رخ داده است");
            case HttpStatusCode.NotFound:
                throw new BadRequestException("اطلاعات مورد نظر در سرویس مالیاتی یافت نشد");
        }

        // Every other status reaches this check, so even a success with a blank body throws.
        if (string.IsNullOrWhiteSpace(response?.Content))
        {
            throw new BadRequestException("پاسخی از سرور سرویس مالیاتی دریافت نشد");
        }
    }
}
