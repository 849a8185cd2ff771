/*
 * Sections of a visit note, numbered 1 to 7, each shown with a Persian label.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

public enum VisitNoteType
{
    [Display(Name = "شرح حال")] History = 1,
    [Display(Name = "تشخیص")] Diagnosis = 2,
    [Display(Name = "دستورات")] Orders = 3,
    [Display(Name = "گزارش")] Report = 4,
    /// <summary>
    /// LightPen stands beside the text sections, so it names a kind of input rather than a subject.
    /// </summary>
    [Display(Name = "قلم نوری")] LightPen = 5,
    [Display(Name = "سابقه دارویی")] DrugHistory = 6,
    [Display(Name = "تاریخچه خانوادگی")] FamilyHistory = 7
}
