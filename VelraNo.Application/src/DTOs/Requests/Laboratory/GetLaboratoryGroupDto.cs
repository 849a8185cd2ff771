/*
 * A test group with its name, display order and count of done services.
 */
namespace VelraNo.Application.DTOs.Requests.Laboratory;

public class GetLaboratoryGroupDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int DoneServiceCount { get; set; }
    public int Order { get; set; }
}
