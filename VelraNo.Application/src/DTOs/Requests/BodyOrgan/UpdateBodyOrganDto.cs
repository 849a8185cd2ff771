/*
 * Request body that updates a body organ's name and parent by its Id.
 */
namespace VelraNo.Application.DTOs.Requests.BodyOrgan
{
    public class UpdateBodyOrganDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? ParentId { get; set; }
    }
}
