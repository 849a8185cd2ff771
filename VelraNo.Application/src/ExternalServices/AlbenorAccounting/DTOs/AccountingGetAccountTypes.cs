namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountTypes
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    /// <summary>
    /// One entry of the list: its id and title, as the document types and statuses answer.
    /// </summary>
    public record Response
    {
        public int Id { get; set; }
        public string? Title { get; set; }
    }
}
