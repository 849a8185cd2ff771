/*
 * Describes one assistant's monthly work report: month and name labels, a raw byte payload in
 * Data, and rows by reception date.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class GetAssistantMonthlyWorkReportResponse
{
    public string MonthName { get; set; }
    public string AssistantFullName { get; set; }
    public int YearMonth { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public string PersianDateString { get; set; }
    public string AssistantName { get; set; }
    public byte[] Data { get; set; }
    public List<ListDto> List { get; set; }

    /// <summary>
    /// One reception date's row: whole hours worked, the service cost and the assistant's share.
    /// </summary>
    public class ListDto
    {
        public DateTime ReceptionDate { get; set; }
        public int TotalWorkedHour { get; set; }
        public long ServiceCost { get; set; }
        public long AssistantShareAmount { get; set; }
    }
}
