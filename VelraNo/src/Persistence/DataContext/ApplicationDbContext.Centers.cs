namespace VelraNo.Persistence.DataContext;

/// <summary>
/// The views that IxlaLixService reads its centers and their reserve times from, built over the
/// clinics, the offices and the doctors' reserve times.
/// </summary>
public partial class ApplicationDbContext
{
    /// <summary>
    /// One row per live center, every clinic and then every office.
    /// </summary>
    public IQueryable<CenterInfo> CenterInfo => Clinics.Where(x => !x.IsDelete)
        .Select(x => new CenterInfo
        {
            CenterId = x.UniqeId, Domain = x.Website, NameTitle = x.Name, Title = x.Name, Address = x.Address,
            Phone = x.PrimaryPhoneNumber, AccountingSecretKey = x.AccountingSecretKey,
            RecentlyAdded = new global::VelraNo.Persistence.DataContext.CenterInfo.CenterIds { ClinicId = x.Id, OfficeId = null },
            LicenseOwnerName = x.ClinicManager, PhoneNumber = x.PrimaryPhoneNumber, PhoneExt = x.PrimaryPhoneNumber.Substring(0, 3),
            MobilePhone = x.SecondaryPhoneNumber, CityProvince = x.City.State.Name, StateCity = x.City.Name
        })
        .Concat(Offices.Where(x => !x.IsDelete).Select(x => new CenterInfo
        {
            CenterId = x.UniqeId, Domain = x.Website, NameTitle = x.Title, Title = x.Title, Address = x.Address,
            Phone = x.PrimaryPhoneNumber, AccountingSecretKey = x.AccountingSecretKey,
            RecentlyAdded = new global::VelraNo.Persistence.DataContext.CenterInfo.CenterIds { ClinicId = null, OfficeId = x.Id },
            LicenseOwnerName = x.ClinicManager, PhoneNumber = x.PrimaryPhoneNumber, PhoneExt = x.PrimaryPhoneNumber.Substring(0, 3),
            MobilePhone = x.SecondaryPhoneNumber, CityProvince = x.City.State.Name, StateCity = x.City.Name
        }));

    /// <summary>
    /// The centers looked up by their accounting secret key.
    /// </summary>
    public IQueryable<CenterInfo> Centers => CenterInfo;

    /// <summary>
    /// One row per doctor's reserve time: its time and whether it is active, under its center.
    /// </summary>
    public IQueryable<ReserveTimeValue> ReserveTimeValue => DoctorReserveTimes.Select(x => new ReserveTimeValue
    {
        Id = x.Id, Active = x.IsActive, Value = x.Time,
        ReserveTime = new global::VelraNo.Persistence.DataContext.ReserveTimeValue.Center { CenterId = x.ClinicId != null ? x.Clinic.UniqeId : x.Office.UniqeId }
    });
}

/// <summary>
/// A clinic or an office: its public ids, the names and numbers it is shown with, and its city and
/// province. PhoneExt is the area code, the first three digits of the phone number.
/// </summary>
public class CenterInfo
{
    public Guid CenterId { get; set; }
    public string Domain { get; set; }
    public string NameTitle { get; set; }
    public string Title { get; set; }
    public string Address { get; set; }
    public string Phone { get; set; }
    public string AccountingSecretKey { get; set; }
    public CenterIds RecentlyAdded { get; set; }
    public string LicenseOwnerName { get; set; }
    public string PhoneNumber { get; set; }
    public string PhoneExt { get; set; }
    public string MobilePhone { get; set; }
    public string CityProvince { get; set; }
    public string StateCity { get; set; }
    public string CountryName { get; set; } = "ایران";

    public class CenterIds
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
    }
}

/// <summary>
/// The time of a reserve time, whether it is active, and the center it is under.
/// </summary>
public class ReserveTimeValue
{
    public int Id { get; set; }
    public bool Active { get; set; }
    public TimeSpan? Value { get; set; }
    public Center ReserveTime { get; set; }

    public class Center
    {
        public Guid CenterId { get; set; }
    }
}
