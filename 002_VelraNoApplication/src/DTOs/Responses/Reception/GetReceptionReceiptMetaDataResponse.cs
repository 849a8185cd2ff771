namespace VelraNo.Application.DTOs.Responses.Reception;

public class GetReceptionReceiptMetaDataResponse
{
    public class CenterInfoDto
    {
    }

    public class ReceiptMetaDataDto
    {
    }
}
