/*
 * Declares reads for Pais, Estado and Municipio, extending IAppServiceBase once per entity; Estado
 * lists are fetched by paisId and Municipio lists by estadoId.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ILocalidadeAppService : IAppServiceBase<Pais>, IAppServiceBase<Estado>, IAppServiceBase<Municipio>
    {
        Task<ICollection<Pais>> BuscarPaises();

        Task<ICollection<Estado>> BuscarEstados(int paisId);

        Task<ICollection<Municipio>> BuscarMunicipios(int estadoId);
    }
}
