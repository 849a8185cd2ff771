using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Newtonsoft.Json;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.InsuranceContract
{
    /// <summary>
    /// One priced service in a contract. Members marked JsonIgnore never come from the request body
    /// and are filled in code. PatientPercent is derived, so an InsurancePercent of 70 gives 30.
    /// </summary>
    public class InsuranceContractServiceDto
    {
        public int ServiceDetailId { get; set; }
        [ValidateNever]
        [JsonIgnore]
        public int? InsuranceFundsId { get; set; }

        /// <summary>
        /// مبلغ خدمت
        /// </summary>
        [ValidateNever]
        [JsonIgnore]
        public long ServiceCost { get; set; }

        /// <summary>
        /// درصد پرداخت بیمه
        /// </summary>
        [Range(0, 100)]
        public float InsurancePercent { get; set; }

        /// <summary>
        /// درصد پرداخت بیمار
        /// </summary>
        [Range(0, 100)]
        [ValidateNever]
        [JsonIgnore]
        public float PatientPercent => 100 - InsurancePercent;

        /// <summary>
        /// Always PercentOfAmount, read-only and kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public ComputingDoctorServiceAmountType PaymentMethod => ComputingDoctorServiceAmountType.PercentOfAmount;

        /// <summary>
        /// سقف پرداخت بیمه
        /// </summary>
        public long InsurancePaymentCeiling { get; set; }


        /// <summary>
        /// مبلغ ثابت بیمه
        /// </summary>
        public long InsuranceFixedAmount { get; set; }

        /// <summary>
        /// سهم بازخرید
        /// </summary>
        [ValidateNever]
        public long FeedBackAmount { get; set; }

        /// <summary>
        /// سهم گرد کردن
        /// </summary>
        public long RoundingOffset { get; set; }

        [ValidateNever]
        [JsonIgnore]
        public long? DiffPrice { get; set; }

        [ValidateNever]
        [JsonIgnore]
        public int? ClinicId { get; set; }

        [ValidateNever]
        [JsonIgnore]
        public int? OfficeId { get; set; }

        [JsonIgnore]
        public long TechnicalKCost { get; set; }


        [JsonIgnore]
        public long ProfessionalKCost { get; set; }


        [JsonIgnore]
        public long AnesthesiologistKCost { get; set; }

        [JsonIgnore]
        public long DentalKCost { get; set; }

        [ValidateNever]
        [JsonIgnore]
        public bool HasFormula { get; set; }

        /// <summary>
        /// دنداهای تحت تاثیر خدمت در صورت درصدی بودن کسورات
        /// </summary>
        public List<CenterServiceDetailTeethDto> Teeth { get; set; }
    }
}
