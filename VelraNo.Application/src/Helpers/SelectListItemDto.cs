namespace VelraNo.Application.Helpers;

/// <summary>
/// One entry of a drop-down list: the id and the text shown.
/// </summary>
public class SelectListItemDto
{
    public int Id { get; set; }
    public string Title { get; set; }
}
