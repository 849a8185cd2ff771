/*
 * A named group of attributes that can nest: ParentId points to the parent group and Children
 * lists the subgroups, so a null ParentId marks a top-level group. CategoryId optionally files the
 * group under a GeneralHealthInfoCategory.
 */
using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace VelraNo.Domain.Entities;

public class GeneralHealthInfoGroup : BaseCenterEntity
{
    [MaxLength(100)]
    [Required]
    public string Name { get; set; } = string.Empty;
    [ForeignKey(nameof(Parent))]
    public int? ParentId { get; set; }

    [ForeignKey(nameof(GeneralHealthInfoCategory))]
    public int? CategoryId { get; set; }

    public GeneralHealthInfoGroup? Parent { get; set; }
    /// <summary>
    /// Children and Attributes start as empty lists, so a new group can be filled without null
    /// checks.
    /// </summary>
    public ICollection<GeneralHealthInfoGroup> Children { get; set; } = new List<GeneralHealthInfoGroup>();
    public List<GeneralHealthInfoAttribute> Attributes { get; set; } = new();
    public GeneralHealthInfoCategory? GeneralHealthInfoCategory { get; set; }
}
