/*
 * Declares async access to PedidoLimiteSemanaMercadologico entities, queried by a
 * dataInicio–dataTermino window: read, existence check, add and delete.
 */
using Sync.Master.Entities;

namespace Sync.Master.Infra.Data.Interfaces
{
    public interface IPedidoLimiteSemanaMercadologicoRepository
    {

        Task<List<PedidoLimiteSemanaMercadologico>> BuscarPor(DateTime dataInicio, DateTime dataTermino);
        
        /// <summary>
        /// Incluir returns an int, whereas Excluir and Existe return a bool.
        /// </summary>
        Task<int> Incluir(PedidoLimiteSemanaMercadologico pedidoLimiteSemanaMercadologico);

        Task<bool> Excluir(PedidoLimiteSemanaMercadologico pedidoLimiteSemanaMercadologico);

        Task<bool> Existe(DateTime dataInicio, DateTime dataTermino);
    }
}
