/*
 * Holds one allergy recorded for a patient, with the group and sign as both ids and titles, plus a
 * free comment.
 */
namespace VelraNo.Application.DTOs.Responses.Allergies
{
    public class GetPatientAllergiesResponse
    {
        public int Id { get; set; }
        public int AllergiesGroupId { get; set; }
        public int AllergiesSignId { get; set; }
        public string AllergiesGroupTitle { get; set; }
        public string AllergiesSignTitle { get; set; }
        public string Comment { get; set; }
    }
}
