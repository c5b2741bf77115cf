/*
 * Declares removal by usuarioId and collection-based vinculo writes for UsuarioEmpresa.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IUsuarioEmpresaRepository : IRepositoryBase<UsuarioEmpresa>
    {
        Task Excluir (int usuarioId);
        Task Vincular(ICollection<UsuarioEmpresa> usuarioEmpresa);
        Task Desvincular(ICollection<UsuarioEmpresa> usuarioEmpresa);
        /// <summary>
        /// Returns a List of int values for an empresaId and usuarioId, rather than entities.
        /// </summary>
        Task<List<int>> BuscarPor(int empresaId, int usuarioId);        
    }
}
