using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// A material used in a reception, priced through an insurance-amount record and optionally
    /// tied to a done service.
    /// </summary>
    public class UsedMaterial : BaseEntity
    {
        [ForeignKey("Reception")]
        public int ReceptionId { get; set; }
 
        /// <summary>
        /// Required: unlike DoneServiceId this id is not nullable.
        /// </summary>
        public int MaterialInsuranceAmountId { get; set; }

        [ForeignKey("DoneService")]
        public int? DoneServiceId { get; set; }

        /// <summary>
        /// قیمت استیکر
        /// </summary>
        public long MaterialCost { get; set; }


        /// <summary>
        /// قیمت واحد کالا پس از کسر کردن بالک و تخفیفات آن
        /// </summary>

        public decimal UnitCost { get; set; }

        /// <summary>
        /// تعداد بالک یک دستگاه
        /// </summary>

        public decimal Count { get; set; }


        /// <summary>
        /// سهم پرداختی بیمار
        /// </summary>
        public long PatientShareAmount { get; set; }

        /// <summary>
        /// سهم پرداختی بیمه اصلی
        /// </summary>
        public long InsuranceShareAmount { get; set; }

        /// <summary>
        /// سهم پرداختی بیمه تکمیلی
        /// </summary>

        public long SupplementInsuranceShareAmount { get; set; }




        /// <summary>
        /// Money amounts are long, while unit cost and count are decimal, so rounding happens when
        /// totals are stored in the long fields.
        /// </summary>
        public virtual MaterialInsuranceAmount MaterialInsuranceAmount { get; set; }
        public virtual DoneService DoneService { get; set; }
        public virtual Reception Reception { get; set; }
    }
}
