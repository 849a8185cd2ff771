namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class UpdateTreatmentPeriodTimesDto
{
    public int Id { get; set; }
    /// <summary>
    /// The session's new day and time of day.
    /// </summary>
    public DateTime Date { get; set; }
    public TimeSpan Time { get; set; }
}
