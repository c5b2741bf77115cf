/*
 * Provides the fixed option lists for trigger screens: status, action, routine, information and
 * condition codes for the grid, and day, month, hour and minute choices for scheduling. One shape
 * serves every list, with Id as the code, Descricao as the label and Image as an icon class name.
 * GrupoId is set only in Rotina and Informacao, where it points at the Id of a parent in another
 * list, chaining Acao to Rotina to Informacao. Each method builds a new list per call, so nothing
 * is shared between callers.
 */
namespace Pelrifen.Domain.Data;

public class GatilhoAuxiliaryData
{
    #region GatilhoGrid

    public string Id { get; set; }
    public string Descricao { get; set; }
    /// <summary>
    /// Empty except in Rotina, where it holds an Acao Id, and in Informacao, where it holds a
    /// Rotina Id.
    /// </summary>
    public string GrupoId { get; set; }
    public string Image { get; set; }

    public static List<GatilhoAuxiliaryData> Status()
    {
        return [
            new() {Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new() {Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo"}
        ];
    }

    /// <summary>
    /// Same two entries as Status plus a combined entry whose Id joins both codes with a comma, so
    /// one choice can stand for either status.
    /// </summary>
    public static List<GatilhoAuxiliaryData> StatusAll()
    {
        return [
            new() {Id = "A", Descricao = "Ativo", Image = "icon-grid-status-ativo"},
            new() {Id = "I", Descricao = "Inativo", Image = "icon-grid-status-inativo"},
            new() {Id = "A,I", Descricao = "Ambos", Image = "icon-grid-status-todos"}
        ];
    }

    public static List<GatilhoAuxiliaryData> Acao()
    {
        return [
            new() {Id = "EA", Descricao = "Análise", Image = "icon-grid-acao-analise"},
            new() {Id = "CS", Descricao = "Consulta", Image = "icon-grid-acao-consulta"},
            new() {Id = "LE", Descricao = "Lembrete", Image = "icon-grid-acao-lembrete"}
        ];
    }

    /// <summary>
    /// The combined last entry lists all three Acao codes comma-separated, as "EA,CS,LE".
    /// </summary>
    public static List<GatilhoAuxiliaryData> AcaoAll()
    {
        return [
            new() {Id = "EA", Descricao = "Análise", Image = "icon-grid-acao-analise"},
            new() {Id = "CS", Descricao = "Consulta", Image = "icon-grid-acao-consulta"},
            new() {Id = "LE", Descricao = "Lembrete", Image = "icon-grid-acao-lembrete"},
            new() {Id = "EA,CS,LE", Descricao = "Ambos", Image = "icon-grid-status-todos"}
        ];
    }

    /// <summary>
    /// Each GrupoId is one of the Acao Ids: ORC and ADR sit under CS, LTC and VRM under LE, and MET
    /// under EA.
    /// </summary>
    public static List<GatilhoAuxiliaryData> Rotina()
    {
        return [
            new() {Id = "ORC", Descricao = "Orçamento", GrupoId = "CS", Image = "icon-grid-orcamento"},
            new() {Id = "LTC", Descricao = "Limite de Compra", GrupoId = "LE", Image = "icon-grid-limitecompra"},
            new() {Id = "ADR", Descricao = "Apuração de Resultado", GrupoId = "CS", Image = "icon-grid-apuracao"},
            new() {Id = "VRM", Descricao = "VR Master", GrupoId = "LE", Image = "icon-grid-vrmaster"},
            new() {Id = "MET", Descricao = "Métricas", GrupoId = "EA", Image = "icon-grid-metricas"}
        ];
    }

    /// <summary>
    /// Each GrupoId is a Rotina Id: ORC has 001 and 002, MET has 003 to 006, ADR has 008 and 009,
    /// and LTC and VRM have one each. Ids are zero-padded three-digit strings.
    /// </summary>
    public static List<GatilhoAuxiliaryData> Informacao()
    {
        return [
            new() {Id = "001", Descricao = "Criar Meta de Venda", GrupoId = "ORC", Image = "icon-grid-informacao"},
            new() {Id = "002", Descricao = "Calcular Meta de Venda", GrupoId = "ORC", Image = "icon-grid-informacao"},
            new() {Id = "003", Descricao = "Painel de Venda", GrupoId = "MET", Image = "icon-grid-informacao"},
            new() {Id = "004", Descricao = "Painel de Contribuição", GrupoId = "MET", Image = "icon-grid-informacao"},
            new() {Id = "005", Descricao = "Painel de Compra", GrupoId = "MET", Image = "icon-grid-informacao"},
            new() {Id = "006", Descricao = "Painel de Despesa", GrupoId = "MET", Image = "icon-grid-informacao"},
            new() {Id = "007", Descricao = "Exportar Limite", GrupoId = "LTC", Image = "icon-grid-informacao"},
            new() {Id = "008", Descricao = "Gerar Gerencial", GrupoId = "ADR", Image = "icon-grid-informacao"},
            new() {Id = "009", Descricao = "Gerar Financeiro", GrupoId = "ADR", Image = "icon-grid-informacao"},
            new() {Id = "010", Descricao = "Diversas", GrupoId = "VRM", Image = "icon-grid-informacao"}
        ];
    }

    public static List<GatilhoAuxiliaryData> Condicao()
    {
        return [
            new() {Id = "CP", Descricao = "Cenário Positivo", Image = "icon-grid-condicaopositiva"},
            new() {Id = "CN", Descricao = "Cenário Negativo", Image = "icon-grid-condicaonegativa"},
            new() {Id = "NA", Descricao = "Não Condicional", Image = "icon-grid-naocondicional"}
        ];
    }

    #endregion

    #region GatilhoConfiguracao

    /// <summary>
    /// The "*" entry comes first and stands for every day; the rest number days from 0 for Sunday
    /// to 6 for Saturday, the same order as System.DayOfWeek.
    /// </summary>
    public static List<GatilhoAuxiliaryData> DiaSemana()
    {
        return [
            new() {Id = "*", Descricao = "Todos"},
            new() {Id = "0", Descricao = "Domingo"},
            new() {Id = "1", Descricao = "Segunda"},
            new() {Id = "2", Descricao = "Terça"},
            new() {Id = "3", Descricao = "Quarta"},
            new() {Id = "4", Descricao = "Quinta"},
            new() {Id = "5", Descricao = "Sexta"},
            new() {Id = "6", Descricao = "Sábado"}
        ];
    }

    public static List<GatilhoAuxiliaryData> Meses()
    {
        return [
            new() {Id = "*", Descricao = "Todos"},
            new() {Id = "1", Descricao = "Janeiro"},
            new() {Id = "2", Descricao = "Fevereiro"},
            new() {Id = "3", Descricao = "Março"},
            new() {Id = "4", Descricao = "Abril"},
            new() {Id = "5", Descricao = "Maio"},
            new() {Id = "6", Descricao = "Junho"},
            new() {Id = "7", Descricao = "Julho"},
            new() {Id = "8", Descricao = "Agosto"},
            new() {Id = "9", Descricao = "Setembro"},
            new() {Id = "10", Descricao = "Outubro"},
            new() {Id = "11", Descricao = "Novembro"},
            new() {Id = "12", Descricao = "Dezembro"}
        ];
    }

    /// <summary>
    /// Starts with the "*" entry for every day, then adds one entry per day number.
    /// </summary>
    public static List<GatilhoAuxiliaryData> DiasMes()
    {
        var dias = new List<GatilhoAuxiliaryData>
        {
            new() {Id = "*", Descricao = "Todos"}
        };

        // The bound 32 yields days 1 to 31; Id is unpadded while Descricao uses two digits, so day
        // 7 gives Id "7" and Descricao "07". Days are not checked against any month's length.
        for (var i = 1; i < 32; i++)
            dias.Add(new GatilhoAuxiliaryData {Id = $"{i}", Descricao = $"{i:d2}"});

        return dias;
    }

    /// <summary>
    /// Unlike days and months, no "*" entry is added; hours run 0 to 23 with the same unpadded Id
    /// and two-digit label, e.g. Id "9" and Descricao "09".
    /// </summary>
    public static List<GatilhoAuxiliaryData> Hora()
    {
        var horas = new List<GatilhoAuxiliaryData>();

        for (var i = 0; i < 24; i++)
            horas.Add(new GatilhoAuxiliaryData {Id = $"{i}", Descricao = $"{i:d2}"});

        return horas;
    }

    /// <summary>
    /// Minutes run 0 to 59, again with no "*" entry.
    /// </summary>
    public static List<GatilhoAuxiliaryData> Minuto()
    {
        var minutos = new List<GatilhoAuxiliaryData>();
        for (var i = 0; i < 60; i++)
            minutos.Add(new GatilhoAuxiliaryData {Id = $"{i}", Descricao = $"{i:d2}"});

        return minutos;
    }

    #endregion
}
