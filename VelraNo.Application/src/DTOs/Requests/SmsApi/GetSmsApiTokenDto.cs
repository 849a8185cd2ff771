/*
 * Adds no fields; a token request carries only BaseCenterDto's members.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.SmsApi;
public class GetSmsApiTokenDto : BaseCenterDto
{
}
