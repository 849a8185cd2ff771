/*
 * Builds a three-level place hierarchy: a province lists its cities, and a city lists its areas.
 * Both cities and areas keep collections of the patients that reference them, so a patient can be
 * tied at either level.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class IranProvince : BaseEntity
    {
        public string Name { get; set; }
        public List<IranCity> Cities { get; set; }
    }
    public class IranCity : BaseEntity
    {
        public string Name { get; set; }
        public ICollection<Patient> Patients { get; set; }
        public ICollection<IranCityArea> Areas { get; set; }
    }

    public class IranCityArea : BaseEntity
    {
        public string Name { get; set; }
        public ICollection<Patient> Patients { get; set; }
    }
}
