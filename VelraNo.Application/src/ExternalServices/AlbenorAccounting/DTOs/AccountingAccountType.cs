/*
 * An empty record type with no members of its own.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingAccountType
{
}
