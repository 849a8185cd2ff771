/*
 * Two data holders with no behavior: DeleteTaminDrugModel carries only a reception id, and
 * SaveTaminDrugsToDbModel carries one drug line keyed by reception id.
 */
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.Models
{
    public class DeleteTaminDrugModel
    {
        public int ReceptionId { get; set; }
    }

    /// <summary>
    /// مدل ذخیره استعلام اطلاعات دارو تامین 
    /// همچنین مشاهده پاسخ سرویس
    /// </summary>
    public class SaveTaminDrugsToDbModel
    {
        public int ReceptionId { get; set; }
        public string DrugTitle { get; set; }
        public int DrugCount { get; set; }
        public string Instructions { get; set; }
        public string Amount { get; set; }
        public string SrvCode { get; set; }
        /// <summary>
        /// Expression-bodied and get-only, so it always returns 2 and cannot be set by a caller or
        /// a binder.
        /// </summary>
        public int Type => 2;
    }
}
