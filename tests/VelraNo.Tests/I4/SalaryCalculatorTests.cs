using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.SalaryService;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.I4;

public class SalaryCalculatorTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    private CalculateUserAndCenterAmountDto Request(CenterServicePaymentMethodForProvider method, decimal percent, long amount) =>
        new(new AssistantCenterService
        {
            PaymentMethod = method, AssistantFinancialPercent = percent, AssistantFinancialAmount = amount,
            CalculationBasisPercent = 100
        })
        {
            ProvidingDateTime = DateTime.Now, Paid = 1_100_000, ServiceCount = 2, CenterDiscount = 0,
            UserDiscount = 50_000, ServiceDiscount = 100_000, DentalKCost = 0
        };

    private ISalaryCalculatorService Calculator() =>
        factory.Services.CreateScope().ServiceProvider.GetRequiredService<ISalaryCalculatorService>();

    [Fact]
    public void Percentage_share_is_taken_from_the_paid_amount_after_the_service_discount()
    {
        var result = Calculator().CalculateUserAndCenterIncomeFromReceptionPayment(
            Request(CenterServicePaymentMethodForProvider.Percentage, 30, 0));

        // 1,000,000 paid after discount: provider 300,000 less its own 50,000 discount, center 700,000.
        Assert.Equal(250_000, result.UserShareAmount);
        Assert.Equal(700_000, result.CenterShareAmount);
        Assert.Equal(30, result.UserPrecent);
    }

    [Fact]
    public void Counseling_pays_the_fixed_amount_per_service_and_never_goes_below_zero()
    {
        var result = Calculator().CalculateUserAndCenterIncomeFromReceptionPayment(
            Request(CenterServicePaymentMethodForProvider.Counseling, 0, 600_000));

        Assert.Equal(1_150_000, result.UserShareAmount);
        Assert.Equal(0, result.CenterShareAmount);
    }
}
