/*
 * Defines a membership level by Name only.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class MemberShipLevel: BaseEntity
    {
        public string Name { get; set; }
    }
}
