/*
 * Reads Pais, then Estado by paisId, then Municipio by estadoId. All three IAppServiceBase bases
 * share one Dispose signature.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface ILocalidadeAppService : IAppServiceBase<Pais>, IAppServiceBase<Estado>, IAppServiceBase<Municipio>
{
    Task<ICollection<Pais>> BuscarPaises();
    Task<ICollection<Estado>> BuscarEstados(int paisId);
    Task<ICollection<Municipio>> BuscarMunicipios(int estadoId);
}
