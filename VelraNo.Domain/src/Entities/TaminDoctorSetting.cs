/*
 * Keeps one doctor's service-delivery credentials and cached auth token for a center. It answers
 * three checks: whether the credentials are filled in, whether a token is stored, and whether that
 * token is about to expire.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class TaminDoctorSetting : BaseCenterEntity
    {
        public int DoctorId { get; set; }

        [MaxLength(150)]
        public string ServiceDeliveryUsername { get; set; }  // نام کاربری سجام جهت ارائه خدمات

        [MaxLength(150)]
        public string ServiceDeliveryPassword { get; set; }  // رمز کاربری سجام جهت ارائه خدمات

        [MaxLength(5000)]
        public string AuthToken { get; set; }
        public DateTime AuthTokenExpireDate { get; set; }


        public Doctor Doctor { get; set; }


        /// <summary>
        /// Fails when either credential is null, empty or whitespace, returning false with a fixed
        /// message; otherwise it returns true with an empty message.
        /// </summary>
        public (bool Success, string Message) ValidateForServiceDelivery()
        {
            if (string.IsNullOrWhiteSpace(ServiceDeliveryUsername) || string.IsNullOrWhiteSpace(ServiceDeliveryPassword))
            {
                return (false, "اطلاعات پزشک جهت ارائه خدمات پاراکلینیک وارد نشده است");
            }
            return (true, string.Empty);
        }

        /// <summary>
        /// Treats the token as expired one minute early, measured against local DateTime.Now: with
        /// AuthTokenExpireDate at 10:00, a check at 09:59:30 already returns true.
        /// </summary>
        public bool IsTokenExpired()
        {
            return DateTime.Now > AuthTokenExpireDate.AddMinutes(-1);
        }
        /// <summary>
        /// True when AuthToken holds at least one non-whitespace character. It says nothing about
        /// expiry, so IsTokenExpired is a separate check.
        /// </summary>
        public bool IsTokenProvided()
        {
            return !string.IsNullOrWhiteSpace(AuthToken);
        }
    }
}
