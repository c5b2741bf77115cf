/*
 * Pivots a financial statement into one row per item, with a realized value and a _Per_Av
 * percentage for each month and for the year total. Every month from February on adds a _Per_Ah
 * column, which January and the total lack. Item, Grupo, SubGrupo and the optional GrupoContaId
 * and PlanoContaId place the row within the statement.
 */
namespace Pelrifen.Domain.Dtos;

public class DemonstrativoFinanceiroHorizontalDTO
{
    
    public int LojaId { get; set; }
    public int Id { get; set; }
    public int Item { get; set; }
    public int Grupo { get; set; }
    public int SubGrupo { get; set; }
    public int? GrupoContaId { get; set; }
    public int? PlanoContaId { get; set; }
    public string Descricao { get; set; }
    public string Tipo { get; set; }
    /// <summary>
    /// January has only the realized value and _Per_Av, with no _Per_Ah column.
    /// </summary>
    public decimal Jan_VlrRealiz { get; set; }
    public decimal Jan_Per_Av { get; set; }
    public decimal Fev_VlrRealiz { get; set; }
    public decimal Fev_Per_Av { get; set; }
    /// <summary>
    /// First _Per_Ah column; from here each month repeats VlrRealiz, Per_Av, Per_Ah in that order
    /// through Dez.
    /// </summary>
    public decimal Fev_Per_Ah { get; set; }
    public decimal Mar_VlrRealiz { get; set; }
    public decimal Mar_Per_Av { get; set; }
    public decimal Mar_Per_Ah { get; set; }
    public decimal Abr_VlrRealiz { get; set; }
    public decimal Abr_Per_Av { get; set; }
    public decimal Abr_Per_Ah { get; set; }
    public decimal Mai_VlrRealiz { get; set; }
    public decimal Mai_Per_Av { get; set; }
    public decimal Mai_Per_Ah { get; set; }
    public decimal Jun_VlrRealiz { get; set; }
    public decimal Jun_Per_Av { get; set; }
    public decimal Jun_Per_Ah { get; set; }
    public decimal Jul_VlrRealiz { get; set; }
    public decimal Jul_Per_Av { get; set; }
    public decimal Jul_Per_Ah { get; set; }
    public decimal Ago_VlrRealiz { get; set; }
    public decimal Ago_Per_Av { get; set; }
    public decimal Ago_Per_Ah { get; set; }
    public decimal Set_VlrRealiz { get; set; }
    public decimal Set_Per_Av { get; set; }
    public decimal Set_Per_Ah { get; set; }
    public decimal Out_VlrRealiz { get; set; }
    public decimal Out_Per_Av { get; set; }
    public decimal Out_Per_Ah { get; set; }
    public decimal Nov_VlrRealiz { get; set; }
    public decimal Nov_Per_Av { get; set; }
    public decimal Nov_Per_Ah { get; set; }
    public decimal Dez_VlrRealiz { get; set; }
    public decimal Dez_Per_Av { get; set; }
    public decimal Dez_Per_Ah { get; set; }
    /// <summary>
    /// The total keeps just the realized value and _Per_Av, like January.
    /// </summary>
    public decimal Total_VlrRealiz { get; set; }
    public decimal Total_Per_Av { get; set; }
}
