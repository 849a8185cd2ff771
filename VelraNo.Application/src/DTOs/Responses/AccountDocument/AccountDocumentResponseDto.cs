/*
 * Carries the account chart as a three-level tree: each group holds general accounts and each
 * general account holds subsidiary accounts. Every level has an Id and a Title, and the lower two
 * also carry their own account number.
 */
using System.Collections.Generic;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.AccountDocument
{
    public class GeneralAccountGroupResponseDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public IEnumerable<GeneralAcountResaponseDto> GeneralAccounts { get; set; }
    }

    public class GeneralAcountResaponseDto
    {
        public int Id { get; set; }
        public int GeneralNumber { get; set; }
        public string Title { get; set; }
        public IEnumerable<SubsidiaryAccountResponseDto> SubsidiaryAccounts { get; set; }
    }

    public class SubsidiaryAccountResponseDto
    {
        public int Id { get; set; }
        public int SubNumber { get; set; }
        public string Title { get; set; }
    }
}
