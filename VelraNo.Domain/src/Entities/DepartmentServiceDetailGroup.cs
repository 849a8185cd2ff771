/*
 * Join entity assigning one ServiceDetailGroup to one Department within a center, one pair per
 * row.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;

namespace VelraNo.Domain.Entities;

public class DepartmentServiceDetailGroup: BaseCenterEntity
{
    public int ServiceDetailGroupId { get; set; }
    public int DepartmentId { get; set; }

    public ServiceDetailGroup ServiceDetailGroup{ get; set; }
    public Department Department { get; set; }
}
