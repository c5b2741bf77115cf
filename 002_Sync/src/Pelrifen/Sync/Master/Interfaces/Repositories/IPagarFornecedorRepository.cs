/*
 * Async read contract for payments to fornecedores. Its per-loja methods take a tipoData or tipo
 * string and a date range and return gerencial, financeiro, movimento or prazo médio views. One
 * method instead takes a lojasId list and returns a Collection.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IPagarFornecedorRepository
{
    /// <summary>
    /// BuscarGerencialPor and BuscarFinanceiroPor take identical parameters, so only the name and
    /// the result DTO tell them apart.
    /// </summary>
    Task<List<DemonstrativoGerencialPagamentoFornecedorOutputDTO>> BuscarGerencialPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<DemonstrativoFinanceiroPagamentoFornecedorOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// Here the string is called tipo rather than tipoData, and the result is a list of
    /// MovimentoFinanceiroOutputDTO.
    /// </summary>
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, string tipo, DateTime dataInicial, DateTime dataFinal);
    Task<List<PrazoMedioPagamentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// The only multi-loja member here, with no string selector.
    /// </summary>
    Task<Collection<PrazoMedioPagamentoFornecedorDTO>> BuscarPrazoMedioPagamentoFornecedoPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal);
}
