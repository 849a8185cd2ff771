/*
 * Holds one custom lab work list with its optional service details, each giving id, title and
 * order.
 */
namespace VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
public class GetCustomLabWorkListByIdResponseDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public IEnumerable<ServiceDetailsDto>? ServiceDetails { get; set; }

    public class ServiceDetailsDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int Order { get; set; }
    }
}
