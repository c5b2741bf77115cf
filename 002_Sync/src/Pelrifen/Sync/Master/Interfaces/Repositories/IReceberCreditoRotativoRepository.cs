/*
 * Async read contract for crédito rotativo receipts of one id_loja. BuscarPor returns the
 * demonstrativo form when given a tipoData string and movements without it, and
 * BuscarPrazoMedioPor returns average term rows.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberCreditoRotativoRepository
{
    Task<List<DemonstrativoFinanceiroRecebimentoCreditoRotativoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}
