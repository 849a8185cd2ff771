namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountingPersons
{
    public record Request : BaseAlbenorAccountingByCenterRequest
    {
        public int Id { get; set; }
        public int CustomId { get; set; }
        public string FirstName { get; set; }
        public string? LastName { get; set; }
        public string Name { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
    }

    public record Response
    {
    }
}
