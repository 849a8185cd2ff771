/*
 * Builds tax invoices from the current center's receptions or sale factors and sends them in one
 * request to the Albenor accounting API. Both send methods follow the same order. They read the
 * center's economy code, throwing before any database query if it is not set. They then load the
 * requested rows with their payments filtered to the center, turn each row into an InvoiceDto,
 * wrap the list in a Request, attach a per-center access token and send. Ids that are missing or
 * belong to another center are dropped silently, and an empty result still sends a request with no
 * invoices.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateTaxInvoiceModel;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;
public class TaxService : ITaxService, IScopedDependency
{
    private ApplicationDbContext _context;
    private ICenterService _centerService;
    private readonly ICenterSettingService _centerSettingService;
    private readonly IAlbenorAccountingApiService _accountingApiService;
    private ICenterAccountingTokenService _accountingTokenService;
    public TaxService(ApplicationDbContext context, ICenterService centerService,
    ICenterSettingService centerSettingService, IAlbenorAccountingApiService accountingApiService, ICenterAccountingTokenService accountingTokenService)
    {
        _context = context;
        _centerService = centerService;
        _centerSettingService = centerSettingService;
        _accountingApiService = accountingApiService;
        _accountingTokenService = accountingTokenService;
    }

    public async Task SendReceptionInvoicesAsync(int[] ids)
    {
        var economyCode = await GetEconomyCode();
        var centerId = _centerService.GetCenterId();
        // Include loads ReceptionPayments in the same query, and CreateReceptionInvoice reads them
        // to fill the invoice's payment list.
        var receptions = await _context.Receptions.Include(x => x.ReceptionPayments)
        .FilterCenter(centerId).Where(x
        => ids.Contains(x.Id))
        .ToListAsync();
        var receptionsList = new List<InvoiceDto>();
        foreach (var reception in receptions)
        {
            var receptionInvoice = CreateReceptionInvoice(reception, economyCode);
            receptionsList.Add(receptionInvoice);
        }
        var requestObject = new Request(receptionsList);
        // The token must be set before sending, because SendTaxInvoiceAsync receives it on the
        // request object.
        await SetAccessToken(requestObject);

        await _accountingApiService.SendTaxInvoiceAsync(requestObject);

    }

    public async Task SendSaleFactorInvoicesAsync(int[] ids)
    {
        var economyCode = await GetEconomyCode();
        var centerId = _centerService.GetCenterId();
        var factores = await _context.SaleFactors.Include(x => x.Payments)
        .FilterCenter(centerId).Where(x
        => ids.Contains(x.Id))
        .ToListAsync();

        var factoresList = new List<InvoiceDto>();
        foreach (var factor in factores)
        {
            var saleFactorInvoice = CreateFactorInvoice(factor, economyCode);
            factoresList.Add(saleFactorInvoice);
        }
        var requestObject = new Request(factoresList);
        await SetAccessToken(requestObject);

        await _accountingApiService.SendTaxInvoiceAsync(requestObject);
    }

    private async Task<string> GetEconomyCode()
    {
        // Throws BadRequestException when the accounting economy code is null, empty or
        // whitespace. The returned code becomes the tins value in each invoice header.
        CenterSettingDto setting = await _centerSettingService.GetCenterSettingAsync(null);
        if (string.IsNullOrWhiteSpace(setting.Accounting.EconomyCode))
        {
            throw new BadRequestException("کد اقتصادی مرکز تنظیم نشده است");
        }

        return setting.Accounting.EconomyCode!;
    }

    private async ValueTask SetAccessToken(BaseAlbenorAccountingRequest request)
    {
        var centerId = _centerService.GetCenterId();
        // The token is fetched for the center id at call time, and only its Token string is copied
        // onto the request.
        var jwtToken = await _accountingTokenService.GetTokenAsync(centerId);
        request.AccessToken = jwtToken.Token;
    }
    private InvoiceDto CreateReceptionInvoice(Reception reception, string economyCode)
    {
        // Dates become Unix milliseconds through DateTimeOffset, which treats a Local or
        // Unspecified DateTime as local time. tprdis is the gross cost, and tadis subtracts all
        // four discounts: a cost of 1000 with coupon 100, service 50, doctor 0 and center 50 gives
        // 800. tbill is PayAble as stored.
        var invoice = new InvoiceDto
        {
            Header = new InvoiceHeaderDto
            {
                indatim = new DateTimeOffset(reception.ReceptionDate).ToUnixTimeMilliseconds(), tins = economyCode, tprdis = reception.ServicesCost,
                tadis = reception.ServicesCost - reception.CouponDiscount - reception.ServiceDiscount - reception.DoctorDiscount - reception.CenterDiscount, tbill = reception.PayAble
            }
        };

        foreach (var payment in reception.ReceptionPayments)
        {
            var paymentDto = new PaymentDto
            {
                pdt = new DateTimeOffset(payment.PayDate).ToUnixTimeMilliseconds(), pv = payment.Amount
            };

            invoice.Payments.Add(paymentDto);
        }

        return invoice;
    }
    private InvoiceDto CreateFactorInvoice(SaleFactor factor, string economyCode)
    {
        // tadis is FactorSum minus Discount, for example 500 - 20 = 480, and tbill is Payable as
        // stored.
        var invoice = new InvoiceDto
        {
            Header = new InvoiceHeaderDto
            {
                indatim = new DateTimeOffset(factor.SaleDate).ToUnixTimeMilliseconds(), tins = economyCode, tprdis = factor.FactorSum,
                tadis = factor.FactorSum - factor.Discount, tbill = factor.Payable
            }
        };

        foreach (var payment in factor.Payments)
        {
            var paymentDto = new PaymentDto
            {
                pdt = new DateTimeOffset(payment.CreateDate).ToUnixTimeMilliseconds(), pv = payment.Amount
            };

            invoice.Payments.Add(paymentDto);
        }

        return invoice;

    }
}
