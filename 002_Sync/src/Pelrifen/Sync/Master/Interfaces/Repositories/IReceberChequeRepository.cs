/*
 * Async read contract for cheque receipts of one id_loja over a date range. A tipoData string
 * selects the demonstrativo form, and separate methods return movements and prazo médio.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberChequeRepository
{
    Task<List<DemonstrativoFinanceiroRecebimentoChequeOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarChequePor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}
