/*
 * Keeps a Salamat session per patient and doctor: the session string with its required creation
 * time, an optional SamadCode with its own optional time, a coverage flag and a separate
 * IHIOSession value.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class SalamatPatientSession : BaseEntity
    {
        public Patient Patient { get; set; }
        public int PatientId { get; set; }
        [MaxLength(100)]
        public string SamadCode { get; set; }
        public string Session { get; set; }
        public DateTime SessionCreateDate { get; set; }
        public DateTime? SamadCreateDate { get; set; }
        public bool IsCovered { get; set; }
        public Doctor Doctor { get; set; }
        public int DoctorId { get; set; }
        public string IHIOSession { get; set; }
    }
}
