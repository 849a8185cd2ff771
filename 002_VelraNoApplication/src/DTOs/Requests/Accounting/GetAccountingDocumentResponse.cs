namespace VelraNo.Application.DTOs.Requests.Accounting;

public class GetAccountingDocumentResponse
{
}
