/*
 * Lists routine kinds; Metrica is an alias sharing Metricas' value 2.
 */
namespace Pelrifen.Domain.Enums;

public enum ETipoRotina
{
    Orcamento = 1,
    Metricas = 2,
    VRMaster = 3,
    Metrica = Metricas
}
