/*
 * Stores a location belonging to a BaseCenter: address, titles, phone numbers, a time zone id, and
 * a user name with its normalized form. Unlike most entities here, it derives from BaseEntity and
 * declares CenterId itself, tied to Center by ForeignKey(nameof(Center)).
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class Spot : BaseEntity
    {
        [ForeignKey(nameof(Center))]
        public int CenterId { get; set; }

        /// <summary>
        /// Where MaxLength and StringLength both appear they carry the same limit, so changing one
        /// means changing the other to match.
        /// </summary>
        [MaxLength(500)]
        [StringLength(500)]
        public string Address { get; set; }

        [StringLength(100)]
        public string Title { get; set; }

        [StringLength(200)]
        public string EnglishTitle { get; set; }

        /// <summary>
        /// UserName and NormalizedUserName are both required, and nothing in this class derives one
        /// from the other, so callers set both.
        /// </summary>
        [StringLength(450)]
        [Required]
        public string UserName { get; set; }

        [StringLength(450)]
        [Required]
        public string NormalizedUserName { get; set; }

        [MaxLength(100)]
        [StringLength(100)]
        public string Phone1 { get; set; }

        [MaxLength(100)]
        [StringLength(100)]
        public string Phone2 { get; set; }

        [MaxLength(100)]
        [StringLength(100)]
        public string Phone3 { get; set; }

        [MaxLength(100)]
        [StringLength(100)]
        public string MobilePhone { get; set; }

        [StringLength(1000)]
        public string TimeZoneInfoId { get; set; }
        public BaseCenter Center { get; set; }
    }
}
