/*
 * User profiles numbered from 1; Fiscal aliases Financeiro, both equal 4.
 */
namespace Pelrifen.Domain.Enums;

public enum EUsuarioPerfil
{
    Diretor=1,
    Gerente=2,
    Supervisor=3,
    Financeiro=4,
    Comprador=5,
    Outros=6,
    Fiscal=Financeiro
}
