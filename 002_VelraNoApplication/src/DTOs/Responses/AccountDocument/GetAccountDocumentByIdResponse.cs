namespace VelraNo.Application.DTOs.Responses.AccountDocument;

public class GetAccountDocumentByIdResponse
{
    public DateTime RegisterDate { get; set; }
}
