/*
 * Assigns a Role to a User within a center, optionally tagged with an AppUserType; UserId and
 * RoleId are both required.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities
{
    public class UserRole : BaseCenterEntity
    {
        public int UserId { get; set; }
        public int RoleId { get; set; }
        public AppUserType? UserType { get; set; }

        public Role Role { get; set; }
        public User User { get; set; }
    }
}
