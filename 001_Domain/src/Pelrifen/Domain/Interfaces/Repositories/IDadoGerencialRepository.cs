/*
 * Declares the asynchronous storage contract for DadoGerencial entities and their DTO projections.
 * Writes accept either a single entity or a collection. AtualizarVinculo and one Excluir overload
 * work from keys and DTOs instead of entities. Every lookup is scoped by empresaId, and a single
 * entity is addressed by the empresaId, entradaDadoId and item triple.
 */
using Pelrifen.Domain.Dtos;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDadoGerencialRepository
    {
        /// <summary>
        /// Returns an int for an empresaId and entradaDadoId pair, the same pair that, with an item
        /// number, selects one entity in BuscarPor.
        /// </summary>
        Task<int> GerarProximoItem(int empresaId, int entradaDadoId);
        
        Task Incluir(Entities.DadoGerencial dadoGerencial);
        Task Incluir(ICollection<Entities.DadoGerencial> dadosGerenciais);
        Task Alterar(Entities.DadoGerencial dadoGerencial);
        Task AtualizarVinculo(int empresaId, int entradaDadoId, ICollection<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto);
        Task Excluir(Entities.DadoGerencial dadoGerencial);
        Task Excluir(ICollection<Entities.DadoGerencial> dadosGerencial);
        /// <summary>
        /// Filters by nullable int ids and by strings, the same shape the List-based BuscarPor
        /// overload accepts.
        /// </summary>
        Task Excluir(int empresaId, ICollection<int?> tagsId, ICollection<string> tags);
        
        Task<bool> Existe(int empresaId, int entradaDadoId);

        Task<List<string>> BuscarLojasConsolidadasPor(int empresaId, int demonstrativoGerencialId);
        Task<Entities.DadoGerencial> BuscarPor(int empresaId, int entradaDadoId, int item);
        /// <summary>
        /// Two bool flags narrow the result set for one entradaDadoId.
        /// </summary>
        Task<ICollection<Entities.DadoGerencial>> BuscarPor(int empresaId, int entradaDadoId, bool dadoPlanilha, bool dadoDigitado);
        Task<ICollection<Entities.DadoGerencial>> BuscarPor(int empresaId, List<int?> tagId, List<string> tag);
        Task<ICollection<OcorrenciaCorrigirOutputDTO>> BuscarCorrigirPor(int empresaId);
        Task<ICollection<DadoGerencialOutputDTO>> BuscarPor(int empresaId, int entradaDadoId);
        Task<ICollection<DadoGerencialOutputDTO>> BuscarItemPor(int empresaId, int demonstrativoGerencialId, int planoContaId);
    }
}
