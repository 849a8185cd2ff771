/*
 * Two response shapes for a stored health-history answer: a basic one with the attribute type,
 * group id and option list, and a fuller one that also carries the group name and the names of the
 * chosen options.
 */
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfo;

public class GeneralHealthInfoBodyResponse
{
    public int Id { get; set; }

    public GeneralHealthInfoAttributeType AttributeType { get; set; }

    public bool Checked { get; set; }
    public string Text { get; set; }

    public int AttributeId { get; set; }

    public int? GroupId { get; set; }

    public int? SelectedOptionId { get; set; }

    public int[] MultipleSelectedOptionIds { get; set; }

    /// <summary>
    /// Holds the domain option entities themselves rather than a separate response type.
    /// </summary>
    public List<GeneralHealthInfoAttributeOption> Options { get; set; }
}


/// <summary>
/// Repeats every field of the basic response and adds Group and MultipleSelectedOptionNames; the
/// two classes share no base type, so a field added to one must be added to the other by hand.
/// </summary>
public class GeneralHealthInfoBodyFullDataResponse
{
    public int Id { get; set; }

    public GeneralHealthInfoAttributeType AttributeType { get; set; }

    public bool Checked { get; set; }
    public string Text { get; set; }

    public int AttributeId { get; set; }

    public int? GroupId { get; set; }
    public string Group { get; set; }

    public int? SelectedOptionId { get; set; }

    public int SelectedOptionText { get; set; }


    public int[] MultipleSelectedOptionIds { get; set; }
    public string[] MultipleSelectedOptionNames { get; set; }


    public List<GeneralHealthInfoAttributeOption> Options { get; set; }
}
