namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

/// <summary>
/// One range of a secretary shift: a day, its hours, the shift type and the secretaries in it.
/// </summary>
public class CenterSecretaryShiftRangeDto
{
    private List<CenterSecretaryShiftRangePeronDto> _persons;
    public DateTime Date { get; set; }
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    [Required(ErrorMessage = "وارد کردن نوع شیفت الزامی می باشد")]
    [Range(1, 4)]
    public ShiftType ShiftType { get; set; }
    public List<CenterSecretaryShiftRangePeronDto> Persons
    {
        // Each read builds a new list keeping the first entry per SecretaryId; edits to it are not
        // stored.
        get => _persons?.DistinctBy(x => x.SecretaryId).ToList();
        set => _persons = value;
    }
}
