/*
 * Links consultorias to empresas through a bulk insert, a single-row delete by entity, an
 * existence check on the consultoriaId and empresaId pair, and a list by consultoriaId.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IConsultoriaEmpresaRepository : IRepositoryBase<ConsultoriaEmpresa>
{
    Task Incluir(ICollection<ConsultoriaEmpresa> consultoriaEmpresa);
    Task Excluir(ConsultoriaEmpresa consultoriaEmpresa);
    Task<bool> Existe(int consultoriaId, int empresaId);
    Task<ICollection<ConsultoriaEmpresa>> BuscarPor(int consultoriaId);
}
