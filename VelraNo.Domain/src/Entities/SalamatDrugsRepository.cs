using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Entities.DoctorFavorites;
using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// A cached drug record from the Salamat registry, stored as text columns in the registry's own
    /// shape.
    /// </summary>
    public class SalamatDrugsRepository : BaseEntity
    {
        /// <summary>
        /// Salamat clould product identifier
        /// </summary>
        [MaxLength(1000)]
        public string Fullname { get; set; }
        /// <summary>
        /// whole name of the product
        /// </summary>
        [MaxLength(1000)]
        public string Interfacename { get; set; }
        /// <summary>
        /// تیپ
        /// </summary>
        [MaxLength(100)]
        public string Format { get; set; }
        /// <summary>
        /// The MaxLength attribute is placed before the summary but still applies to the property.
        /// </summary>
        [MaxLength(100)]
        /// <summary>
        /// Deisci field containing ingredient name
        /// </summary>
        public string Nationalnumber { get; set; }
        [MaxLength(100)]
        /// <summary>
        /// 7 digit decimal disci service representative for live drugs
        /// </summary>
        public string Genericcode { get; set; }
        /// <summary>
        /// تحت پوشش
        /// </summary>
        [MaxLength(100)]
        public string Iscoverd { get; set; }
        [MaxLength(500)]
        /// <summary>
        /// Disci column containing a search pattern based on the product's Persian and English names
        /// </summary>
        public string Searchclause { get; set; }
        /// <summary>
        /// Consonants that determine the product's prescription intervals for specific centralized services
        /// </summary>
        [MaxLength(100)]
        public string Erx { get; set; }
        /// <summary>
        /// Column containing grouping of percentages and OTC
        /// </summary>
        [MaxLength(100)]
        public string Size { get; set; }
        /// <summary>
        /// Count is required here, while the paraclinic record keeps it nullable.
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// مقدار مصرف
        /// </summary>
        public string Usage { get; set; }
        [MaxLength(100)]
        public string Instruction { get; set; }
        /// <summary>
        /// Two collections of the same drug interference type, one for each side of a drug pair, so
        /// each needs its own relationship configured.
        /// </summary>
        public virtual ICollection<DrugInterference> SalamatDrugInterferences { get; set; }
        public virtual ICollection<DrugInterference> SalamatDrugRepositories { get; set; }
        public ICollection<PrescribeGroupDrug> DoctorReasonForReferenceDrugs { get; set; }
        public ICollection<DoctorFavoriteDrug> DoctorFavoriteDrugs { get; set; }
    }
}
