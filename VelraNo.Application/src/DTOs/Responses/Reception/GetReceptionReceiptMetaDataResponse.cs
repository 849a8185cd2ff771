namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// What a reception receipt prints besides the reception: the center's name, address, phone and logo.
/// </summary>
public class GetReceptionReceiptMetaDataResponse
{
    public ReceiptMetaDataDto ReceiptMetaData { get; set; }

    public class CenterInfoDto
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string PrimaryPhoneNumber { get; set; }
        public string Logo { get; set; }
    }

    public class ReceiptMetaDataDto
    {
        public CenterInfoDto CenterInfo { get; set; }
    }
}
