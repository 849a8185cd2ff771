/*
 * New title for the awareness method with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.AwarenessMethods;

public class UpdateAwarenessMethodDto
{
    public int Id { get; set; }
    public string Title { get; set; }
}
