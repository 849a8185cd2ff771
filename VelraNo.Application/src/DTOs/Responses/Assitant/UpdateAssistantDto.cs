/*
 * Extends the user edit model with an assistant's service duration in minutes and a flag for an
 * account without login.
 */
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.Assitant
{
    public class UpdateAssistantDto : UserForEditDto
    {
        public int ServiceDeliveryDurationInMinutes { get; set; }
        public bool WithoutLogin { get; set; }

    }
}
