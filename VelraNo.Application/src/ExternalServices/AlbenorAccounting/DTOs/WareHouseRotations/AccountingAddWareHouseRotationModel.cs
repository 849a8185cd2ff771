/*
 * Shapes the accounting call that adds a warehouse rotation document: the request names a
 * warehouse, user and date with a list of material lines, and the response returns the document
 * number.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;

public class AccountingAddWareHouseRotationModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int WarehouseId { get; set; } // انبار مرجع
        public int UserId { get; set; } // کاربر ثبت کننده سند
        public DateTime Date { get; set; } // تاریخ سند
        /// <summary>
        /// When validated, Description is capped at 1000 characters.
        /// </summary>
        [MaxLength(1000)]
        public string? Description { get; set; } // شرح سند
        public int? OfficeId { get; set; }
        public int? ClinicId { get; set; }

        public List<CreateWareHouseRotationMaterialDto> Materials { get; set; }

        /// <summary>
        /// Starts Materials empty so callers can add lines without a null check.
        /// </summary>
        public Request()
        {
            Materials = new List<CreateWareHouseRotationMaterialDto>();
        }
    }

    public class CreateWareHouseRotationMaterialDto
    {
        public int MaterialId { get; set; } // شناسه کالا
        public int CountedNumber { get; set; } // مقدار سند
        public long? UnitPrice { get; set; }
    }

    /// <summary>
    /// Differs from the request line type by a decimal count and its own office and clinic ids.
    /// </summary>
    public class CreateWareHouseRotationMaterialByItemDto
    {
        public int MaterialId { get; set; } // شناسه کالا
        public decimal CountedNumber { get; set; } // مقدار سند
        public long? UnitPrice { get; set; }
        public int? OfficeId { get; set; }
        public int? ClinicId { get; set; }
    }

    public record Response
    {
        public int Id { get; set; } // شماره سند
    }
}
