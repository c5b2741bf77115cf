/*
 * Reads VendaSinteticaPrevisaoDia entities by id_vendasinteticaprevisao. Entities are added singly
 * or as a list via IncluirTodos, and removed one at a time. Each write method returns a bool.
 */
using Pelrifen.Sync.Master.Entities;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IVendasSinteticaPrevisoesDiasRepository
{
    Task<List<VendaSinteticaPrevisaoDia>> BuscarPor(int id_vendasinteticaprevisao);

    Task<bool> Incluir(VendaSinteticaPrevisaoDia vendainteticaprevisaodia);

    Task<bool> IncluirTodos(List<VendaSinteticaPrevisaoDia> vendasinteticaprevisaodias);

    Task<bool> Excluir(VendaSinteticaPrevisaoDia vendainteticaprevisaodia);
}
