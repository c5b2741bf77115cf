/*
 * Declares asynchronous reads of VendaSinteticaPrevisao rows by store and date, plus single and
 * batch inclusion and deletion that report success as a Boolean.
 */
using Sync.Master.Entities;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IVendasSinteticaPrevisoesRepository
    {
        Task<List<VendaSinteticaPrevisao>> BuscarPor(int id_loja, DateTime data);
        /// <summary>
        /// mercadologico1 is a string here, whereas the sales interfaces take mercadologico ids as
        /// int.
        /// </summary>
        Task<List<VendaSinteticaPrevisao>> BuscarPor(int id_loja, string mercadologico1, DateTime data);
        Task<Boolean> Incluir(VendaSinteticaPrevisao vendainteticaprevisao);
        Task<Boolean> IncluirTodos(List<VendaSinteticaPrevisao> vendasinteticaprevisao);
        Task<Boolean> Excluir(VendaSinteticaPrevisao vendainteticaprevisao);
    }
}
