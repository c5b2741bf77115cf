/*
 * Declares two asynchronous queries for one id_loja. BuscarGerencialPor takes a date range, while
 * BuscarPor takes a single date plus an int nivel.
 */
using Pelrifen.Sync.Master.DTOs;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IVendaAtacarejoRepository
{
    Task<List<DemonstrativoGerencialVendaAtacarejoOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<VendaCustoAtacarejoMercadologicoOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);
}
