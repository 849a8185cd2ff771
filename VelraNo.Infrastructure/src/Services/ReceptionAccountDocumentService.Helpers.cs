using System.Text.RegularExpressions;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The helpers the voucher lines of the other pieces call.
/// </summary>
public partial class ReceptionAccountDocumentService
{
    /// <summary>
    /// The text with everything but letters, digits and single spaces taken out, for the line
    /// label of a bank ("بانک  ملت - 1" gives "بانک ملت 1"); null gives an empty text.
    /// </summary>
    private static string CleanText(string text) =>
        Regex.Replace(Regex.Replace(text ?? string.Empty, @"[^\p{L}\p{Nd}\s]", " "), @"\s+", " ").Trim();
}
