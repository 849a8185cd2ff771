using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Domain.Entities;
namespace VelraNo.Application.Contracts.Services;

/// <summary>
/// سرویس مدیریت ارتباط با سامانه‌های پارا کلینیک
/// </summary>
public interface IParaClinicRepoService
{
    /// <summary>
    ///  ثبت ارتباط پارا کلینیک تامین
    /// </summary>
    /// <param name="taminParaClinicDto">شماره نوبت و کد پارا کلینیک</param>
    /// <returns>شماره نوبت</returns>
    Task<int> AddTaminParaClinicAsync(TaminParaClinicRepoDto taminParaClinicDto);

    /// <summary>
    ///  دریافت ارتباط پارا کلینیک تامین
    /// </summary>
    IQueryable<TaminParaClinicRepository> GetTaminPraClinics();

    /// <summary>
    ///  حذف ارتباط پارا کلینیک تامین
    /// </summary>
    /// <param name="id">شماره نوبت</param>
    Task RemoveTaminParaClinicAsync(int id);

    /// <summary>
    ///  ثبت ارتباط پارا کلینیک سلامت
    /// </summary>
    /// <param name="salamatParaClinicDto">شماره نوبت و کد پارا کلینیک</param>
    /// <returns>شماره نوبت</returns>
    Task<int> AddSalamatParaClinicAsync(SalamatParaClinicRepoDto salamatParaClinicDto);

    /// <summary>
    ///  دریافت ارتباط پارا کلینیک سلامت
    /// </summary>
    IQueryable<SalamatParaClinicRepository> GetSalamatPraClinics();

    /// <summary>
    ///  حذف ارتباط پارا کلینیک سلامت
    /// </summary>
    /// <param name="id">شماره نوبت</param>
    Task RemoveSalamatParaClinicAsync(int id);
}
