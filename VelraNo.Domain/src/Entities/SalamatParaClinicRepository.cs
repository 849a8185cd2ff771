using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Entities.DoctorFavorites;
using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// A cached paraclinic service record from the Salamat registry.
    /// </summary>
    public class SalamatParaClinicRepository : BaseEntity
    {
        [MaxLength(1000)]
        public string Name { get; set; }
        /// <summary>
        /// پرونده الکترونیک
        /// </summary>
        [MaxLength(100)]
        public string Classification { get; set; }
        /// <summary>
        /// کد پرونده الکترونیک
        /// </summary>
        [MaxLength(100)]
        public string NationalNumber { get; set; }
        /// <summary>
        /// تحت پوشش
        /// </summary>
        [MaxLength(100)]
        public string Coveredsymbol { get; set; }
        /// <summary>
        /// نوع خدمت
        /// </summary>
        [MaxLength(100)]
        public string TypeName { get; set; }
        /// <summary>
        /// حالت خدمت
        /// </summary>
        [MaxLength(100)]
        public string ServiceType { get; set; }
        /// <summary>
        /// Null means the registry gave no count.
        /// </summary>
        public int? Count { get; set; }// not inherited form base 
        /// <summary>
        /// Service description
        /// </summary>
        [MaxLength(100)]
        public string Description { get; set; }
        /// <summary>
        /// شماره ایرانی
        /// </summary>
        [MaxLength(100)]
        public string LoincCode { get; set; }
        public ICollection<PrescribeGroupParaClinic> DoctorReasonForReferenceParaClinics { get; set; }
        public ICollection<DoctorFavoriteParaClinic> DoctorFavoriteParaClinics { get; set; }

    }
}
