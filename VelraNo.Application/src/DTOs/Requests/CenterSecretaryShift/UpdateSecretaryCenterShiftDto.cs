/*
 * New ranges for the stored secretary shift with the given Id.
 */
namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

public class UpdateSecretaryCenterShiftDto
{
    public int Id { get; set; }
    public IEnumerable<CenterSecretaryShiftRangeDto> Ranges { get; set; }
}
