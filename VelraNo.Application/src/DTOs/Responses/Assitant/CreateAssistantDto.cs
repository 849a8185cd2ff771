/*
 * Extends the user create model with an assistant's service duration in minutes and a flag for an
 * account without login.
 */
using VelraNo.Application.DTOs.Requests.User;

namespace VelraNo.Application.DTOs.Responses.Assitant
{
    public class CreateAssistantDto : UserForCreateDto
    {
        public int ServiceDeliveryDurationInMinutes { get; set; }
        public bool WithoutLogin { get; set; }
    }
}
