/*
 * Holds one nullable IsDelete flag, so it can be true, false or unset.
 */
namespace VelraNo.Application.DTOs.Requests.Secretary;

public class GetSecretaryDto
{
    public bool? IsDelete { get; set; }
}
