/*
 * Extends IRepositoryBase<ConsultoriaEmpresa> with a collection Incluir, a single-item Excluir, an
 * Existe check on a consultoriaId and empresaId pair, and a read of a collection for one
 * consultoriaId.
 */
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IConsultoriaEmpresaRepository : IRepositoryBase<ConsultoriaEmpresa>
    {
        Task Incluir(ICollection<ConsultoriaEmpresa> consultoriaEmpresa);
        Task Excluir(ConsultoriaEmpresa consultoriaEmpresa);
        Task<bool> Existe(int consultoriaId, int empresaId);
        Task<ICollection<ConsultoriaEmpresa>> BuscarPor(int consultoriaId);
    }
}
