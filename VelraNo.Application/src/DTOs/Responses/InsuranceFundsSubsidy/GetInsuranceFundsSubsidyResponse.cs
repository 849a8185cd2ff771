/*
 * One subsidy of an insurance fund, given as an optional percent or an optional amount.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Application.DTOs.Responses.InsuranceFundsSubsidy;

public class GetInsuranceFundsSubsidyResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    [ForeignKey("InsuranceFunds")]
    public int InsuranceFundsId { get; set; }
    /// <summary>
    /// When validated, Range accepts 0 through 100, so 150 fails, while a null passes.
    /// </summary>
    [Range(0, 100)]
    public int? SubsidyPercent { get; set; }
    public int? SubsidyAmount { get; set; }
}
