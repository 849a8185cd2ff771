/*
 * Stores a center's custom code of up to 40 characters for one service under one insurance; both
 * foreign keys are non-nullable.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ServiceDetailCustomCode : BaseCenterEntity
{
    public int ServiceDetailId { get; set; }
    public int InsuranceId { get; set; }
    
    [MaxLength(40)]
    public string? Code { get; set; }

    public ServiceDetail ServiceDetail { get; set; } = null!;
    public Insurance Insurance { get; set; } = null!;
}
