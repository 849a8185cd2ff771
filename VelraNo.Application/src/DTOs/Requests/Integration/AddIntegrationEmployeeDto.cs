using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Integration
{
    /// <summary>
    /// Employee from an outside system, with the sign-in account to create for it. NationalCode
    /// must be exactly 10 characters. Mobile and Phone may be omitted, but when sent they must be
    /// exactly 11.
    /// </summary>
    public class AddIntegrationEmployeeDto
    {
        /// <summary>
        /// شماره پرسنلی
        /// </summary>
        [Required]
        [MaxLength(15)]
        public string PersonalCode { get; set; }

        /// <summary>
        /// نام 
        /// </summary>
        [Required]
        [MaxLength(30)]
        public string FirstName { get; set; }

        /// <summary>
        /// نام خانوادگی
        /// </summary>
        [Required]
        [MaxLength(30)]
        public string LastName { get; set; }

        /// <summary>
        /// نام پدر
        /// </summary>
        [MaxLength(30)]
        public string? FatherName { get; set; }

        /// <summary>
        /// جنسیت
        /// </summary>
        public Gender Gender { get; set; }

        /// <summary>
        /// کد ملی
        /// </summary>
        [StringLength(10, MinimumLength = 10)]
        [Required]
        public string NationalCode { get; set; }

        /// <summary>
        /// محل صدور
        /// </summary>
        [MaxLength(50)]
        public string? BirthPlace { get; set; }

        /// <summary>
        /// تاریخ تولد شمسی
        /// </summary>
        public DateTime? BirthDate { get; set; }

        /// <summary>
        /// ایمیل
        /// </summary>
        [MaxLength(160)]
        [EmailAddress]
        public string? EmailTitle { get; set; }

        /// <summary>
        /// وب سایت
        /// </summary>
        [MaxLength(160)]

        public string? WebSite { get; set; }

        /// <summary>
        /// استان
        /// </summary>
        [MaxLength(50)]
        public string? State { get; set; }

        /// <summary>
        ///  شهرستان
        /// </summary>
        [MaxLength(50)]
        public string? City { get; set; }

        /// <summary>
        /// آدرس
        /// </summary>
        [MaxLength(200)]
        public string? Address { get; set; }

        /// <summary>
        /// موبایل
        /// </summary>
        [StringLength(11, MinimumLength = 11)]
        public string? Mobile { get; set; }

        /// <summary>
        /// تلفن ثابت
        /// </summary>
        [StringLength(11, MinimumLength = 11)]
        public string? Phone { get; set; }

        /// <summary>
        /// وضعیت تاهل
        /// </summary>
        public MarriedStatus MarriedCode { get; set; }

        /// <summary>
        /// مدرک تحصیلی
        /// </summary>
        [Required]
        public Degree EducationCode { get; set; }

        /// <summary>
        ///  توضیحات
        /// </summary>
        [MaxLength(200)]
        public string? Comment { get; set; }

        /// <summary>
        /// فعال
        /// </summary>
        [Required]
        public bool IsActive { get; set; }

        /// <summary>
        /// The account fields start here. UserName is required and at most 40 characters.
        /// </summary>
        [MaxLength(40), Required]
        public string UserName { get; set; }

        [Required]
        public bool IsTwoWayAuthenticate { get; set; }

        /// <summary>
        /// Required applies even though the type is nullable, so null or an empty string fails. A
        /// sent value must be 6 to 30 characters.
        /// </summary>
        [MaxLength(30), MinLength(6), Required]
        public string? Password { get; set; }

        /// <summary>
        /// نمایش شغل
        /// </summary>
        public string? DisplayJob { get; set; }


    }
}
