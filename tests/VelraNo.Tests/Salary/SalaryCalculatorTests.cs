/*
 * Tests the salary calculator's split of a payment between the provider and the center. The first
 * class uses the app's container with no fixture data and calls the synchronous reception-payment
 * method. Its requests share 1,100,000 paid, a 100,000 service discount, a 50,000 provider
 * discount, two services and a 100% calculation basis. The second class uses the Salary fixture,
 * saves evening shift times for an office and calls the asynchronous CalculateUserAndCenterIncome.
 * It checks that the providing time picks the shift rate, that DoNotUseShift forces the general
 * rate, and that a doctor's zero evening rate falls back to the general one.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.SalaryService;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Salary;

public class SalaryCalculatorTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// The provider's payment method, percent and fixed amount are set on an
    /// AssistantCenterService, which the request wraps.
    /// </summary>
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

    /// <summary>
    /// Each call resolves the calculator from a new scope of the app's container.
    /// </summary>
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
        // UserPrecent echoes the 30 percent used.
        Assert.Equal(30, result.UserPrecent);
    }

    [Fact]
    public void Counseling_pays_the_fixed_amount_per_service_and_never_goes_below_zero()
    {
        // Counseling pays the fixed 600,000 per service: 2 services give 1,200,000, less the
        // 50,000 provider discount, which is 1,150,000.
        var result = Calculator().CalculateUserAndCenterIncomeFromReceptionPayment(
            Request(CenterServicePaymentMethodForProvider.Counseling, 0, 600_000));

        Assert.Equal(1_150_000, result.UserShareAmount);
        // The center would get 1,000,000 − 1,200,000 = −200,000, which is reported as 0.
        Assert.Equal(0, result.CenterShareAmount);
    }
}

/// <summary>
/// The rate is chosen by the ShiftTime rows of the scope's office that contain the providing time.
/// </summary>
[Collection("Salary")]
public class SalaryCalculatorShiftTests(SalaryFixture fx)
{
    [Fact]
    public async Task Shift_of_the_providing_time_picks_the_rate_and_a_doctor_zero_shift_rate_falls_back_to_the_general_one()
    {
        var office = await fx.NewOfficeAsync();
        foreach (var type in new[] { ShiftTimeType.Assistant, ShiftTimeType.Doctor })
            await fx.SaveAsync(new ShiftTime { Name = "evening", Type = type, TimeType = ShiftType.Evening, From = TimeSpan.FromHours(16), UpTo = TimeSpan.FromHours(22), OfficeId = office.Id });
        CalculateUserAndCenterAmountDto Assistant(int hour, bool general = false) =>
            new(new AssistantCenterService { PaymentMethod = CenterServicePaymentMethodForProvider.Percentage, AssistantFinancialPercent = 30, EveningAssistantFinancialPercent = 40, CalculationBasisPercent = 100 })
            { ProvidingDateTime = DateTime.Today.AddHours(hour), Paid = 1_100_000, ServiceCount = 1, CenterDiscount = 0, UserDiscount = 0, ServiceDiscount = 100_000, DentalKCost = 0, DoNotUseShift = general };

        using var scope = fx.Scope(officeId: office.Id);
        var calculator = scope.ServiceProvider.GetRequiredService<ISalaryCalculatorService>();
        var evening = await calculator.CalculateUserAndCenterIncome(Assistant(18));
        // At 18:00 the evening rate of 40% applies to 1,100,000 − 100,000 = 1,000,000, giving
        // 400,000 to the provider and 600,000 to the center.
        Assert.Equal((400_000L, 600_000L, 40m), (evening.UserShareAmount, evening.CenterShareAmount, evening.UserPrecent));
        // At 10:00 no saved shift matches, so the general 30% gives 300,000.
        Assert.Equal(300_000, (await calculator.CalculateUserAndCenterIncome(Assistant(10))).UserShareAmount);
        // DoNotUseShift ignores the matching evening shift and applies the general 30%.
        Assert.Equal(300_000, (await calculator.CalculateUserAndCenterIncome(Assistant(18, general: true))).UserShareAmount);

        var doctor = new CalculateUserAndCenterAmountDto(new DoctorCenterService { PaymentMethod = CenterServicePaymentMethodForProvider.Percentage, DoctorFinancialPercent = 20, EveningDoctorFinancialPercent = 0, CalculationBasisPercent = 100 })
            { ProvidingDateTime = DateTime.Today.AddHours(18), Paid = 1_000_000, ServiceCount = 1, CenterDiscount = 0, UserDiscount = 0, ServiceDiscount = 0, DentalKCost = 0 };
        // The doctor's evening rate is 0, so at 18:00 the general 20% of 1,000,000 applies, giving
        // 200,000.
        Assert.Equal(200_000, (await calculator.CalculateUserAndCenterIncome(doctor)).UserShareAmount);
    }
}
