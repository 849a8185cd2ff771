/*
 * One field definition in general health information. It has an AttributeType, a name, a display
 * Order, an optional group, and input limits: width, required, max length, IsRTL, decimal and
 * integer scale, and a no-duplicates flag.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;

public class GeneralHealthInfoAttribute : BaseCenterEntity
{
    public GeneralHealthInfoAttributeType AttributeType { get; set; }
    public string Name { get; set; } = default!;
    public int Order { get; set; }

    /// <summary>
    /// Nullable, so an attribute may sit outside any group; the Group navigation is then null
    /// despite default!.
    /// </summary>
    [ForeignKey(nameof(Group))]
    public int? GroupId { get; set; }
    public int? Width { get; set; }
    public bool IsRequired { get; set; }
    public int? MaxLength { get; set; }
    public bool IsRTL { get; set; }
    public int? DecimalScale { get; set; }
    public int? IntegerScale { get; set; }
    public bool DuplicateValueNotAllowed { get; set; }
    /// <summary>
    /// Starts as an empty list, so choices can be added without a null check; each option has only
    /// an Id and a Name.
    /// </summary>
    public List<GeneralHealthInfoAttributeOption> Options { get; set; } = new();
    
    #region Relations

    public GeneralHealthInfoGroup Group { get; set; } = default!;
    public ICollection<GeneralHealthInformation> GeneralHealthInformation { get; set; } = default!;
    #endregion
}
