/*
 * Persian user-facing texts: four success notices for create, delete, edit and copy, and four
 * notices that a center has hit a license limit.
 */
namespace VelraNo.Shared.Common;

public class AppMessages
{
    public const string Create = "اطلاعات با موفقیت ثبت گردید";
    public const string Delete = "اطلاعات با موفقیت حذف گردید";
    public const string Edit = "اطلاعات با موفقیت ویرایش گردید";
    public const string Copy = "اطلاعات با موفقیت منتقل گردید";
    /// <summary>
    /// The limit messages hold a {0} slot inside brackets, so they must go through string.Format
    /// with a value naming the center; shown raw, the literal braces appear in the text.
    /// </summary>
    public const string ReachingUserCreationLimit = "مرکز [{0}] به حد مجاز افزودن کاربر سیستم رسیده است برای افزودن کاربران بیشتر لایسنس خود را ارتقا دهید";
    public const string ReachingDoctorCreationLimit = "مرکز [{0}] به حد مجاز افزودن پزشک سیستم رسیده است برای افزودن کاربران بیشتر لایسنس خود را ارتقا دهید";
    public const string ReachingDepartmentCreationLimit = "مرکز [{0}] به حد مجاز افزودن بخش در  سیستم رسیده است برای افزودن بخش های  بیشتر لایسنس خود را ارتقا دهید";
    public const string ReachingWithoutLoginCreationLimit = "مرکز [{0}] به حد مجاز افزودن کاربران بدون لاگین در  سیستم رسیده است برای افزودن کاربران  بیشتر لایسنس خود را ارتقا دهید";

}
