/*
 * Carries one user session's context: user, tenant and integration ids held as strings, per-vendor
 * tokens, base URLs and credentials, subscription, role and package details, and impersonation
 * state. Every member of UserDataDto below has a member in this class with the same name and type,
 * so values can be copied across member by member.
 */
namespace BillingBotWasm.Shared.Services;
public class UserData
{
    public string? UserId { get; set; }
    public string? TenantId { get; set; }
    public string? IntegrationId { get; set; }
    public string? CodeIntegration { get; set; }
    public string? LiveTokenId { get; set; }
    #region Atributos de refresh token de Halo
    public string? TokenHalo { get; set; }
    public string? BaseUrlHalo { get; set; }
    /// <summary>
    /// Stored as a DateTime, while TimeExpirationTokenPax8 below is a double, so the two expiries
    /// cannot be compared directly.
    /// </summary>
    public DateTime TimeExpirationTokenHalo { get; set; }
    #endregion
    #region Atributos de refresh token de Pax8
    public string? TokenPax8 { get; set; }
    public string? AuthorizationCodePax8 { get; set; }
    public bool EnabledPax8OAuth2 { get; set; }
    public double TimeExpirationTokenPax8 { get; set; }
    #endregion
    #region Atributos de Ingram Micro
    public string? TokenIngramMicro { get; set; }
    public string? CustomerNumberIngramMicro { get; set; }
    public string? BaseUrlIngramMicro { get; set; }
    #endregion
    #region Atributos de Twilio
    public string? SIDTwilio { get; set; }
    public string? AuthTwilio { get; set; }
    #endregion
    public string? PaddleSubscriptionId { get; set; }
    public string? Service { get; set; }
    public string? Role { get; set; }
    public string? ProcessPeriod { get; set; }
    public string? Package { get; set; }
    public string? IntegrationIdReadToInvoice { get; set; }
    public bool ManageTwilio { get; set; }
    public string? PrimaryUserEmail { get; set; }
    public string? AccountingIntegrationId { get; set; }
    public string? AccountingMode { get; set; }
    public bool FirstConnection { get; set; }
    public string? Ip { get; set; }
    public string? HelpId { get; set; }
    public string? StateProcessed { get; set; }
    /// <summary>
    /// Starts null rather than empty, so readers must check it before iterating.
    /// </summary>
    public List<string>? Packages { get; set; } = default;
    public bool BNotMatchReadToinvoice { get; set; }
    public bool FilterCSV { get; set; }
    /// <summary>
    /// Non-nullable by type, but null until assigned.
    /// </summary>
    public string IntegrationCSVId { get; set; } = default!;
    /// <summary>
    /// Scopes granted to the current user session (JWT). Used for per-page permission checks in the frontend.
    /// </summary>
    public List<string>? TokenScopes { get; set; }
    /// <summary>
    /// These three impersonation members are also carried by UserDataDto with the same names and
    /// types.
    /// </summary>
    public bool ImpersonationActive { get; set; }
    public string? ImpersonationSourceId { get; set; }
    public string? ImpersonationTargetId { get; set; }
}

/// <summary>
/// Carries a subset of UserData with matching names and types. It leaves out session-only members
/// such as UserId, LiveTokenId, TimeExpirationTokenHalo, Role, Package and Packages.
/// </summary>
public class UserDataDto
{
    public string? TenantId { get; set; }
    public string? IntegrationId { get; set; }
    #region Atributos de refresh token de Halo
    public string? TokenHalo { get; set; }
    public string? BaseUrlHalo { get; set; }
    #endregion
    #region Atributos de refresh token de Pax8
    public string? TokenPax8 { get; set; }
    /// <summary>
    /// Kept as a double to match UserData.TimeExpirationTokenPax8; this class has no expiry member
    /// for the Halo token.
    /// </summary>
    public double TimeExpirationTokenPax8 { get; set; }
    #endregion
    #region Atributos de Ingram micro
    public string? TokenIngramMicro { get; set; }
    public string? BaseUrlIngramMicro { get; set; }
    public string? CustomerNumberIngramMicro { get; set; }
    #endregion
    #region Atributos de Twilio
    public string? SIDTwilio { get; set; }
    public string? AuthTwilio { get; set; }
    #endregion
    public string? Service { get; set; }
    /// <summary>
    /// Scopes granted to the current user session (JWT). Used for per-page permission checks in the frontend.
    /// </summary>
    public List<string>? TokenScopes { get; set; }
    public bool ImpersonationActive { get; set; }
    public string? ImpersonationSourceId { get; set; }
    public string? ImpersonationTargetId { get; set; }
}
