/*
 * Request body for adding a body organ, optionally placed under a parent organ.
 */
namespace VelraNo.Application.DTOs.Requests.BodyOrgan
{
    public class AddBodyOrganDto
    {
        public string Name { get; set; }
        public int? ParentId { get; set; }
    }
}
