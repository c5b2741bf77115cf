/*
 * Names the user actions, numbered from 0 in declaration order. Inserting a member shifts the
 * value of every member after it.
 */
namespace Pelrifen.Domain.Enums
{
    public enum EFunctionType
    {
        Logoff,
        Login,
        Alterar,
        Atualizar,
        AtualizarItens,
        AtualizarKPI,
        Bloquear,
        Cancelar,
        Classificar,
        Consolidar,
        CorrigirIgnorados,
        CorrigirVínculos,
        Criar,
        Desbloquear,
        Digitar,
        Editar,
        EsqueciMinhaSenha,
        Excluir,
        Gerar,
        Importar,
        Inativar,
        Incluir,
        IncluirItens,
        Kpi,
        Reabrir,
        Reativar,
        Recalcular,
        RedefinirSenha,
        ReplicarLogo,
        Vincular
    }
}
