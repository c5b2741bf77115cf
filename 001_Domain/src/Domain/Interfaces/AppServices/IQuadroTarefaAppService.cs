/*
 * Task board contract. Writes carry UserAuthDTO, Excluir and BuscarPorId key a board by empresaId
 * and an int id, BuscarPor lists by a status string, and BuscarPorMembro lists by usuarioId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IQuadroTarefaAppService
{
    Task<bool> Incluir(QuadroTarefa quadroTarefa, UserAuthDTO userAuth);
    Task<bool> Alterar(QuadroTarefa quadroTarefa, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);

    Task<QuadroTarefa> BuscarPorId(int empresaId, int id);
    Task<ICollection<QuadroTarefaOutputDTO>> BuscarPor(int empresaId, string status);
    Task<ICollection<QuadroTarefaMembroDTO>> BuscarPorMembro(int empresaId, int usuarioId);
}
