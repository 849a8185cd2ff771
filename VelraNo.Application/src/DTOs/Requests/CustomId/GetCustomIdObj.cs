/*
 * Pairs a fixed Id, set only through the constructor, with settable center information.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.CustomId;
public class GetCustomIdObj
{
    public GetCustomIdObj(int id)
    {
        Id = id;
    }

    public int Id { get; }
    public Services.Dto.Requests.BaseCenterDto CenterInfo { get; set; }
}
