/*
 * Declares operations on EntradaDado records and their DadoGerencial and DadoFinanceiro rows. The
 * two row kinds have matching Digitar, Importar, Alterar and lookup methods. Writes take a
 * UserAuthDTO, and most calls are scoped by an int empresaId. Criar alone returns an EntradaDado
 * rather than a bool.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IEntradaDadoAppService
    {
        Task<EntradaDado> Criar(EntradaDado entradaDado, UserAuthDTO userAuth);

        Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);

        Task<bool> Digitar(DadoGerencial dadoGerencial, UserAuthDTO userAuth);
        
        /// <summary>
        /// Alongside the rows to import into entradaDadoId, it takes three flags:
        /// excluirDadoImportado, excluirDadoPlanilha and excluirDadoDigitado.
        /// </summary>
        Task<bool> Importar(int empresaId, int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoGerencial> dadosGerenciais, UserAuthDTO userAuth);

        Task<bool> Alterar(DadoGerencial dadoGerencial, UserAuthDTO userAuth);

        Task<bool> Digitar(DadoFinanceiro dadoFinanceiro, UserAuthDTO userAuth);

        /// <summary>
        /// Financeiro counterpart of the gerencial Importar, with the same three flags.
        /// </summary>
        Task<bool> Importar(int empresaId, int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoFinanceiro> dadosFinanceiros, UserAuthDTO userAuth);

        Task<bool> Alterar(DadoFinanceiro dadoFinanceiro, UserAuthDTO userAuth);

        /// <summary>
        /// This Excluir overload picks a single row by entradaDadoId, item and a layout string.
        /// </summary>
        Task<bool> Excluir(int empresaId, int entradaDadoId, int item, string layout, UserAuthDTO userAuth);

        /// <summary>
        /// Both Corrigir methods take lists of OcorrenciaCorrigirOutputDTO, the type
        /// BuscarOcorrenciaCorrigirPor returns; CorrigirIgnorados also takes a layout.
        /// </summary>
        Task<bool> CorrigirVinculados(int empresaId, List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirOutputDto, UserAuthDTO userAuth);

        Task<bool> CorrigirIgnorados(int empresaId, string layout, List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto, UserAuthDTO userAuth);

        /// <summary>
        /// Returns one string, not a collection, for a demonstrativoId and a layout.
        /// </summary>
        Task<string> BuscarLojasConsolidadasPor(int empresaId, int demonstrativoId, string layout);

        /// <summary>
        /// Returns a single EntradaDado for a lojaId, a DateTime periodo and a layout.
        /// </summary>
        Task<EntradaDado> BuscarPor(int empresaId, int lojaId, DateTime periodo, string layout); 

        Task<DadoGerencial> BuscarDadoGerencialPor(int empresaId, int id, int item);
        
        Task<DadoFinanceiro> BuscarDadoFinanceiroPor(int empresaId, int id, int item);

        Task<ICollection<EntradaDadoOutputDTO>> BuscarPor(int empresaId, EntradaDadoFilter filter);

        /// <summary>
        /// Takes a list of lojasId instead of a single lojaId, plus layout and status strings.
        /// </summary>
        Task<ICollection<EntradaDadoOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, string layout, string status);

        Task<ICollection<DadoGerencialOutputDTO>> BuscarDadoGerencialPor(int empresaId, int entradaDadoId);

        /// <summary>
        /// Item lookups key rows by a demonstrativo id and a planoContaId instead of by
        /// entradaDadoId.
        /// </summary>
        Task<ICollection<DadoGerencialOutputDTO>> BuscarDadoGerencialItemPor(int empresaId, int demonstrativoGerencialId, int planoContaId);
        
        Task<ICollection<DadoFinanceiroOutputDTO>> BuscarDadoFinanceiroPor(int empresaId, int entradaDadoId);

        Task<ICollection<DadoFinanceiroOutputDTO>> BuscarDadoFinanceiroItemPor(int empresaId, int demonstrativoFinanceiroId, int planoContaId);

        Task<ICollection<OcorrenciaCorrigirOutputDTO>> BuscarOcorrenciaCorrigirPor(int empresaId, string layout);
    }
}
