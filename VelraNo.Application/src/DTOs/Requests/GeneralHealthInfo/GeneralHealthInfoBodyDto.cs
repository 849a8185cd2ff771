/*
 * One answer to a health-history attribute, named by AttributeId, given as a check flag, free
 * text, one option or several options.
 */
namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfo;

public class GeneralHealthInfoBodyDto
{
    public int AttributeId { get; set; }
    public bool Checked { get; set; }
    public string Text { get; set; }

    public int? SelectedOptionId { get; set; }

    public int[] MultipleSelectedOptionIds { get; set; }
}
