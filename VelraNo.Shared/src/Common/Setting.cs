/*
 * Flat bag of application-wide settings: external service base URLs, credentials, feature flags
 * and a few numeric defaults, with license URLs nested in a License object. Nothing here validates
 * or supplies defaults, so any value missing from configuration stays null for strings, zero for
 * ints and false for bools.
 */
namespace VelraNo.Shared.Common;

public class Setting
{
    public string ApplicationName { get; set; }
    public string SecretKey { get; set; }
    public string IntegrateAppsSecretKey { get; set; }
    public string BaseSmsApiUrl { get; set; }
    public int ServerId { get; set; }
    public string WinAppLink { get; set; }
    public string AutomationAppId { get; set; }
    public string AutomationSecretId { get; set; }
    public string AutomationBaseUrl { get; set; }
    public string HostAddress { get; set; }
    /// <summary>
    /// Zero when not configured, so callers reading it as a limit get no allowance at all.
    /// </summary>
    public int PatientLimitWithoutPurchase { get; set; }
    public string AlbenorSmsUsername { get; set; }
    public string AlbenorSmsPassword { get; set; }
    public string VelraNoSaleBaseUrl { get; set; }
    /// <summary>
    /// Nullable, so a missing value stays null instead of becoming zero, letting callers tell "no
    /// default city" apart from a real id.
    /// </summary>
    public int? DefaultCityId { get; set; }
    public string ParsianPosRequestPath { get; set; }
    public string ParsianPosResponsePath { get; set; }
    public bool IsDedicated { get; set; }
    public string BehPardakhtPosBaseUrl { get; set; }
    public string AccountingBaseUrl { get; set; }
    public string FileStoreBaseUrl { get; set; }
    public string Version { get; set; }
    public string SepUsername { get; set; }
    public string SepPassword { get; set; }

    /// <summary>
    /// Feature switches; each is false when absent from configuration.
    /// </summary>
    public bool UseNewTaminAuth { get; set; }
    public bool UseBriritiaExternalLogin { get; set; }
    public string ReportFolder { get; set; }
    public bool ShowCertDownloader { get; set; }

    public string AppUrl { get; set; }

    public string PrescribeUrl { get; set; }

    public string PrescribeUrl2 { get; set; }

    public string TaxServiceBaseUrl { get; set; }

    public License License { get; set; }

}
