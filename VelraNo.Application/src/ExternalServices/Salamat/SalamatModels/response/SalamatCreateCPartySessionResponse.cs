namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateCPartySessionResponse
{
    public bool IsTwoStep { get; set; }
    public string SessionId { get; set; }
    public List<ContractingPartyLicenseItem> ContractingPartyLicense { get; set; }
    public string FullName { get; set; }
    public string PartnerNN { get; set; }
    public string CellPhone { get; set; }
    public string Gender { get; set; }

    /// <summary>
    /// A licence of the contracting party, with its medical system number.
    /// </summary>
    public class ContractingPartyLicenseItem
    {
        public string NoMedicalSystem { get; set; }
    }
}
