/*
 * Holds a delivered-prescription header and its line items. The header pairs NationalCode and
 * PATIENT_NATCODE with doctor, party and service-type fields, and it carries non-nullable long ids
 * and double prices, where TaminDeliveredPrescribtion uses nullable ints. Its Details list holds
 * the items.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class TaminDeliveredPrescribtionV1 : BaseCenterEntity
    {
        public string NationalCode { get; set; }
        public long REGISTER_ID { get; set; }  // یک شماره ملی فیک جهت اتصال به مفاهیم ثبت نسخه
        public long EPRSC_ID { get; set; }
        public string PATIENT_NATCODE { get; set; }
        public string DOC_MDID { get; set; }// یک شماره ملی فیک جهت اتصال به مفاهیم ثپت نسخه
        public string DOC_FULL_NAME { get; set; }
        public string DOC_SPEC_CODE { get; set; }
        public string DOC_SPEC_DESC { get; set; }
        public string PAR_CODE { get; set; } //شماره تعرفه نسخه
        public string PAR_NAME { get; set; } //نام داروخانه
        public string PAR_USER { get; set; }
        public string PARTYPECODE { get; set; }
        public string PARTYPEDESC { get; set; }
        public string PRESCDATE { get; set; }
        public string REGDATE { get; set; }
        /// <summary>
        /// Prices are doubles, so sums of them can carry binary rounding error; for example, 0.1 +
        /// 0.2 gives 0.30000000000000004.
        /// </summary>
        public double REQUEST_PRICE { get; set; }
        public double IS_PRICE { get; set; }
        public double TECH_PRICE { get; set; }
        public string MONTH { get; set; }
        public string SERVICE_TYPE_CODE { get; set; }
        public string SERVICE_TYPE_DESC { get; set; }
        public string YEAR { get; set; }
        public string TECH_MDID { get; set; }
        /// <summary>
        /// Details stays null until assigned, because nothing here creates the list.
        /// </summary>
        public List<TaminDeliveredPrescribtionV1PrescriptionDetail> Details { get; set; }
    }

    /// <summary>
    /// A line item with a tariff code and name, a quantity, and item and requested prices, both
    /// plain and IS variants. It has no base class, no Id property and no reference back to its
    /// header.
    /// </summary>
    public class TaminDeliveredPrescribtionV1PrescriptionDetail
    {
        public string TAREF_CODE { get; set; }
        public string TAREF_Name { get; set; }
        public int QTY { get; set; }
        public double ITEM_PRICE { get; set; }
        public double REQUEST_PRICE { get; set; }
        public double ITEM_IS_PRICE { get; set; }
        public double REQUEST_IS_PRICE { get; set; }
        /// <summary>
        /// SPIRAL and IS2K are plain flags that nothing in this file reads.
        /// </summary>
        public bool SPIRAL { get; set; }
        public bool IS2K { get; set; }
        public double TECH_PRICE { get; set; }
    }
}
