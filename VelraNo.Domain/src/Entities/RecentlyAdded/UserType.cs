/*
 * Records one AppUserType value for a user, scoped to an office or clinic through
 * BaseCenterEntity.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities.RecentlyAdded;

public class UserType : BaseCenterEntity
{
    [ForeignKey(nameof(User))]
    public int UserId { get; set; }
    public AppUserType UserTypeId { get; set; }

    public virtual User User { get; set; }

}
