/*
 * Async read contract for nota de entrada data at two granularities. The first group works on one
 * id_loja or on one note: headers, items, demonstrativo and monitoring views. The analytics group
 * shares one filter shape: a lojasId list, dataInicial and dataFinal, five optional mercadologico
 * levels and a nivel. It returns either a single cost DTO or a Collection grouped by loja,
 * fornecedor or produto. The list and grouped methods return List or Collection, while
 * BuscarCompraTotalPor yields one NotaEntradaCustoDTO and BuscarLeadTime a plain int.
 */
using Pelrifen.Domain.Dtos.Analytics;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface INotaEntradaRepository
{
    /// <summary>
    /// Takes a long id, unlike the int id_loja used elsewhere, and still returns a list of headers.
    /// </summary>
    Task<List<NotaEntradaOutputDTO>> Buscar(long id);
    Task<List<NotaEntradaItemOutputDTO>> BuscarItem(long id_notaEntrada);
    Task<List<NotaEntradaOutputDTO>> BuscarTodos(int id_loja);
    Task<List<NotaEntradaItemOutputDTO>> BuscarTodosItens(int id_loja);
    /// <summary>
    /// The three BuscarPor overloads differ in parameter types and count, so argument order at each
    /// call site decides which query runs.
    /// </summary>
    Task<List<DemonstrativoGerencialNotaEntradaOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<MonitoramentoNotaEntradaOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);
    /// <summary>
    /// Unlike the other overloads, this one takes a mercadologicosId list and a dataMediaInicial
    /// and dataMediaFinal window in place of a single data.
    /// </summary>
    Task<List<MonitoramentoOrcamentoCompraOutputDTO>> BuscarPor(int id_loja, List<int> mercadologicosId, int nivel, DateTime dataMediaInicial, DateTime dataMediaFinal);
    /// <summary>
    /// The five mercadologico filters default to null, and nivel and top default to 0. C# compiles
    /// optional defaults into each caller, so changing a default here takes effect only after
    /// callers are rebuilt.
    /// </summary>
    Task<Collection<ListaProdutoDTO>> BuscarListaProdutoPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0);
    Task<Collection<ListaCompraFornecedorDTO>> BuscarListaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0, int top = 0);
    /// <summary>
    /// The only analytics member that returns a single NotaEntradaCustoDTO rather than a
    /// Collection, which makes it the aggregate over the whole filter.
    /// </summary>
    Task<NotaEntradaCustoDTO> BuscarCompraTotalPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    Task<Collection<NotaEntradaCustoDTO>> BuscarEntradaLojaPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    Task<Collection<DashboardFornecedorItemDTO>> BuscarEntradaFornecedorPor(
        List<int> lojasId,
        DateTime dataInicial,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0);
    Task<Collection<NotaEntradaCustoDTO>> BuscarEntradaProdutoPor(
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
    /// Takes only lojas and a date range, with no mercadologico filters, and reduces the result to
    /// one int.
    /// </summary>
    Task<int> BuscarLeadTime(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);
}
