namespace VelraNo.Domain.Enums;

/// <summary>
/// Whether a reception's service line carries a price.
/// </summary>
public enum PriceSourceEnum
{
    WithPrice = 1,
    WithoutPrice = 2
}

/// <summary>
/// Whose share a service follows: the center's or the assistant's.
/// </summary>
public enum FollowRoleEnum
{
    Center = 1,
    Assistant = 2
}

/// <summary>
/// How an assistant is paid: a share of the doctor's services, or on the center's services they do.
/// </summary>
public enum AssistantRuleTypeEnum
{
    SharedWithDoctor = 1,
    SeparatedFromDoctor = 2
}

/// <summary>
/// Who provided a service: the center itself or a third-party center.
/// </summary>
public enum ServiceProviderEnum
{
    Center = 1,
    ThirdPartyCenter = 2
}
