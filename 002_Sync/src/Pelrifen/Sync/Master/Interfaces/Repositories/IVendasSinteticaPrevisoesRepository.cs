/*
 * Mirrors the Dias repository for VendaSinteticaPrevisao entities, with bool-returning Incluir,
 * IncluirTodos and Excluir. BuscarPor instead takes an id_loja and a date, and one overload adds a
 * mercadologico1 passed as a string.
 */
using Pelrifen.Sync.Master.Entities;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IVendasSinteticaPrevisoesRepository
{
    Task<List<VendaSinteticaPrevisao>> BuscarPor(int id_loja, DateTime data);

    Task<List<VendaSinteticaPrevisao>> BuscarPor(int id_loja, string mercadologico1, DateTime data);

    Task<bool> Incluir(VendaSinteticaPrevisao vendainteticaprevisao);

    Task<bool> IncluirTodos(List<VendaSinteticaPrevisao> vendasinteticaprevisao);

    Task<bool> Excluir(VendaSinteticaPrevisao vendainteticaprevisao);
}
