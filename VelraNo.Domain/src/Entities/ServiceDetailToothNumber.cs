/*
 * Attaches one tooth number to a ServiceDetail, so several rows with the same ServiceDetailId give
 * one service several teeth.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class ServiceDetailToothNumber : BaseEntity
    {

        public int ServiceDetailId { get; set; }

        /// <summary>
        /// Mapped to a column of SQL type char, so each row holds a single character.
        /// </summary>
        [Column("ToothNumber", TypeName = "char")]
        public char ToothNumber { get; set; }

        public ServiceDetail ServiceDetail { get; set; }
    }
}
