using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.CenterService;

/// <summary>
/// One tooth rule of a center service: the tooth's number (none for the contract's teeth), its
/// place in the jaw and its kind.
/// </summary>
public class CenterServiceDetailTeethDto
{
    public char? Number { get; set; }
    public ToothLocation Location { get; set; }
    public ToothType Type { get; set; }
}
