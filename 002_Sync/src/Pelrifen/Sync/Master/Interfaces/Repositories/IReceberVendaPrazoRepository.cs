/*
 * Async read contract for venda a prazo receipts of one id_loja. BuscarPor returns the
 * demonstrativo form with a tipoData string and movements without it, and BuscarPrazoMedioPor
 * returns average term rows.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberVendaPrazoRepository
{
    Task<List<DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}
