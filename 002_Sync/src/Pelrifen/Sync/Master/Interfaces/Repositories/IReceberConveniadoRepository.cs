/*
 * Async read contract for conveniado receipts. Its BuscarPor overloads are told apart by a
 * tipoData string with no loja, or by an id_loja that returns movements.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberConveniadoRepository
{
    Task<List<DemonstrativoFinanceiroRecebimentoConveniadoOutputDTO>> BuscarPor(string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}
