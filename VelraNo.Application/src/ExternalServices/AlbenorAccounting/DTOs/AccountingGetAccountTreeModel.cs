/*
 * Account tree request narrowed by optional group and general account ids and a non-nullable
 * accounting object id; empty response.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountTreeModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? GroupId { get; set; }
        public int? GeneralAccountId { get; set; }
        public int AccountingObjectId { get; set; }
    }

    public record Response
    {
    }
}
