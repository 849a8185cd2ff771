/*
 * Defines a marital status with a required Title of up to 200 characters and an optional Comment.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class MaritalStatus : BaseEntity
    {
        [MaxLength(200), Required]
        public string Title { get; set; }
        [MaxLength(300)]
        public string Comment { get; set; }
    }
}
