/*
 * Adds an int CustomId to the members inherited from BaseCenterDto.
 */
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.CustomId;
public class GetByCustomIdParams : BaseCenterDto
{
    public int CustomId { get; set; }
}
