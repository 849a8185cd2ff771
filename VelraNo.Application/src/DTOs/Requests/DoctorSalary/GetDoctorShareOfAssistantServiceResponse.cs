/*
 * One row of the doctor's share of an assistant's service: the reception and service it came from,
 * the price, the share rule, the resulting DoctorShareAmount with its description, who created it,
 * and the share before and after discount.
 */
using VelraNo.Application.DTOs.Responses.Reception;

namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetDoctorShareOfAssistantServiceResponse
{
    public int AssistantId { get; set; }
    public string ServiceName { get; set; }
    public int ServiceDetailId { get; set; }
    /// <summary>
    /// Percentage and FixedAmount are both nullable, so a row can carry either form of share rule,
    /// or neither.
    /// </summary>
    public int? Percentage { get; set; }
    public long? FixedAmount { get; set; }
    public int AssistantDoctorId { get; set; }
    public string ReceptionType { get; set; }
    public int ReceptionId { get; set; }
    public int ReceptionNumber { get; set; }
    public DateTime ReceptionDate { get; set; }
    public string ServiceId { get; set; }
    public long ServicePrice { get; set; }
    public string AssistantDoctorName { get; set; }
    public string DoctorName { get; set; }
    public string CenterFee { get; set; }
    public long DoctorShareAmount { get; set; }
    public string DoctorShareAmountDescription { get; set; }
    public string CreatedBy { get; set; }
    public int CreatedById { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public bool IsActivated { get; set; }
    public string ServiceRelatedToChangeSalaryTypeCode { get; set; }
    public string TransferDurationDiscount { get; set; }
    public long Price { get; set; }
    public string ShareBeforeDiscountType { get; set; }
    public long ShareBeforeDiscountAmount { get; set; }
    public string ShareAfterDiscountType { get; set; }
    public long ShareAfterDiscountAmount { get; set; }
}
