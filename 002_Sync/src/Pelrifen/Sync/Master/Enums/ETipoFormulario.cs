/*
 * Form type codes with fixed values that are not contiguous. The explicit numbers, not the member
 * order, define each code.
 */
namespace Pelrifen.Sync.Master.Enums;

public enum ETipoFormulario
{
    FamiliaProduto = 27,
    Fornecedor = 28,
    Mercadologico = 32,
    Produto = 35,
    TipoEntrada = 178,
    TipoSaida = 180,
    ConfigParametros = 9903,
    GrupoContas = 9904,
    PlanoContas = 9905,
    ConfigDashboard = 9906
}
