/*
 * Extends IRepositoryBase<Consultoria> with GerarId, with Incluir, Alterar and Excluir that return
 * a plain Task, and with reads by id or by status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IConsultoriaRepository : IRepositoryBase<Consultoria>
    {
        Task<int> GerarId();
        Task Incluir(Consultoria consultoria);
        Task Alterar(Consultoria consultoria);
        /// <summary>
        /// Excluir takes the whole Consultoria rather than an id.
        /// </summary>
        Task Excluir(Consultoria consultoria);
        Task<Consultoria> BuscarPor(int id);
        Task<ICollection<ConsultoriaOutputDTO>> BuscarPor(string status);
    }
}
