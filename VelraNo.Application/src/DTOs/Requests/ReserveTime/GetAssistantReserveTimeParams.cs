/*
 * Query parameters for an assistant's reserve times: department, assistant, optional shift range,
 * a start date and a day count.
 */
using System.ComponentModel.DataAnnotations;


namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetAssistantReserveTimeParams
{
    public int DepartmentId { get; set; }

    /// <summary>
    /// کد دستیار
    /// </summary>
    public int AssistantId { get; set; }
    public int? CenterAssistantShiftRangeId { get; set; }

    /// <summary>
    /// تاریخ درخواستی
    /// </summary>
    public DateTime InputDate { get; set; }


    /// <summary>
    /// Range validation keeps NextDays between 1 and 7 inclusive, so 0 or 8 fails.
    /// </summary>
    [Range(1,7)]
    public int NextDays { get; set; }
}
