/*
 * Pairs an AccountingAction, validated to underlying values 1 through 40, with a subsidiary
 * account id.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class AccountDocumentCodingSetting
{
    [Range(1, 40)]
    public AccountingAction TransactionType { get; set; }
    public int SubsidiaryAccountId { get; set; }
}
