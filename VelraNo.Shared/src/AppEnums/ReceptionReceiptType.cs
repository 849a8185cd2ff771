/*
 * Kinds of reception receipt or factor to produce, numbered 1 to 3.
 */
namespace VelraNo.Shared.AppEnums;

public enum ReceptionReceiptType
{
    PatientReceipt = 1,
    PatientFactor = 2,
    SupplementFactor = 3
}
