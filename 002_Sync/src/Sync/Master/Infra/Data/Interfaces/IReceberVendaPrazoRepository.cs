/*
 * Declares asynchronous queries for one store or a list of stores over a date range, each
 * returning a list of DTOs.
 */
using Pelrifen.Domain.Enums;
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IReceberVendaPrazoRepository
    {
        /// <summary>
        /// tipoData is a plain string here, while the list-of-stores overload below takes
        /// ETipoData; the overloads are told apart by their parameter lists.
        /// </summary>
        Task<List<DemonstrativoFinanceiroRecebimentoVendaPrazoOutputDTO>> BuscarPor(int id_loja, string tipoData, DateTime dataInicial, DateTime dataFinal);
        Task<List<MovimentoFinanceiroOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        /// <summary>
        /// Takes the same store and date range as the movement query but returns
        /// PrazoMedioRecebimentoOutputDTO rows.
        /// </summary>
        Task<List<PrazoMedioRecebimentoOutputDTO>> BuscarPrazoMedioPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        Task<List<FluxoFinanceiroEntradaDTO>> BuscarPor(List<int> lojasId, ETipoData tipoData, DateTime dataInicial, DateTime dataFinal);
    }
}
