/*
 * Positional record for one performed service: name, cost, a breakdown of discounts and of insurer
 * and patient shares, count, an optional comment, and the reception date.
 */
using System;

namespace VelraNo.Domain.Models;
public record DoneServiceModel(
    string ServiceName,
    long ServiceCost,
    long Discount,
    long CenterDiscount,
    long ServiceDiscount,
    long InsuranceContractDiscount,
    long SupplementInsuranceContractDiscount,
    long SupplementInsuranceShareAmount,
    long InsuranceShareAmount,
    long PatientShare,
    int Count,
    string? Comment,
    DateTime ReceptionDate);
