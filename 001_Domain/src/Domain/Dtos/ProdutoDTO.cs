/*
 * Carries flat fields for one Produto: EmpresaId with an optional LojaId, description and
 * Embalagem text, and five Mercadologico level integers.
 */
using Pelrifen.Domain.Utils;

namespace Pelrifen.Domain.Dtos;

public class ProdutoDTO
{
    public  int         EmpresaId { get; set; }
    public int?         LojaId { get; set; }
    public int          Id { get; set; }
    public string       DescricaoCompleta { get; set; }
    
    public string       Embalagem { get; set; }
    public int          Mercadologico1 { get; set; }
    public int          Mercadologico2 { get; set; }
    public int          Mercadologico3 { get; set; }
    public int          Mercadologico4 { get; set; }
    public int          Mercadologico5 { get; set; }
    /// <summary>
    /// These two are nullable, so null marks a value that was not supplied, which is distinct from
    /// 0 or false.
    /// </summary>
    public int?         ProdutoFamiliaId { get; set; }
    public bool?        Sazonal { get; set; }
}
