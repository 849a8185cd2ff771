/*
 * Comparison used to judge a lab normal value, shown by its operator symbol.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum LabNormalValueOperator
{
    /// <summary>
    /// Range is the only member whose display name, min-max, names two bounds rather than one.
    /// </summary>
    [Display(Name = "min-max")] Range = 1,
    [Display(Name = "<")] LessThan = 2,
    [Display(Name = ">")] GreaterThan = 3,
    [Display(Name = "<=")] LessThanEqual = 4,
    [Display(Name = ">=")] GreaterThanEqual = 5,
    [Display(Name = "value")] Value = 6
}
