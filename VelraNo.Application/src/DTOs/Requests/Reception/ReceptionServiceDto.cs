/*
 * Holds one entry of CalculateReceptionAmountDto.DoneServices as plain settable properties, with
 * no logic of its own.
 */
namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// One service of a reception, with its providers, tooth and discounts.
/// </summary>
public class ReceptionServiceDto
{
    public int Count { get; set; }
    public int CenterServiceDetailId { get; set; }
    /// <summary>
    /// This array has no initializer, so it stays null unless the request sets it.
    /// </summary>
    public int[] DoctorIds { get; set; }
    public int? AssistantId { get; set; }
    public DateTime? AnswerDate { get; set; }
    public long? CustomServiceCost { get; set; }
    public long Discount { get; set; }
    public long CenterDiscount { get; set; }
    public long ServiceDiscount { get; set; }
    public string Comment { get; set; }
    public ToothLocation? ToothLocation { get; set; }
    public char? ToothNumber { get; set; }
}
