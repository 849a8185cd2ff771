/*
 * Links one user to one role group and records an AppUserType for that link; both navigations are
 * nullable.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;
public class UserRoleGroup : BaseCenterEntity
{
    public int UserId { get; set; }
    public int RoleGroupId { get; set; }
    public AppUserType UserType { get; set; }
    public RoleGroup? RoleGroup { get; set; }
    public User? User { get; set; }
}
