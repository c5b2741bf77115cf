using Domain.Entities;

namespace Domain.Interfaces.Repositories
{
    /// <summary>
    /// User-to-store links.
    /// </summary>
    public interface IUsuarioEmpresaRepository : IRepositoryBase<UsuarioEmpresa>
    {
        /// <summary>
        /// Returns the store ids the user is linked to within the company.
        /// </summary>
        Task<List<int>> BuscarPor(int empresaId, int usuarioId);        
    }
}
