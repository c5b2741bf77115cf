using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    /// <summary>
    /// Repositório para manipulação de vínculos entre usuários e grupos.
    /// </summary>
    public interface IUsuarioGrupoRepository
    {
        /// <summary>
        /// Exclui todos os vínculos de grupos associados a um usuário.
        /// </summary>
        /// <param name="usuarioId">Identificador do usuário.</param>
        Task Excluir(int usuarioId);

        /// <summary>
        /// Vincula um usuário a um ou mais grupos.
        /// </summary>
        /// <param name="usuarioGrupo">Coleção de vínculos entre usuário e grupos.</param>
        Task Vincular(ICollection<UsuarioGrupo> usuarioGrupo);

        /// <summary>
        /// Remove vínculos entre um usuário e grupos específicos.
        /// </summary>
        /// <param name="usuarioGrupo">Coleção de vínculos a serem desvinculados.</param>
        Task Desvincular(ICollection<UsuarioGrupo> usuarioGrupo);

        /// <summary>
        /// Busca os grupos associados a um usuário específico.
        /// </summary>
        /// <param name="usuarioId">Identificador do usuário.</param>
        /// <returns>Coleção de vínculos de grupos.</returns>
        Task<ICollection<UsuarioGrupo>> BuscarPor(int usuarioId);
    }
}
