/*
 * Full view of one supplementary insurance contract: title, dates, tariff, calculation settings,
 * discounts, patient group, active flag and its service entries.
 */
using VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.SupplementaryInsuranceContract;

public class GetSupplementaryInsuranceContractsByIdResponse
{
    public int Id { get; set; }

    /// <summary>
    /// null! tells the compiler that Title is non-null without assigning a value, so it stays null
    /// until it is set.
    /// </summary>
    public string Title { get; set; } = null!;
    public int SupplementaryInsuranceId { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public int MainCenterTariffId { get; set; }

    [MaxLength(500, ErrorMessage = "توضیحات ثبت شده نباید بیشتر از پانصد حرف باشد")]
    public string? Comment { get; set; }

    public SupplementaryInsuranceContractType CalculationType { get; set; }
    public SupplementInsuranceCalculationOrderType CalculationOrderType { get; set; }

    public bool UnlimitedPayment { get; set; }
    /// <summary>
    /// Both discount fields are nullable, so a contract may carry either, both or neither.
    /// </summary>
    public int? DiscountPercent { get; set; }
    public long? DiscountAmount { get; set; }
    public int DiscountPercentForSupplementInsurance { get; set; } = 0;

    public int? PatientGroupId { get; set; }
    public bool IsActive { get; set; }
   

    /// <summary>
    /// Has no initialiser, so Services is null until it is set.
    /// </summary>
    public IEnumerable<SupplementaryInsuranceContractServiceDto> Services { get; set; }

}
