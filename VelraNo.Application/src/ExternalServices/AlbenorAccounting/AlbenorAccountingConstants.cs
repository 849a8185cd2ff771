/*
 * Publishes a Base64 form of a private constant's UTF-8 bytes, computed once when the class
 * initializes.
 */
using System.Text;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public static class AlbenorAccountingConstants
{
    private const string _ApiSecret = "<API_SECRET>";

    public static readonly string ApiSecret = Convert.ToBase64String(Encoding.UTF8.GetBytes(_ApiSecret));
}
