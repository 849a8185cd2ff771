/*
 * Every create-request field plus Id, which picks the pack to change.
 */
namespace VelraNo.Application.DTOs.Requests.MaterialPacks;

public class UpdateMaterialPackRequest : CreateMaterialPackRequest
{
    public int Id { get; set; }
}
