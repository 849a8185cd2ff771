/*
 * Wraps the per-insurance sum rows with their count; the full constructor takes TotalCount from
 * the list, and the empty one leaves Items null and TotalCount zero.
 */
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

namespace VelraNo.Application.DTOs.Responses;

public class SupplementaryInsuranceReportsListResponseDto
{
    public SupplementaryInsuranceReportsListResponseDto()
    {
    }

    /// <summary>
    /// items must not be null, since its Count is read; TotalCount is taken once, so adding to
    /// Items later leaves it behind.
    /// </summary>
    public SupplementaryInsuranceReportsListResponseDto(List<SupplementaryInsuranceReportsResponseDto> items)
    {
        Items = items;
        TotalCount = items.Count;
    }

    public List<SupplementaryInsuranceReportsResponseDto> Items { get; set; }
    public int TotalCount { get; set; }

    /// <summary>
    /// A per-reception row type, distinct from the list's item record declared below under the
    /// plural name; Items does not hold it.
    /// </summary>
    public class SupplementaryInsuranceReportResponseDto
    {
        public int Id { get; set; }
        public string ReceptionNo { get; set; }
        public string? CreationDate { get; set; }
        public string? PatientName { get; set; }
        public string NationalNo { get; set; }
        public string SupplementaryCenterRate { get; set; }
        public string SupplementaryInsuranceContractRate { get; set; }
        public long SupplementaryShare { get; set; }
        public long SupplementaryInsurancePatientShare { get; set; }
        public long SupplementaryInsuranceVatAmount { get; set; }
    }
}

/// <summary>
/// One supplementary insurance's sums over the receptions it covers.
/// </summary>
public record SupplementaryInsuranceReportsResponseDto(string Title, long? SupplementShare, long PatientShare, long ServicesCost, long UsedMaterialCost);
