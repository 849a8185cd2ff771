/*
 * Nested record types describe a request that wraps one medical certificate payload and a response
 * that carries no data.
 */
using System;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public record CreateMedicalCertificateForUserModel
{

    public record Request(MedicalCertificateDto medicalCertificateDto);
    /// <summary>
    /// Having no members, every Response instance equals every other under record value equality.
    /// </summary>
    public record Response;
    /// <summary>
    /// The positional parameters become properties with exactly these names and casing; record
    /// equality compares the Image array by reference, not by contents.
    /// </summary>
    public record MedicalCertificateDto(long Id, bool TemporaryCertificate, string Firstname, string LastName,
        string Personalcode,
        string Province, string PatientFirstname, string PatientLastName, string nationalCodeField,
        string PatientnationalCode,
        string[] Image, long DT_Id, long MC_Id, string Title, string CreditNumber,
        string MobilePhoneNumber, string CertificateRegisterDate, DateTime CertificateRegisterDatemi,
        string DescriptionOfTheCommitment, int RelationToPerson, string UserLog,
        string ConfirmedAmount, string SuggestedAmountOfTheMedicalCenter, DateTime RegisterDate, string Fr_Registerdate);

}
