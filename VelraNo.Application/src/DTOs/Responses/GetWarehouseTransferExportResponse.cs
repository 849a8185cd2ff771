/*
 * Keeps only readable titles, names, the transfer date and the document number for each exported
 * transfer row.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// A row of the warehouse transfer list as exported to Excel.
/// </summary>
public class GetWarehouseTransferExportResponse
{
    /// <summary>
    /// Each property carries a Display name, so code that reads the DataAnnotations metadata shows
    /// that caption instead of the property name.
    /// </summary>
    [Display(Name = "شناسه")]
    public int Id { get; set; }
    [Display(Name = "انبار مبدا")]
    public string SourceWarehouseTitle { get; set; }
    [Display(Name = "انبار مقصد")]
    public string DestinationWareHouseTitle { get; set; }
    [Display(Name = "تحویل دهنده")]
    public string DeliveryUserName { get; set; }
    [Display(Name = "تحویل گیرنده")]
    public string TransfereeUserName { get; set; }
    [Display(Name = "تاریخ انتقال")]
    public DateTime TransferDate { get; set; }
    [Display(Name = "شماره سند")]
    public int? AccountDocumentId { get; set; }
}
