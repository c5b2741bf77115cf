/*
 * Declares only asynchronous query methods, each returning a list of DTOs. Three filter by one
 * store id and a date range. BuscarVerbaRecebidaFornecedorPor takes a list of store ids instead.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberVerbaRepository
{
    Task<List<DemonstrativoGerencialRecebimentoVerbaOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// Unlike its siblings, this query also takes a tipoData string alongside the range.
    /// </summary>
    Task<List<DemonstrativoFinanceiroRecebimentoVerbaOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<ReceberVerbaFornecedorDTO>> BuscarVerbaRecebidaFornecedorPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal);
}
