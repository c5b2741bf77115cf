/*
 * Async read contract for caixa receipts of one id_loja, keyed by an id_tiporecebivel string and a
 * date range. Methods that take a trailing tipoData string return demonstrativo rows. Methods
 * without it return MovimentoFinanceiroOutputDTO movements for dinheiro, carteira digital or
 * cartão. Prazo médio and card-rate queries need only the loja and dates.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberCaixaRepository
{
    Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarTipoRecebivelPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal, string tipoData);
    Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarOutrosPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal, string tipoData);
    /// <summary>
    /// This overload and the other BuscarCartaoPor share their leading parameters and differ only
    /// by the trailing tipoData. Passing it selects the demonstrativo result instead of the
    /// movement list.
    /// </summary>
    Task<List<DemonstrativoFinanceiroRecebimentoCaixaOutputDTO>> BuscarCartaoPor(int id_loja, string id_tiporecebivel, int id_tipocartaotef, DateTime dataInicial, DateTime dataFinal, string tipoData);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarDinheiroPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarCarteiraDigitalPor(int id_loja, string id_tiporecebivel, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// Adds an int id_tipocartaotef to the string and date filters used by the dinheiro and
    /// carteira digital methods.
    /// </summary>
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarCartaoPor(int id_loja, string id_tiporecebivel, int id_tipocartaotef, DateTime dataInicial, DateTime dataFinal);
    Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<DemonstrativoGerencialRecebimentoTaxaOutputDTO>> BuscarTaxaCartaoPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}
