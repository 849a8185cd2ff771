/*
 * Labels of a text lab group's parameters, one text field per slot from 1 to 30, tied to its group
 * by LaboratoryGroupId.
 */
namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class TextLaboratoryGroupLabelDto
{
    public int LaboratoryGroupId { get; set; }
    /// <summary>
    /// Slots are fixed properties rather than a list, so the count is fixed at 30 and a further
    /// parameter needs a new property.
    /// </summary>
    public string Parameter1Label { get; set; }
    public string Parameter2Label { get; set; }
    public string Parameter3Label { get; set; }
    public string Parameter4Label { get; set; }
    public string Parameter5Label { get; set; }
    public string Parameter6Label { get; set; }
    public string Parameter7Label { get; set; }
    public string Parameter8Label { get; set; }
    public string Parameter9Label { get; set; }
    public string Parameter10Label { get; set; }
    public string Parameter11Label { get; set; }
    public string Parameter12Label { get; set; }
    public string Parameter13Label { get; set; }
    public string Parameter14Label { get; set; }
    public string Parameter15Label { get; set; }
    public string Parameter16Label { get; set; }
    public string Parameter17Label { get; set; }
    public string Parameter18Label { get; set; }
    public string Parameter19Label { get; set; }
    public string Parameter20Label { get; set; }
    public string Parameter21Label { get; set; }
    public string Parameter22Label { get; set; }
    public string Parameter23Label { get; set; }
    public string Parameter24Label { get; set; }
    public string Parameter25Label { get; set; }
    public string Parameter26Label { get; set; }
    public string Parameter27Label { get; set; }
    public string Parameter28Label { get; set; }
    public string Parameter29Label { get; set; }
    /// <summary>
    /// Parameter30Label is the last slot; no label exists beyond 30.
    /// </summary>
    public string Parameter30Label { get; set; }
}
