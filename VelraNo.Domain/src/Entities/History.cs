/*
 * Stores one logged event of type PrilalorLogType, with optional links to the reception, patient,
 * doctor, secretary, assistant, creator, gallery item and other records it concerns, plus the
 * client Ip and a description. Every link id is nullable, so a row can reference any subset of
 * them, including none.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities
{
    public class History : BaseCenterEntity
    {
        /// <summary>
        /// CreatorId does not follow the navigation-name-plus-Id pattern for LogCreator, so this
        /// attribute pairs the two. SecretaryId and AssistantId already match their User
        /// navigations by name.
        /// </summary>
        [ForeignKey("LogCreator")]
        public int? CreatorId { get; set; }
        public PrilalorLogType LogType { get; set; }
        public int? ReceptionId { get; set; }
        public int? PatientId { get; set; }
        public int? DoctorId { get; set; }
        public int? SecretaryId { get; set; }
        public int? AssistantId { get; set; }
        public int? GalleryId { get; set; }
        /// <summary>
        /// ServiceDeviceId, CenterTariffId and InsuranceContractId have no navigation property in
        /// this class.
        /// </summary>
        public int? ServiceDeviceId { get; set; }
        public string Ip { get; set; }

        [MaxLength(500)]
        public string Description { get; set; }
        public int? CenterTariffId { get; set; }
        public int? InsuranceContractId { get; set; }

        public virtual Doctor Doctor { get; set; }
        public virtual Patient Patient { get; set; }
        public virtual User Secretary { get; set; }
        public virtual User Assistant { get; set; }
        public virtual User LogCreator { get; set; }
        public virtual Reception Reception { get; set; }
        public DateTime? ObjectCreationDate { get; set; }

        public Gallery Gallery { get; set; }
    }
}
