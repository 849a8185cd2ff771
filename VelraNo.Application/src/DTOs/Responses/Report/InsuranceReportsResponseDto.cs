namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One insurance's totals over the selected receptions: insurance and patient shares, service cost
/// and used-material cost.
/// </summary>
public record InsuranceReportsResponseDto(string InsuranceName, long TotalInsurance, long TotalPatient, long TotalCost, long TotalUsedMaterial);
