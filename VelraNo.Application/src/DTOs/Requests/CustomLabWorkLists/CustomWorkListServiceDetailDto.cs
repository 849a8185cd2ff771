/*
 * One service detail id with its Order value in a custom work list.
 */
namespace VelraNo.Application.DTOs.Requests.CustomLabWorkLists;

public class CustomWorkListServiceDetailDto
{
    public int ServiceDetailId { get; set; }
    public int Order { get; set; }
}
