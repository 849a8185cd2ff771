/*
 * Gathers the amounts and financial settings used to calculate a provider's and the center's share
 * of a provided service. Each constructor copies one provider kind's settings, assistant or
 * doctor, into shared role-neutral properties. Later calculation can then read FinancialPercent,
 * HolidayFinancialAmount and the rest without knowing which kind it has. The caller must still set
 * every required member, such as ProvidingDateTime, Paid and ServiceCount, in an object
 * initializer.
 */
using System;
using System.Collections.Generic;
using DNTPersianUtils.Core;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;


namespace VelraNo.Application.DTOs.Requests.SalaryService;
using DoctorCenterService = VelraNo.Domain.Entities.DoctorCenterService;

public record CalculateUserAndCenterAmountDto
{
    /// <summary>
    /// Only AssistantCenterService is set and DoctorCenterService stays null; null settings become
    /// 0, so an unset holiday percent reads as 0.
    /// </summary>
    public CalculateUserAndCenterAmountDto(AssistantCenterService service)
    {
        AssistantCenterService = service;
        FinancialPercent = service.AssistantFinancialPercent.GetValueOrDefault();
        FinancialAmount = service.AssistantFinancialAmount.GetValueOrDefault();

        HolidayFinancialPercent = service.HolidayAssistantFinancialPercent.GetValueOrDefault();
        HolidayFinancialAmount = service.HolidayAssistantFinancialAmount.GetValueOrDefault();

        MorningFinancialPercent = service.MorningAssistantFinancialPercent.GetValueOrDefault();
        MorningFinancialAmount = service.MorningAssistantFinancialAmount.GetValueOrDefault();

        EveningFinancialPercent = service.EveningAssistantFinancialPercent.GetValueOrDefault();
        EveningFinancialAmount = service.EveningAssistantFinancialAmount.GetValueOrDefault();

        NightFinancialPercent = service.NightAssistantFinancialPercent.GetValueOrDefault();
        NightFinancialAmount = service.NightAssistantFinancialAmount.GetValueOrDefault();

        PaymentMethod = service.PaymentMethod;
        CalculationBasisPercent = service.CalculationBasisPercent;
    }

    /// <summary>
    /// Mirror of the assistant constructor that reads the doctor columns; AssistantCenterService
    /// stays null here.
    /// </summary>
    public CalculateUserAndCenterAmountDto(DoctorCenterService service)
    {
        DoctorCenterService = service;
        FinancialPercent = service.DoctorFinancialPercent.GetValueOrDefault();
        FinancialAmount = service.DoctorFinancialAmount.GetValueOrDefault();

        HolidayFinancialPercent = service.HolidayDoctorFinancialPercent.GetValueOrDefault();
        HolidayFinancialAmount = service.HolidayDoctorFinancialAmount.GetValueOrDefault();

        MorningFinancialPercent = service.MorningDoctorFinancialPercent.GetValueOrDefault();
        MorningFinancialAmount = service.MorningDoctorFinancialAmount.GetValueOrDefault();

        EveningFinancialPercent = service.EveningDoctorFinancialPercent.GetValueOrDefault();
        EveningFinancialAmount = service.EveningDoctorFinancialAmount.GetValueOrDefault();

        NightFinancialPercent = service.NightDoctorFinancialPercent.GetValueOrDefault();
        NightFinancialAmount = service.NightDoctorFinancialAmount.GetValueOrDefault();

        PaymentMethod = service.PaymentMethod;
        CalculationBasisPercent = service.CalculationBasisPercent;
    }


    /// <summary>
    /// Neither constructor sets the required members, so code creating this record does not compile
    /// unless its initializer sets each of them.
    /// </summary>
    public required DateTime ProvidingDateTime { get; set; }

    /// <summary>
    /// Clock time only: a providing time of 14:30 on any day gives 14:30:00.
    /// </summary>
    public TimeSpan ProvidingTime => ProvidingDateTime.TimeOfDay;

    public required long Paid { get; set; }
    public required int ServiceCount { get; set; }
    public required long CenterDiscount { get; set; }
    public required long UserDiscount { get; set; }
    public required long ServiceDiscount { get; set; }
    public required long DentalKCost { get; set; }
    public decimal CalculationBasisPercent { get; set; }
    /// <summary>
    /// Private setters leave these values to the constructors, or to a with expression that copies
    /// them.
    /// </summary>
    public CenterServicePaymentMethodForProvider PaymentMethod { get; private set; }
    public decimal FinancialPercent { get; private set; }
    public long FinancialAmount { get; private set; }
    public int HolidayFinancialPercent { get; private set; }
    public long HolidayFinancialAmount { get; private set; }
    public int MorningFinancialPercent { get; private set; }
    public long MorningFinancialAmount { get; private set; }
    public int EveningFinancialPercent { get; private set; }
    public long EveningFinancialAmount { get; private set; }
    public int NightFinancialPercent { get; private set; }
    public long NightFinancialAmount { get; private set; }
    public bool DoNotUseShift { get; set; }
    public bool HasShareParticipation { get; set; }
    /// <summary>
    /// After construction exactly one of these two references is non-null, which tells which
    /// constructor built the record.
    /// </summary>
    public AssistantCenterService AssistantCenterService { get; private set;}
    public DoctorCenterService DoctorCenterService { get; private set; }
}
