/*
 * Carries an Id and the Name inherited from CreateSurplusageDto.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Deductions;
public class UpdateDeductionDto : CreateSurplusageDto
{
    public int Id { get; set; }
}
