/*
 * Declares two asynchronous queries for one store: a demonstrativo over a date range, and rows for
 * a single date at a given mercadologico nivel.
 */
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IVendaAtacarejoRepository
    {
        Task<List<DemonstrativoGerencialVendaAtacarejoOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
        Task<List<VendaCustoAtacarejoMercadologicoOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);
    }
}
