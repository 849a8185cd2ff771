/*
 * Holds the Excel columns of one tariff service: title, national code, price and four K prices,
 * each column header taken from its Display name.
 */
namespace VelraNo.Application.DTOs.Responses.CenterTariff;

/// <summary>
/// The Excel row of a service of a center tariff.
/// </summary>
public class CenterTariffServiceResponseExportToExcel
{
    [Display(Name = "عنوان خدمت")]
    public string ServiceDetailTitle { get; set; }
    [Display(Name = "کد ملی")]
    public string ServiceDetailNationalCode { get; set; }
    [Display(Name = "قیمت")]
    public long Price { get; set; }
    /// <summary>
    /// These four columns match the K price fields of CenterTariffServiceResponse by name.
    /// </summary>
    [Display(Name = "K فنی")]
    public long TechnicalKPrice { get; set; }
    [Display(Name = "K حرفه ای")]
    public long ProfessionalKPrice { get; set; }
    [Display(Name = "K بیهوشی")]
    public long AnesthesiologistKPrice { get; set; }
    [Display(Name = "K دندانپزشکی")]
    public long DentalKPrice { get; set; }
}
