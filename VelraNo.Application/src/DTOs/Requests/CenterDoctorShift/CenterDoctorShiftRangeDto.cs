/*
 * One day's range within a doctor shift, holding the date, start and end times, a shift type from
 * 1 to 4, an optional gap between appointments and the assigned doctors.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift
{
    public class CenterDoctorShiftRangeDto
    {
        private List<CenterDoctorShiftRangePeronDto> _persons;

        public DateTime Date { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        [Required(ErrorMessage = "وارد کردن نوع شیفت الزامی می باشد")]
        [Range(1, 4)]
        public ShiftType ShiftType { get; set; }
        public TimeSpan? TimeBetweenTwoAppointments { get; set; }
        public List<CenterDoctorShiftRangePeronDto> Persons
        {
            // Each read returns a new list with repeated DoctorId values dropped, keeping the
            // first. Null stays null, and adding to the returned list does not change what is
            // stored.
            get => _persons?.DistinctBy(x => x.DoctorId).ToList();
            set => _persons = value;
        }
    }


    public class CenterDoctorShiftRangePeronDto
    {
        public int DoctorId { get; set; }
    }
}
