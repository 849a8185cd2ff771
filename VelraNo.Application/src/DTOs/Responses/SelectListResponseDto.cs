namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// One entry of a drop-down list answer: the id and the text shown.
/// </summary>
public class SelectListResponseDto
{
    public int Id { get; set; }
    public string Title { get; set; }
}
