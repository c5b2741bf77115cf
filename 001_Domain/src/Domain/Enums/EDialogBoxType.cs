namespace Pelrifen.Domain.Enums
{
    /// <summary>
    /// Implicit values from 0; later members are added at the end, so keep that order.
    /// </summary>
    public enum EDialogBoxType
    {
        Bloquear,
        Cancelar,
        Confirmar,
        Excluir,
        Filtrar,
        Imprimir,
        Salvar,
        NoAction,
        Padrao,
        Desbloquear,
        Exportar
    }
}
