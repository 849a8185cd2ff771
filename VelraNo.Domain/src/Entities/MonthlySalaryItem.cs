/*
 * Defines a salary item title of up to 300 characters.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class MonthlySalaryItem : BaseEntity
{
    [MaxLength(300)]
    public string Title { get; set; }
}
