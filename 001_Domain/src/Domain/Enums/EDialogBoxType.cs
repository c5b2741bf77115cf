/*
 * Names the dialog box kinds. Members without an initialiser count up from 0, so Exportar is 10,
 * Confirmacao is 11 and EdicaoCancelarConfirmar is 27. The aliases at the end reuse existing
 * values, so Filter equals Filtrar and Warning equals Alerta.
 */
namespace Pelrifen.Domain.Enums
{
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
        Exportar,
        // Kinds the UI's DialogBox and pages name.
        Confirmacao,
        OK,
        Informacao,
        Alerta,
        Progresso,
        Acoes,
        Blank,
        Basico,
        Normal,
        Custom,
        FORM,
        Grid,
        Input,
        Login,
        Danger,
        Exclamation,
        EdicaoCancelarConfirmar,
        // Other spellings the UI uses.
        Filtro = Filtrar,
        Filter = Filtrar,
        /// <summary>
        /// Aliases Confirmar (2), not Confirmacao (11), so Confirm and Confirmacao compare unequal.
        /// </summary>
        Confirm = Confirmar,
        Confirmation = Confirmar,
        Question = Confirmar,
        Info = Informacao,
        Informar = Informacao,
        Warning = Alerta,
        WARNING = Alerta,
        Alert = Alerta
    }
}
