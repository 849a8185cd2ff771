/*
 * Describes one attribute of a general health info setting: its input type, order, width,
 * validation limits and selectable options.
 */
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.GeneralHealthInfoSetting;

public class GeneralHealthInfoAttributeDto
{
    public int Id { get; set; }
    public GeneralHealthInfoAttributeType AttributeType { get; set; }
    public string Name { get; set; }
    public int Order { get; set; }
    public int? Width { get; set; }
    public bool IsRequired { get; set; }
    public int? MaxLength { get; set; }
    public bool IsRTL { get; set; }
    public int? DecimalScale { get; set; }
    public int? IntegerScale { get; set; }
    public bool DuplicateValueNotAllowed { get; set; }
    /// <summary>
    /// Read-only and worked out from AttributeType through GetDisplayName on every read, so it
    /// always follows the current type.
    /// </summary>
    public string AttributeTypeName => AttributeType.GetDisplayName();
    public bool IsDelete { get; set; }
    /// <summary>
    /// Holds domain option entities directly, and starts empty rather than null.
    /// </summary>
    public List<GeneralHealthInfoAttributeOption> Options { get; set; } = [];
}
