using VelraNo.Application.DTOs.Requests.Organiaztion;
using VelraNo.Application.DTOs.Responses.Organiaztion;
using VelraNo.Domain.Entities.RecentlyAdded;
namespace VelraNo.Application.Contracts.Services;

/// <summary>
/// سرویس مدیریت سازمان ها و مراکز پزشکی
/// </summary>
public interface IOrganizationService
{
    /// <summary>
    /// ایجاد سازمان جدید با اطلاعات کامل
    /// </summary>
    /// <param name="createOrganizationDto">اطلاعات کامل سازمان شامل نام، شماره تماس، نوع سازمان و آدرس</param>
    /// <returns>سازمان ایجاد شده</returns>
    Task<Organization> AddAsync(CreateOrganizationDto createOrganizationDto);
    
    /// <summary>
    /// بروزرسانی اطلاعات سازمان موجود
    /// </summary>
    /// <param name="editOrganizationDto">اطلاعات جدید سازمان شامل شناسه سازمان، نام، نوع و آدرس</param>
    Task UpdateAsync(EditOrganizationDto editOrganizationDto);
    
    /// <summary>
    /// دریافت لیست سازمان‌ها با فیلتر نام
    /// </summary>
    /// <param name="name">نام یا بخشی از نام سازمان برای فیلترینگ</param>
    /// <returns>لیست سازمان‌ها</returns>
    Task<IEnumerable<OrganizationForResponse>> GetOrganizationsAsync(string name);
    
    /// <summary>
    /// دریافت اطلاعات یک سازمان خاص
    /// </summary>
    /// <param name="id">شناسه سازمان مورد نظر</param>
    /// <returns>اطلاعات سازمان</returns>
    Task<OrganizationForResponse> GetOrganizationAsync(int id);
    
    /// <summary>
    /// حذف سازمان از سیستم
    /// </summary>
    /// <param name="id">شناسه سازمان مورد حذف</param>
    Task DeleteAsync(int id);
    
    /// <summary>
    /// دریافت ساختار درختی سازمان‌ها
    /// </summary>
    /// <returns>لیست درختی سازمان‌ها</returns>
    Task<IEnumerable<OrganizationTreeResponse>> GetOrganizationsTreeAsync();
}
