/*
 * Input kinds for a general health info attribute, numbered 1 to 12 in declaration order. Each has
 * a Persian display name through DisplayAttribute.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum GeneralHealthInfoAttributeType
{
    [Display(Name = "متن تک خطی")] Text = 1,
    [Display(Name = "چک باکس")] CheckBox = 2,
    /// <summary>
    /// 3 equals Text | CheckBox bitwise, but the enum has no Flags attribute, so TextCheckBox is a
    /// separate member and not a combination of the other two.
    /// </summary>
    [Display(Name = "چک باکس و متن")] TextCheckBox = 3,
    [Display(Name = "رادیو باتن")] RadioButton = 4,
    [Display(Name = "چند گزینه ای")] Select = 5,
    [Display(Name = "متن چند خطی")] MultiLineText = 6,
    [Display(Name = "تاریخ")] DateTime = 7,
    [Display(Name = "تلفن")] Phone = 8,
    [Display(Name = "چند گزینه ای چند انتخابی")] SelectMultiple = 9,
    [Display(Name = "عددی")] Number = 10,
    [Display(Name = "مبلغ")] Price = 11,
    [Display(Name = "نام کامل")] FullName = 12
}
