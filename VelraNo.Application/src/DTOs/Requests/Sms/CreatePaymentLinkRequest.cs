/*
 * Carries an unsigned payment amount, so a negative value cannot be expressed.
 */
namespace VelraNo.Application.DTOs.Requests.Sms;

public class CreatePaymentLinkRequest
{
    public uint amount { get; set; }
}
