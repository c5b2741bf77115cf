/*
 * Declares asynchronous reads and writes of VendaSinteticaPrevisaoDia rows. Rows are read by the
 * id of their VendaSinteticaPrevisao, and each write reports success as a bool.
 */
using Sync.Master.Entities;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IVendasSinteticaPrevisoesDiasRepository
    {
        Task<List<VendaSinteticaPrevisaoDia>> BuscarPor(int id_vendasinteticaprevisao);
        Task<bool> Incluir(VendaSinteticaPrevisaoDia vendainteticaprevisaodia);
        /// <summary>
        /// Takes the whole list in one call instead of one Incluir per row, with one bool covering
        /// the batch.
        /// </summary>
        Task<bool> IncluirTodos(List<VendaSinteticaPrevisaoDia> vendasinteticaprevisaodias);
        Task<bool> Excluir(VendaSinteticaPrevisaoDia vendainteticaprevisaodia);
    }
}
