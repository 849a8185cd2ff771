/*
 * Request body for a bank account whose owner is an organization, state, city, clinic or office,
 * chosen by OwnerType. The OwnerId and OwnerType setters work together through SetOwnerId, which
 * copies OwnerId into the one JSON-ignored id property that matches the owner type. Validate adds
 * Sheba checks that attributes cannot express. A sharing account must have a Sheba, and any Sheba
 * given must start with IR and be 26 characters long.
 */
using Newtonsoft.Json;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Bank
{
    public class BankDto : IValidatableObject
    {
        private BankOwnerType _bankOwnerType;
        public int? Id { get; set; }
        [MaxLength(100)]
        public string Name { get; set; }
        [MaxLength(100)]
        public string AccountNumber { get; set; }
        [MaxLength(150)]
        public string Sheba { get; set; }
        /// <summary>
        /// Range on an enum checks its underlying number, so only values 1 through 3 pass.
        /// </summary>
        [Range(1, 3)]
        public BankAccountType AccountTypeId { get; set; }
        [MaxLength(100)]
        public string Branch { get; set; }

        /// <summary>
        /// Backing field for OwnerId; SetOwnerId reads it through the OwnerId getter.
        /// </summary>
        private int _ownerId;
        /// <summary>
        /// Stays false until OwnerType is first assigned, so an OwnerId set earlier is not copied
        /// anywhere until the OwnerType setter copies it.
        /// </summary>
        private bool _ownerTypeSet;
        public int OwnerId
        {
            get => _ownerId;
            set
            {
                _ownerId = value;
                // Setting OwnerType to City and then to State, with OwnerId 7, fills both CityId
                // and StateId with 7, because no step clears an earlier copy.
                if (_ownerTypeSet)
                    SetOwnerId(_bankOwnerType);
            }
        }

        /// <summary>
        /// برای سازمان ها
        /// </summary>
        public bool IsOnlinePayment { get; set; }

        public bool ShowInReception {  get; set; }

        public bool IsCash { get; set; }

        /// <summary>
        /// Nullable, so an absent classification passes Range; a given value must be 1 or 2.
        /// </summary>
        [Range(1, 2)]
        public BankAccountClassification? AccountClassification { get; set; }
        /// <summary>
        /// The setter copies the current OwnerId into the matching field, and a later OwnerId
        /// set copies again: OwnerId 7 and City in either order gives CityId 7.
        /// </summary>
        public BankOwnerType OwnerType
        {
            get => _bankOwnerType;
            set
            {
                _bankOwnerType = value;
                _ownerTypeSet = true;
                SetOwnerId(_bankOwnerType);
            }
        }


        /// <summary>
        /// Newtonsoft.Json skips these, so they are filled only through the OwnerType and OwnerId setters.
        /// </summary>
        [JsonIgnore]
        public int? OrganizationId { get; set; }
        [JsonIgnore]
        public int? StateId { get; set; }
        [JsonIgnore]
        public int? CityId { get; set; }
        [JsonIgnore]
        public int? OfficeId { get; set; }
        [JsonIgnore]
        public int? ClinicId { get; set; }

        /// <summary>
        /// Writes OwnerId into exactly one of the five owner id properties and does not clear the
        /// other four; a value outside the five listed cases writes nothing.
        /// </summary>
        private void SetOwnerId(BankOwnerType owner)
        {
            switch (owner)
            {
                case BankOwnerType.ArganBanks:
                    OrganizationId = OwnerId;
                    break;
                case BankOwnerType.StateBanks:
                    StateId = OwnerId;
                    break;
                case BankOwnerType.CityBanks:
                    CityId = OwnerId;
                    break;
                case BankOwnerType.ClinicBanks:
                    ClinicId = OwnerId;
                    break;
                case BankOwnerType.OfficineBanks:
                    OfficeId = OwnerId;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs as an iterator after attribute validation, so messages are produced as the caller
        /// enumerates. A Sheba of IR followed by 24 characters, 26 in all, passes; IR followed by
        /// 23 characters fails with one message.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Sharing without Sheba reports one message and stops, skipping the format check.
            if (AccountTypeId == BankAccountType.Sharing && string.IsNullOrWhiteSpace(Sheba))
            {
                yield return new ValidationResult("وارد کردن شمار شبا در نوع حساب تسهیمی الزامی می باشد");
                yield break;
            }
            // Uses IsNullOrEmpty, so a whitespace-only Sheba on a non-sharing account reaches the
            // format check and fails it, since it does not start with IR.
            if (!string.IsNullOrEmpty(Sheba))
            {
                // StartsWith is case-sensitive, so a lowercase ir prefix fails; the length of 26
                // includes the two prefix letters.
                if (!Sheba.StartsWith("IR") || Sheba.Length != 26)
                {
                    yield return new ValidationResult("شماره شبا وارد شده معتبر نمی باشد");
                }
            }

        }
    }
}
