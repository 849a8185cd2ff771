/*
 * A named, typed center folder linked to receptions, and to assistant users through
 * SharedFolderUser; Users starts as an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class SharedFolder : BaseCenterEntity
{
    [MaxLength(100)]
    public string? Name { get; set; }
    public SharedFolderType Type { get; set; }
    public ICollection<Reception> Receptions { get; set; } = null!;
    public ICollection<SharedFolderUser> Users { get; set; } = new List<SharedFolderUser>();
}
