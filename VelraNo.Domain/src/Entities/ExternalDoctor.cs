/*
 * A doctor record separate from Doctor, kept as a center entity. It holds required first and last
 * names, a gender, and an optional medical code, mobile and signature image. It also has a
 * required expertise and an owned address, and receptions can refer to it. Two helpers build
 * display names from the stored fields.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class ExternalDoctor : BaseCenterEntity
    {
        #region Properties
        [Required]
        [MaxLength(100)]
        public string FirstName { get; set; } = default!;

        public Gender Gender { get; set; }

        [Required]
        [MaxLength(100)]
        public string LastName { get; set; } = default!;
        [MaxLength(10)]
        public string? MedicalCode { get; set; }
        public int ExpertiseId { get; set; }
        [MaxLength(11)]
        public string? Mobile { get; set; }
        public byte[]? Signature { get; set; }
        public int CustomId { get; set; }
        /// <summary>
        /// Stored through the owned ExternalDoctorAddress, whose nullable province, city and
        /// address fields live with this row.
        /// </summary>
        public ExternalDoctorAddress Address { get; set; }=default!;
        #endregion

        #region Relations

        public Expertise Expertise { get; set; } = default!; //الزامی است که حتما داشته باشیم
        public ICollection<Reception> Receptions { get; set; } = default!;
        #endregion
        /// <summary>
        /// Joins the names with one space, so an empty first name leaves a leading space.
        /// </summary>
        public string GetFullName()
        {
            return this.FirstName + " " + this.LastName;
        }

        /// <summary>
        /// Puts a Persian honorific before the full name: the female form when Gender is Female,
        /// and the male form for every other Gender value.
        /// </summary>
        public string GetFullNameWithGenderPrefix()
        {
            return $"{(Gender == Gender.Female ? "سرکار خانم" : "جناب آقای")} {GetFullName()}";
        }
    }

    /// <summary>
    /// [Owned] makes EF Core store this as part of its owner, with no key of its own.
    /// </summary>
    [Owned]
    public class ExternalDoctorAddress
    {
        public int? ProvinceId { get; set; }
        public int? CityId { get; set; }

        [MaxLength(300)]
        public string? Address { get; set; }
    }
}
