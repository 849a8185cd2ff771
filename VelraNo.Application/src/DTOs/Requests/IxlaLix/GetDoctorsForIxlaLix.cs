/*
 * Flat doctor record that combines contact, location and identity fields with reception hours and
 * the centers where the doctor can be booked.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class GetDoctorsForIxlaLix
{
    public string DoctorName { get; set; }
    public string sap_code { get; set; }
    public string telext { get; set; }
    public string phone { get; set; }
    public string tel_ext { get; set; }
    public string fix_tell { get; set; }
    public int symbol_id { get; set; }
    public string desc { get; set; }
    public string hdtell { get; set; }
    public string mobile { get; set; }
    public string GuildText { get; set; }
    public int specs_id { get; set; }
    public string province_id { get; set; }
    public string city_id { get; set; }
    public string address { get; set; }
    public string Location { get; set; }
    /// <summary>
    /// Starts as an empty list, so hours can be added without a null check. Each entry is the time
    /// of one reserve time.
    /// </summary>
    public List<DoctoresReserveTime> ReceptionInfoHours { get; set; } = [];
    public int? CodeMeli { get; set; }
    public string FullName { get; set; }
    public string? Picture { get; set; }
    public string ApplicationsDictionariesCalendarType { get; set; }
    /// <summary>
    /// Unlike ReceptionInfoHours, this list has no initializer, so it stays null until set.
    /// </summary>
    public List<DoctorCenterResponse> ServiceCenters { get; set; }
}
