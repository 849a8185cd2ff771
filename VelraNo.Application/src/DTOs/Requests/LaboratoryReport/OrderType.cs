namespace VelraNo.Application.DTOs.Requests.LaboratoryReport;

/// <summary>
/// Shares its name with Gallery's OrderType. Only the namespace tells them apart.
/// </summary>
public enum OrderType
{
    /// <summary>
    /// بر اساس تاریخ پذیرش
    /// </summary>
    ReceptionDate = 1,
    /// <summary>
    /// بر اساس تاریخ پاسخدهی
    /// </summary>
    AnswerDate= 2
}
