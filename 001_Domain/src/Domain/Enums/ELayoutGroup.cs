namespace Pelrifen.Domain.Enums;

/// <summary>
/// Layout group of a chart of accounts (the name travels in the PlanoConta routes).
/// </summary>
public enum ELayoutGroup
{
    A
}
