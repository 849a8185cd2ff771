/*
 * Names a lab kit of up to 250 characters and links it to the service details and lab norm values
 * that use it.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Laboratory;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class LabKit: BaseCenterEntity
    {
        [Required, MaxLength(250)]
        public string Name { get; set; }
        public ICollection<ServiceDetail> ServiceDetails { get; set; }
        public ICollection<LabNormValue> LabNormalValues { get; set; }
    }
}
