/*
 * Registers an external application by required name, optional description and a SecretKey of up
 * to 1000 characters.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class IntegrateApplication : BaseEntity
    {
        [MaxLength(100), Required]
        public string Name { get; set; }

        [MaxLength(200)]
        public string Description { get; set; }

        [MaxLength(1000)]
        public string SecretKey { get; set; }
    }
}
