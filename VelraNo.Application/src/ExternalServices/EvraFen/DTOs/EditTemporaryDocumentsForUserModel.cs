/*
 * Groups an edit request wrapping one certificate record with an empty response.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;
public class EditTemporaryDocumentsForUserModel
{
    /// <summary>
    /// Nests the whole certificate as one value rather than flat fields.
    /// </summary>
    public record Request(MedicalCertificateDto medicalCertificateDto );

    public record Response();
    /// <summary>
    /// Every field is a string, dates and amounts included; only SuggestedAmountOfTheMedicalCenter
    /// is marked nullable, and Image holds an array of strings.
    /// </summary>
    public record  MedicalCertificateDto(
         string Id,
    string TemporaryCertificate,
    string Firstname,
    string LastName,
    string Personalcode,
    string Province,
    string PatientFirstname,
    string PatientLastName,
    string nationalCodeField,
    string PatientnationalCode,
    string[] Image,
    string DT_Id,
    string MC_Id,
    string Title,
    string CreditNumber,
    string MobilePhoneNumber,
    string CertificateRegisterDate,
    string CertificateRegisterDatemi,
    string DescriptionOfTheCommitment,
    string RelationToPerson,
    string UserLog,
    string ConfirmedAmount,
    string? SuggestedAmountOfTheMedicalCenter,
    string RegisterDate,
    string Fr_Registerdate
    );
}
