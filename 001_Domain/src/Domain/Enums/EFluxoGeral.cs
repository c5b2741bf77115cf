namespace Pelrifen.Domain.Enums;

/// <summary>
/// Flow of a chart of accounts layout: E = Gerencial, F = Financeiro (the names travel in the PlanoConta routes).
/// </summary>
public enum EFluxoGeral
{
    E,
    F
}
