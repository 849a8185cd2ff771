/*
 * Stores one paraclinic service entry with its codes, names and group fields, and is reachable
 * from prescribe groups and doctor favorites through two collections.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.DoctorReasonForReference;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class TaminParaClinicRepository : BaseEntity
    {
        /// <summary>
        /// Every string field is capped at 100 characters except SrvName, which allows 1000.
        /// </summary>
        [MaxLength(100)] public string SrvId { get; set; }
        [MaxLength(100)] public string SrvType { get; set; }
        [MaxLength(100)] public string SrvCode { get; set; }
        [MaxLength(1000)] public string SrvName { get; set; }
        [MaxLength(100)] public string DoseCode { get; set; }
        [MaxLength(100)] public string ParGrpCode { get; set; }
        [MaxLength(100)] public string ParGrpDesc { get; set; }
        [MaxLength(100)] public string ParGrpRem { get; set; }
        [MaxLength(100)] public string GsrvCode { get; set; }
        [MaxLength(100)] public string DentalServiceType { get; set; }
        [MaxLength(100)] public string WsSrvCode { get; set; }
        [MaxLength(100)] public string SrvCodeComplete { get; set; }
        /// <summary>
        /// Count is nullable, so an unknown count stays distinct from zero.
        /// </summary>
        public int? Count { get; set; }
        [MaxLength(100)] public string LoincCode { get; set; }
        /// <summary>
        /// These two collections list the PrescribeGroupParaClinic and DoctorFavoriteParaClinic
        /// rows that point at this entry; PrescribeGroupParaClinic comes from the
        /// DoctorReasonForReference namespace imported above.
        /// </summary>
        public ICollection<PrescribeGroupParaClinic> DoctorReasonForReferenceParaClinics { get; set; }
        public ICollection<DoctorFavorites.DoctorFavoriteParaClinic> DoctorFavoriteParaClinics { get; set; }
    }
}
