/*
 * Async read contract for nota de saída data. It has two BuscarPor overloads for one id_loja that
 * filter by a situacaoNFe string. A family of analytics methods shares the filter shape of a
 * lojasId list, a date range, five optional mercadologico levels and nivel. Saída and devolução
 * each come as total, loja, fornecedor and produto groupings. Apart from the single-DTO total,
 * every analytics method returns a Collection of NotaSaidaCustoDTO.
 */
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface INotaSaidaRepository
{
    /// <summary>
    /// Takes a dataInicial and dataFinal range and returns the demonstrativo view.
    /// </summary>
    Task<List<DemonstrativoGerencialNotaSaidaOutputDTO>> BuscarPor(int id_loja, string situacaoNFe, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// Takes nivel and a single data and returns the monitoring view. Note that situacaoNFe sits at
    /// a different position in this overload than in the one above.
    /// </summary>
    Task<List<MonitoramentoNotaSaidaOutputDTO>> BuscarPor(int id_loja, int nivel, string situacaoNFe, DateTime data);
    /// <summary>
    /// Returns one NotaSaidaCustoDTO rather than a Collection. The mercadologico filters default to
    /// null and nivel defaults to 0.
    /// </summary>
    Task<NotaSaidaCustoDTO> BuscarSaidaTotalPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    /// <summary>
    /// The loja, fornecedor and produto methods share a signature and result type, so only the
    /// method name selects the grouping.
    /// </summary>
    Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaLojaPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaFornecedorPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    Task<Collection<NotaSaidaCustoDTO>> BuscarSaidaProdutoPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    /// <summary>
    /// The devolução methods mirror the saída ones argument for argument. Swapping one for the
    /// other compiles without error, so pick the name with care.
    /// </summary>
    Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoLojaPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoFornecedorPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    Task<Collection<NotaSaidaCustoDTO>> BuscarDevolucaoProdutoPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
}
