namespace VelraNo.Application.DTOs.Responses;

public class GetWarehouseTransferByIdResponse
{
}
