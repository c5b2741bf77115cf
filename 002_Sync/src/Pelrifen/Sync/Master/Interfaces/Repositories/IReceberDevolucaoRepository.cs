/*
 * Async read contract for devolução receipts of one id_loja. BuscarPor returns the demonstrativo
 * form when given a tipoData string and movements without it.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberDevolucaoRepository
{
    Task<List<DemonstrativoFinanceiroRecebimentoDevolucaoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}
