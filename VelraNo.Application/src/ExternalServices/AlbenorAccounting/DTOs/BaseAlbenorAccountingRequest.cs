namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>
/// Base of every request to the accounting service: the center's access token, sent as a bearer
/// header.
/// </summary>
public record BaseAlbenorAccountingRequest
{
    public string AccessToken { get; set; }
}

/// <summary>
/// Base of the requests that the accounting service answers for the center of the token.
/// </summary>
public record BaseAlbenorAccountingByCenterRequest : BaseAlbenorAccountingRequest;

/// <summary>
/// A request for one page of a list.
/// </summary>
public record BaseAlbenorAccountingPagingRequest : BaseAlbenorAccountingRequest
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}

/// <summary>
/// A request for one page of a list of the token's center.
/// </summary>
public record BaseAlbenorAccountingByCenterPagingRequest : BaseAlbenorAccountingByCenterRequest
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
