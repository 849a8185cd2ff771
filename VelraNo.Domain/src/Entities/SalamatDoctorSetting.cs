/*
 * Stores per-doctor, per-center Salamat login credentials together with a session string and the
 * time that session was created. The credentials are required; the session and its time stay null
 * until set.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class SalamatDoctorSetting : BaseCenterEntity
    {
        [MaxLength(100)]
        [Required]
        public string DoctorUsername { get; set; }
        [MaxLength(100)]
        [Required]
        public string DoctorPassword { get; set; }
        public string DoctorSession { get; set; }
        public DateTime? SessionCreateDate { get; set; }
        public int DoctorId { get; set; }
        public virtual Doctor Doctor { get; set; }
    }
}
