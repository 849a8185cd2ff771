/*
 * A room within a department, holding an optional type, custom id, room number, queue display
 * address, queue start number and call-service host. The receptions assigned to it point back
 * through Reception.RoomId.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities
{
    public class Room : BaseEntity
    {
        [MaxLength(150)]
        [Required]
        public string Name { get; set; }
        public int DepartmentId { get; set; }
        public RoomType? Type { get; set; }
        [MaxLength(50)]
        public string QueueDisplayIp { get; set; }
        public int? CustomId { get; set; }
        public int? RoomNumber { get; set; }
        public int? QueueStartNumber { get; set; }
        /// <summary>
        /// IP address of room call device
        /// Setting "Call Service" in ERP
        /// </summary>
        public string CallServiceHost { get; set; }
        public Department Department { get; set; }
        public ICollection<Reception> Receptions { get; set; }
    }
}
