/*
 * Two layouts for general health info, list or tab, numbered from 1.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum GeneralHealthInfoDisplayMode
{
    [Display(Name = "لیست")] List = 1,
    [Display(Name = "تب")] Tab = 2
}
