namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class GetCenterTransactionRequestDto
{
    public string AccountingObjectType { get; set; }
    public int AccountingObjectId { get; set; }
}
