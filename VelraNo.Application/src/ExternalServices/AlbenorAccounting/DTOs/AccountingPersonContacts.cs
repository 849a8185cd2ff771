namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>The kind of an accounting person's phone number.</summary>
public enum PhoneType
{
    Mobile = 1,
    Home = 2,
    Work = 3,
    Fax = 4
}

/// <summary>A phone number added to an accounting person.</summary>
public record BaseAccountingPersonPhoneRequest : BaseAlbenorAccountingRequest
{
    public string PhoneNumber { get; set; }
    public PhoneType PhoneType { get; set; }
}

/// <summary>An address of an accounting person.</summary>
public record AccountingAddress
{
    public enum AccountingAddressType
    {
        Home = 1,
        Work = 2
    }
}

/// <summary>An address added to an accounting person.</summary>
public record CreateAccountingPersonAddress
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string? Province { get; set; }
        public string? City { get; set; }
        public AccountingAddress.AccountingAddressType AddressType { get; set; }
        public string? Location { get; set; }
        public string? Neighborhood { get; set; }
        public string? PostalCode { get; set; }
        public string? Street { get; set; }
    }
}
