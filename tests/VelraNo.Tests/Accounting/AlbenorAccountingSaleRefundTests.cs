/*
 * Checks the sale jobs of the accounting service against the loopback server. The cases cover a
 * plain sale, the room price that a center adds and a pharmacy drops, the netting of a sale
 * against a refund, and two refusals that happen before any call. Row and Sale build requests with
 * fixed discounts and tax, so the sign flips and sums can be read directly from the posted body. A
 * netted sale reads the earlier invoice's rows from /api/SaleFactor/table, posts a return, then
 * posts the sale again; AnswerRefund scripts both answers.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.DTOs.Requests.PharmacyFactor;
using VelraNo.Application.Extensions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialAccountItem;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Accounting;

/// <summary>
/// The sale jobs of AlbenorAccountingService.SalesRefundsAndAdds: a pharmacy's or a center's sale posted with its
/// rows, the netting of a refund (the earlier invoice returned, the sale posted again on the returned
/// stock) and the return of an invoice with the codes of the original sale.
/// </summary>
[Collection("Accounting")]
public class AlbenorAccountingSaleRefundTests(AccountingFixture fx)
{
    /// <summary>
    /// A single fixed sale time lets the expected invoice date and row times be derived from it.
    /// </summary>
    private static readonly DateTime Date = new(2024, 3, 20, 8, 0, 0);

    private static IAlbenorAccountingService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();

    private static JToken Field(JToken body, string name) => ((JObject)body).GetValue(name, StringComparison.OrdinalIgnoreCase);

    private static JObject Body(ExternalServices.Loopback.Call call) => JObject.Parse(call.Body);

    private static JToken[] Rows(ExternalServices.Loopback.Call call) => Field(Body(call), "rows").ToArray();

    /// <summary>
    /// Every row carries a row discount of 4. The optional room price is added to the row total
    /// only for a center, as the room price case shows.
    /// </summary>
    private static AddSaleFactorRowDto Row(string title, string code, double count, double total, double? operatingRoomPrice = null) =>
        new() { MaterialTitle = title, MaterialCustomCode = code, Count = count, TotalPrice = total, TotalDscnt = 4, OperatingRoomPrice = operatingRoomPrice };

    /// <summary>
    /// The header values are fixed: a total discount of 9, a discount of 500 and tax of 30. The
    /// rows array is copied from the params.
    /// </summary>
    private static BaseAddSaleFactorDto Sale(params AddSaleFactorRowDto[] rows) =>
        new() { FactorSetting = "S1", InvoiceCode = "INV", CreateDatePersian = Date, TotalDscnt = 9, Dscnt = 500, Vat = 30, Rows = [.. rows] };

    [Fact]
    public async Task A_plain_sale_is_posted_once_with_leaving_stock_negative_and_the_first_row_as_the_final_movement()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"errorMassage":null}}""");

        // Without a refund, the sale is posted once.
        await Service(scope).AddSaleFactor(Sale(Row("A", "C1", 3, 300), Row("B", "C2", 1, 50)), BusinessModule.Center);

        var call = Assert.Single(fx.Api.Calls);
        Assert.Equal("/api/SaleFactor", call.Path);
        Assert.Equal("bearer tok", call.Headers["Authorization"]);
        var body = Body(call);
        Assert.Equal("فاکتور فروش مراکز درمانی", (string)Field(body, "title"));
        Assert.Equal("بدون گروه", (string)Field(body, "materialGroupTitle"));
        // The header's total discount of 9 is sent as -9, just as the quantities below are sent
        // negative.
        Assert.Equal(-9, (long)Field(body, "totalDscnt"));
        // The invoice date is the sale time moved five hours forward, sent as a Persian calendar
        // string.
        Assert.Equal(Date.AddHours(5).ToPersianDateString(), (string)Field(body, "invoiceDate"));
        var rows = Rows(call);
        // Counts of 3 and 1 are sent as -3 and -1, so the sale takes stock out.
        Assert.Equal([-3d, -1d], rows.Select(x => (double)Field(x, "qty")));
        // The first row is marked as the final movement, and the other as a plain invoice row.
        Assert.Equal([(int)MaterialTransferType.MovementFinalOnInAccounting, (int)MaterialTransferType.Invoice], rows.Select(x => (int)Field(x, "mod")));
        // The row discount of 4 is sent negative as well.
        Assert.Equal(-4, (int)Field(rows[0], "totalDscnt"));
        // The second row's time is the shifted sale time plus 15 seconds.
        Assert.Equal(Date.AddHours(5).AddSeconds(15), (DateTime)Field(rows[1], "dateTime"));
    }

    [Fact]
    public async Task Room_prices_join_a_centers_row_total_and_are_cleared_from_a_pharmacy_sale()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{}}""");

        await Service(scope).AddSaleFactor(Sale(Row("A", "C1", 1, 100, operatingRoomPrice: 40)), BusinessModule.Center);
        // For a center, the room price of 40 joins the row total of 100, giving 140.
        Assert.Equal(140, (int)Field(Rows(fx.Api.Calls.Last())[0], "totalPrice"));

        await Service(scope).AddSaleFactor(Sale(Row("A", "C1", 1, 100, operatingRoomPrice: 40)), BusinessModule.Pharmacy);
        var body = Body(fx.Api.Calls.Last());
        // For a pharmacy, the room price is dropped and the total stays 100.
        Assert.Equal(100, (int)Field(Field(body, "rows")[0], "totalPrice"));
        Assert.Equal("فاکتور فروش داروخانه", (string)Field(body, "title"));
        // A pharmacy sale sends no material group title, while a center sale sends the fixed group
        // title.
        Assert.Equal(JTokenType.Null, Field(body, "materialGroupTitle").Type);
    }

    /// <summary>The server's invoice rows (the original sale's codes) and, for each posting, two return rows.</summary>
    private void AnswerRefund() => fx.Api.Respond = call => call.Path == "/api/SaleFactor/table"
        ? """{"data":[{"materialTitle":"A","materialCode":"M1","materialGroupCode":"G1","materialCustomCode":"X1","mod":1,"date":"2024-01-01T00:00:00","count":2},{"materialTitle":"B","materialCustomCode":"X2","count":0}]}"""
        : """{"data":{"rows":[{"mod":2,"serial":"S-A"},{"mod":2,"serial":"S-B"}]}}""";

    [Fact]
    public async Task A_refunded_center_sale_returns_the_earlier_invoice_then_posts_the_sale_again_on_the_returned_stock()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");
        AnswerRefund();
        var refund = Sale(Row("A", "C1", 1, 100), Row("B", "C2", 1, 50));
        // The refund's FactorCode names the earlier invoice whose rows are read back.
        refund.FactorCode = "77";

        await Service(scope).AddSaleFactor(Sale(Row("A", "C1", 2, 200), Row("B", "C2", 1, 50)), BusinessModule.Center, refund);

        // A netted sale makes three calls: it reads the earlier invoice's rows, posts the return,
        // then posts the sale again.
        Assert.Equal(["/api/SaleFactor/table", "/api/SaleFactor", "/api/SaleFactor"], fx.Api.Calls.Select(x => x.Path));
        // The code text "77" is sent as the numeric invoiceNumber of the table request.
        Assert.Equal(77, (long)Field(Body(fx.Api.Calls[0]), "invoiceNumber"));
        var returned = Body(fx.Api.Calls[1]);
        // The return's invoice code is the fixed return prefix followed by the refund's
        // FactorCode.
        Assert.Equal("بازگشت از فاکتور 77", (string)Field(returned, "invoiceCode"));
        // The header amounts within 10 of the refund's are sent as 0; the discount differs by 0 and goes as 0.
        Assert.Equal(0, (long)Field(returned, "dscnt"));
        var returnRows = Field(returned, "rows").ToArray();
        // Row A takes the custom code X1 from the server's invoice row, while row B keeps its own
        // code C2 rather than the server row's X2.
        Assert.Equal(["X1", "C2"], returnRows.Select(x => (string)Field(x, "materialCustomCode")));
        Assert.Equal([-2d, -1d], returnRows.Select(x => (double)Field(x, "qty")));
        var resold = Rows(fx.Api.Calls[2]);
        // The resold rows take the serials from the return posting's answer in reverse order, so
        // B's serial comes first.
        Assert.Equal(["S-B", "S-A"], resold.Select(x => (string)Field(x, "serial")));
        // The first resold row is the final movement and the other is an income row, not an
        // invoice row as in a plain sale.
        Assert.Equal([(int)MaterialTransferType.MovementFinalOnInAccounting, (int)MaterialTransferType.Income], resold.Select(x => (int)Field(x, "mod")));
        // The first row's count (2) differs from its refunded count (1): 2 x the unit price 100 joins the last row.
        Assert.Equal(250, (int)Field(resold[1], "totalPrice"));
    }

    [Fact]
    public async Task A_refunded_pharmacy_sale_adds_no_difference_to_its_rows()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");
        AnswerRefund();
        var refund = Sale(Row("A", "C1", 1, 100), Row("B", "C2", 1, 50));
        refund.FactorCode = "77";

        await Service(scope).AddSaleFactor(Sale(Row("A", "C1", 2, 200), Row("B", "C2", 1, 50)), BusinessModule.Pharmacy, refund);

        // For a pharmacy, the resold totals stay 200 and 50, with no difference added to the last
        // row.
        Assert.Equal([200, 50], Rows(fx.Api.Calls.Last()).Select(x => (int)Field(x, "totalPrice")));
    }

    [Fact]
    public async Task A_return_without_an_invoice_number_is_refused_without_calling_the_server()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");

        // The return has a row but no invoice number.
        var result = await Service(scope).AddReturnSaleFactor(new ReturnSaleFactorDto { Rows = [new() { MaterialTitle = "A" }] });

        // The refusal comes back as the result's error message rather than as an exception.
        Assert.Equal("شماره فاکتور وارد نشده است", result.ErrorMassage);
        Assert.Empty(fx.Api.Calls);
    }

    [Fact]
    public async Task A_sale_netted_against_a_refund_without_an_invoice_number_gives_back_the_refusal_and_posts_nothing()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");

        // The refund here has no FactorCode, so the netting stops at the same refusal before the
        // table request is made.
        var result = await Service(scope).AddSaleFactor(Sale(Row("A", "C1", 1, 100)), BusinessModule.Center, Sale(Row("A", "C1", 1, 100)));

        Assert.Equal("شماره فاکتور وارد نشده است", result.ErrorMassage);
        Assert.Empty(fx.Api.Calls);
    }

    [Fact]
    public async Task A_custom_code_is_made_inactive_on_the_server_with_the_center_token()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{}}""");

        // Only the code is checked in the body; the call must also carry the center token.
        await Service(scope).MakeInactiveMaterialCustomCode(new AddMaterialCustomCodeDto { MaterialId = 5, InsuranceId = 2, Code = "K1" });

        var call = Assert.Single(fx.Api.Calls);
        Assert.Equal("/api/MaterialCustomCode/MakeInactive", call.Path);
        Assert.Equal("bearer tok", call.Headers["Authorization"]);
        Assert.Equal("K1", (string)Field(Body(call), "code"));
    }
}
