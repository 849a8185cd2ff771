namespace VelraNo.Application.DTOs.Requests.Integration;

/// <summary>
/// میزان تحصلات
/// </summary>
public enum Degree
{
    /// <summary>
    /// دیپلم
    /// </summary>
    Diploma = 1,
    /// <summary>
    /// کارشناسی
    /// </summary>
    Associate = 2,
    /// <summary>
    /// کارشناسی ارشد
    /// </summary>
    Bachelor = 3,
    /// <summary>
    /// دکترا
    /// </summary>
    Master = 4,
    /// <summary>
    /// دکترای حرفه ای
    /// </summary>
    Doctoral = 5,
    /// <summary>
    /// Post-Doc
    /// </summary>
    PostDoc = 6
}
