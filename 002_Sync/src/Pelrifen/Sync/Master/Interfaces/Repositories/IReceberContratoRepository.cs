/*
 * Async read contract for contrato receipts. The gerencial and financeiro reads take no id_loja,
 * with the financeiro read adding a tipoData string. Only BuscarPor, which returns movements, is
 * narrowed to one loja.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberContratoRepository
{
    Task<List<DemonstrativoGerencialRecebimentoContratoOutputDTO>> BuscarGerencialPor(DateTime dataInicial, DateTime dataFinal);
    Task<List<DemonstrativoFinanceiroRecebimentoContratoOutputDTO>> BuscarFinanceiroPor(string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}
