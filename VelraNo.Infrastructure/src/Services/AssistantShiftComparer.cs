namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Two assistant shift ranges are the same range when they fall on the same day with the same
/// start and end time; the persons on them are not compared.
/// </summary>
public class AssistantShiftComparer : IEqualityComparer<CenterAssistantShiftRange>
{
    public bool Equals(CenterAssistantShiftRange x, CenterAssistantShiftRange y)
    {
        if (ReferenceEquals(x, y))
            return true;
        if (x is null || y is null)
            return false;
        return x.Date.Date == y.Date.Date && x.StartTime == y.StartTime && x.EndTime == y.EndTime;
    }

    public int GetHashCode(CenterAssistantShiftRange obj) =>
        HashCode.Combine(obj.Date.Date, obj.StartTime, obj.EndTime);
}
