/*
 * Ties a User, as Employee, to this center entity row through EmployeeId.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class EmployeeCenter : BaseCenterEntity
    {
        [ForeignKey(nameof(Employee))]
        public int EmployeeId { get; set; }

        public User Employee { get; set; } = default!;
    }
}
