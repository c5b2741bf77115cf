/*
 * Persistence contract for entry types per company: batch or single insert, change, delete,
 * existence checks, and lookups by id or by status string.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories;

public interface ITipoEntradaRepository : IRepositoryBase<TipoEntrada>
{
    Task Incluir(ICollection<TipoEntrada> tipoEntradas);
    Task Incluir(TipoEntrada tipoEntrada);
    Task Alterar(TipoEntrada tipoEntrada);
    Task Excluir(TipoEntrada tipoEntrada);    
    Task<bool> Existe(int empresaId);
    Task<bool> Existe(int empresaId, int id);
    Task<TipoEntrada?> BuscarPor(int empresaId, int id);
    Task<ICollection<TipoEntradaOutputDTO>> BuscarPor(int empresaId, string status);
}
