/*
 * Checks how ITaxApiService turns a product query into a GET on fx.Api, and how it reports failed
 * answers. Each test first sets the answer with fx.Api.Answer, then calls the service and reads
 * the recorded call from fx.Api.Calls.
 */
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.TaxService;
using VelraNo.Application.ExternalServices.TaxService.DTOs;

namespace VelraNo.Tests.ExternalServices;

[Collection("ExternalServices")]
public class TaxApiServiceTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task GetProducts_sends_the_paging_and_only_the_filters_that_have_a_value()
    {
        fx.Api.Answer(200, """{"data":{"list":[{"taxId":2330000,"descriptionOfID":"visit","vat":10}],"pagination":{"totalCount":1}}}""");
        var page = await fx.Get<ITaxApiService>().GetProductsAsync(new GetTaxApiProductsModel.Request
        {
            PageNumber = 1, PageSize = 20, DescriptionOfID = "visit", Vat = 10, Taxable = " "
        });

        var product = Assert.Single(page.List);
        Assert.Equal((2330000L, "visit", 10m), (product.TaxId, product.DescriptionOfID, product.Vat));
        var call = fx.Api.Calls[0];
        Assert.Equal(("GET", "/api/Product/TAX_API_KEY_PLACEHOLDER"), (call.Method, call.Path));
        // Unset filters are left out, and so is Taxable, which holds only a space. The other four
        // values follow in the order shown.
        Assert.Equal("?PageNumber=1&PageSize=20&DescriptionOfID=visit&Vat=10", call.Query);
    }

    [Fact]
    public async Task A_server_error_or_an_empty_answer_is_reported()
    {
        var service = fx.Get<ITaxApiService>();
        fx.Api.Answer(500, "{}");
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.GetProductsAsync(new GetTaxApiProductsModel.Request()));
        Assert.Equal("خطایی در سرور سرویس مالیاتی رخ داده است", error.Message);

        // This 5xx answer has an empty body and gets a different message from the 500 above, which
        // had a JSON body. So here the empty body, not the status code, decides which message is
        // used.
        fx.Api.Answer(503, "");
        error = await Assert.ThrowsAsync<BadRequestException>(() => service.GetProductsAsync(new GetTaxApiProductsModel.Request()));
        Assert.Equal("پاسخی از سرور سرویس مالیاتی دریافت نشد", error.Message);
    }
}
