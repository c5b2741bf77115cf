/*
 * Contract with six PostAsync overloads that all take an empresaId first and are told apart by the
 * payload type or argument list; each returns ApiResponseDTO<bool>.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Infrastructure.Services.ApiBroker;

public interface INotificacaoBrokerApiService
{
	Task<ApiResponseDTO<bool>> PostAsync(int empresaId, Post post);
	Task<ApiResponseDTO<bool>> PostAsync(int empresaId, PostComentario postComentario);
	Task<ApiResponseDTO<bool>> PostAsync(int empresaId, PostReacao postReacao);
	Task<ApiResponseDTO<bool>> PostAsync(int empresaId, int usuarioId, bool edit, Tarefa tarefa);
	Task<ApiResponseDTO<bool>> PostAsync(int empresaId, TarefaComentario tarefaComentario);
	Task<ApiResponseDTO<bool>> PostAsync(int empresaId, int usuarioId, long tarefaId, string status);
}
