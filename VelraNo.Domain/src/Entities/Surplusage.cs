/*
 * Holds a required, center-scoped name; MaxLength with no argument allows the largest length the
 * store permits.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class Surplusage : BaseCenterEntity
    {

        [Required]
        [MaxLength]
        public string Name { get; set; }


    }
}
