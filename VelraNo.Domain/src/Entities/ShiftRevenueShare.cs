/*
 * Records how the revenue of one attendance shift was split between a person and the center.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class ShiftRevenueShare : BaseEntity
    {
        /// <summary>
        /// The doctor and assistant keys are both optional, and nothing here requires exactly one
        /// of them; only AttendanceId is mandatory.
        /// </summary>
        [ForeignKey("Doctor")]
        public int? DoctorId { get; set; }
        public Doctor Doctor { get; set; }

        [ForeignKey("Assistant")]
        public int? AssistantId { get; set; }
        public User Assistant { get; set; }


        [ForeignKey("Attendance")]
        public int AttendanceId { get; set; }
        public Attendance Attendance { get; set; }

        public long TotalShiftRevenue { get; set; }
        /// <summary>
        /// The percent and both share amounts are nullable, and no arithmetic in this class ties
        /// them to TotalShiftRevenue, so whatever sets them keeps them consistent.
        /// </summary>
        public decimal? UserPercent { get; set; }
        public long? UserShareAmount { get; set; }
        public long? CenterShareAmount { get; set; }


    }
}
