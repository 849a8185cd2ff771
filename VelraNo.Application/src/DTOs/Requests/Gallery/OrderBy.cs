/*
 * Lists the fields a gallery can be sorted by; numbering starts at one, so the default value zero
 * matches no member.
 */
namespace VelraNo.Application.DTOs.Requests.Gallery;

public enum OrderBy
{
    CreateDate = 1,
    FileName = 2,
}
