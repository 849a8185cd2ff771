/*
 * Immutable record carrying one reception service's costs, discounts, insurance shares and
 * optional tooth details.
 */
using System;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Models;

/// <summary>
/// Amounts are independent longs; nothing here derives ServiceCost or PatientShare from the others.
/// </summary>
public record ReceptionServiceModel(DateTime ReceptionDate, int DoneServiceId, string Comment, long? DiffAmount, long CenterDiscount, long InsuranceContractDiscount, long ServiceDiscount, long Discount, int Count, long UnitServiceCost, long ServiceCost, long ServiceDiffPrice, long PatientShare, char? ToothNumber, int CenterServiceDetailId, ToothLocation? ToothLocation, int? TreatmentPeriodServiceId, long SupplementInsuranceShareAmount, ToothType? ToothType, long InsuranceShareAmount);
