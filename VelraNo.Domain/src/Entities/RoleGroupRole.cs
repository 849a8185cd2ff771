/*
 * An entry naming one role. Unlike its neighbours, it derives from no base entity.
 */
namespace VelraNo.Domain.Entities;

public class RoleGroupRole
{
    public int RoleId { get; set; }
    public Role Role { get; set; }
}
