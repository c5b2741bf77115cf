/*
 * Async read contract for outras receitas of one id_loja over a date range. It has three reads:
 * gerencial, financeiro and movimento.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IReceberOutrasReceitasRepository
{
    /// <summary>
    /// The bool dreDetalhaORs is specific to the gerencial read, while the financeiro read takes a
    /// tipoData string in that position.
    /// </summary>
    Task<List<DemonstrativoGerencialRecebimentoOutraReceitaOutputDTO>> BuscarGerencialPor(int id_loja, bool dreDetalhaORs, DateTime dataInicial, DateTime dataFinal);
    Task<List<DemonstrativoFinanceiroRecebimentoOutraReceitaOutputDTO>> BuscarFinanceiroPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
    Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
}
