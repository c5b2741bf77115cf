/*
 * Form types with explicit, non-contiguous int values, so casting an arbitrary number need not
 * land on a named member.
 */
namespace Sync.Master.Enums;

public enum ETipoFormulario : int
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
