/*
 * Consultoria persistence with a separate GerarId step. BuscarPor takes an int id for one entity
 * or a status string for output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface IConsultoriaRepository : IRepositoryBase<Consultoria>
{
    Task<int> GerarId();
    Task Incluir(Consultoria consultoria);
    Task Alterar(Consultoria consultoria);
    Task Excluir(Consultoria consultoria);

    Task<Consultoria> BuscarPor(int id);
    Task<ICollection<ConsultoriaOutputDTO>> BuscarPor(string status);
}
